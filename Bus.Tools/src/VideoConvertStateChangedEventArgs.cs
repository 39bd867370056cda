/*
 * Event data holding one progress snapshot of a video conversion, with every value a settable
 * property filled when the event is raised.
 */
using System;

namespace Bus.Tools
{
    public class VideoConvertStateChangedEventArgs : EventArgs
    {
        public VideoConvertState State { get; set; }
        public double CompletedSecond { get; set; }
        public int Percent { get; set; }
        public int Frames { get; set; }
        public int Remainder { get; set; }
        public int ExpectLength { get; set; }
        public float Speed { get; set; }
    }
}
