/*
 * Empty common base, so EventParser can return either event type.
 */
namespace BioStar.Rest.Models
{
    public abstract class EventBase
    {

    }
}
