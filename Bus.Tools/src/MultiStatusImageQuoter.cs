/*
 * Pairs a MultiStatusImage with an integer Quote (default 1) that only this assembly can set.
 * Replacing the image through SetMultiStatusImage raises QuotChanged with this instance, while
 * changing Quote raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Simple.Imaging;

namespace Bus.Tools
{
    public class MultiStatusImageQuoter
    {
        internal MultiStatusImageQuoter(MultiStatusImage img, int quote = 1)
        {
            MultiStatusImage = img;
            Quote = quote;
        }

        public event Action<MultiStatusImageQuoter> QuotChanged;

        public MultiStatusImage MultiStatusImage
        {
            get;
            private set;
        }

		public int Quote
		{
			get;
			internal set;
		}

        internal void SetMultiStatusImage(MultiStatusImage img)
        {
            MultiStatusImage = img;
            if (QuotChanged != null)
                QuotChanged(this);
        }
    }
}
