using System;
using System.Collections.Generic;

namespace Gardalor.Config.ConfigProviding
{
    [Serializable]

    public class SoundQueue : CommonTools.DataQueue.DataQueue<Gardalor.RealTimeFrameProviding.FrameRef>
    {
        

        public SoundQueue(int arg0, int arg1, bool arg2) : base(arg0 > 0 ? arg0 : 1)
        {
            Arg0 = arg0;
            Arg1 = arg1;
            Arg2 = arg2;
        }

        public int Arg0 { get; set; }
        public int Arg1 { get; set; }
        public bool Arg2 { get; set; }

    }
}
