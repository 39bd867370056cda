/*
 * Holds an image together with an integer quote (1 unless given), an in-memory flag and a file
 * name. Replacing the image through SetImage passes this holder to QuotChanged subscribers.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System;

namespace Bus.Tools
{
    public class ImageQuoter
    {
        private Action<ImageQuoter> quotChanged;

        public Image Image { get; private set; }

        public int Quote { get; internal set; }

        public bool InMemory { get; private set; }

        public string FileName { get; private set; }

        internal ImageQuoter(Image img, bool memory, string file, int quote = 1)
        {
            Image = img;
            Quote = quote;
            InMemory = memory;

            FileName = file;
        }

        public event Action<ImageQuoter> QuotChanged
        {
            add { quotChanged += value; }
            remove { quotChanged -= value; }
        }

        /// <summary>
        /// This is the only place the event is raised, so changing Quote alone notifies nobody.
        /// </summary>
        internal void SetImage(Image img)
        {
            Image = img;

            if (quotChanged != null)
                quotChanged(this);
        }
    }
}
