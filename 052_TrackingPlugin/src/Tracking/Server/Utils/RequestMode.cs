/*
 * Request modes; line-cross handling picks one of the three line-crossing values.
 */
namespace Tracking.Server.Utils
{
  public enum RequestMode
  {
    LineCrossBoth,
    Zone,
    LostObjects,
    LineCrossDir1,
    LineCrossDir2,
  }
}
