/*
 * Converts signed horizontal and vertical direction values into PTZ direction enums. Only the sign
 * of each value matters: positive x means right and positive y means up.
 */
using Basic.Device.Ptz.Enums;

namespace Mp4Boxes
{
    public static class PtzHelper
    {
        /// <summary>
        /// Builds a flags value: x=3, y=-1 gives Right combined with Down, and 0, 0 gives the zero
        /// value.
        /// </summary>
        public static PtzMoveDirection ToMoveDirection(int xDir, int yDir)
        {
            PtzMoveDirection res = 0;

            if (xDir > 0)
                res = PtzMoveDirection.Right;
            else if (xDir < 0)
                res = PtzMoveDirection.Left;

            if (yDir > 0)
                res |= PtzMoveDirection.Up;
            else if (yDir < 0)
                res |= PtzMoveDirection.Down;

            return res;
        }


        /// <summary>
        /// Picks one of nine actions; the final else covers x zero with y negative, so x=0, y=-2
        /// gives MoveDown.
        /// </summary>
        public static PtzAction ToPtzAction(int xDir, int yDir)
        {
            PtzAction res;

            if ((xDir == 0) && (yDir == 0))
                res = PtzAction.StopMove;
            else if ((xDir > 0) && (yDir > 0))
                res = PtzAction.MoveRightUp;
            else if ((xDir > 0) && (yDir < 0))
                res = PtzAction.MoveRightDown;
            else if ((xDir < 0) && (yDir > 0))
                res = PtzAction.MoveLeftUp;
            else if ((xDir < 0) && (yDir < 0))
                res = PtzAction.MoveLeftDown;
            else if ((xDir > 0) && (yDir == 0))
                res = PtzAction.MoveRight;
            else if ((xDir < 0) && (yDir == 0))
                res = PtzAction.MoveLeft;
            else if ((xDir == 0) && (yDir > 0))
                res = PtzAction.MoveUp;
            else
                res = PtzAction.MoveDown;

            return res;
        }
    }
}
