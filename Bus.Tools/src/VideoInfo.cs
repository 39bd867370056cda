/*
 * Immutable value holding a video file's properties: each field is readonly, set only by the
 * constructor and exposed through a getter.
 */
using System;

namespace Bus.Tools
{
    public struct VideoInfo
    {
        private readonly string file;
        public string SrcFile
        {
            get { return file; }
        }

        private readonly float fps;
        public float FPS
        {
            get { return fps; }
        }

        private readonly TimeSpan duration;
        public TimeSpan Duration
        {
            get { return duration; }
        }

        private readonly int vrate;
        public int VideoBitRate
        {
            get { return vrate; }
        }

        private readonly System.Drawing.Size size;
        public System.Drawing.Size Size
        {
            get { return size; }
        }

        private readonly int audioRate;
        public int AudioRate
        {
            get { return audioRate; }
        }

        private readonly int audioBitRate;
        public int AudioBitRate
        {
            get { return audioBitRate; }
        }

        /// <summary>
        /// Arguments map by position: t to Duration, s to Size, f to FPS, vbr to VideoBitRate, h to
        /// AudioRate and abr to AudioBitRate.
        /// </summary>
        public VideoInfo(string fil, TimeSpan t, System.Drawing.Size s, float f, int vbr, int h, int abr)
        {
            file = fil;
            duration = t;
            size = s;
            fps = f;
            vrate = vbr;
            audioRate = h;
            audioBitRate = abr;
        }

        /// <summary>
        /// Shared placeholder with zero duration, Size.Empty and all rates zero.
        /// </summary>
        public static VideoInfo Empty = new VideoInfo("", new TimeSpan(), System.Drawing.Size.Empty, 0, 0, 0, 0);
    }
}
