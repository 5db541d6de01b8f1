/*
 * Four session-state booleans for a request, and Reset sets all of them back to false.
 */
namespace Mp4Boxes
{
    public struct RequestFlags
    {
        public bool IsFirstRequest;
        public bool IsAuthenticated;
        public bool IsSessionOpen;
        public bool IsRangeSet;

        public void Reset()
        {
            IsFirstRequest = false;
            IsAuthenticated = false;
            IsRangeSet = false;
            IsSessionOpen = false;
        }
    }
}
