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

        private readonly TimeSpan ptime;
        public TimeSpan Duration
        {
            get { return ptime; }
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

        private readonly int ahz;
        public int AudioRate
        {
            get { return ahz; }
        }

        private readonly int arate;
        public int AudioBitRate
        {
            get { return arate; }
        }

        public VideoInfo(string fil, TimeSpan t, System.Drawing.Size s, float f, int vbr, int h, int abr)
        {
            file = fil;
            ptime = t;
            size = s;
            fps = f;
            vrate = vbr;
            ahz = h;
            arate = abr;
        }

        public static VideoInfo Empty = new VideoInfo("", new TimeSpan(), System.Drawing.Size.Empty, 0, 0, 0, 0);
    }
}
