/*
 * Camera placement kinds, by scene type and horizontal or vertical orientation.
 */
namespace CommonTools.Indexing
{
    public enum CamerasPositions
    {
        StreetHorizontal,
        StreetVertical,
        BigRoomHorizontal,
        SmallRoomHorizontal,
        RoomVertical
    }
}
