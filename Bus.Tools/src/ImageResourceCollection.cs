/*
 * Looks up a shared image cache by resource name, using the MD5 of the lower-cased resource path
 * as the key.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Bus.Tools
{
    public class ImageResourceCollection
    {
        private Dictionary<string, ImageQuoter> _dict = null;
		internal ImageResourceCollection(Dictionary<string, ImageQuoter> dict)
		{
			_dict = dict;
        }
        public Image this[string resName]
        {
            get
            {
                string path=Images.GetResPath(resName).ToLower();
                string key = Simple.Expansion.GetMD5(path);
                ImageQuoter q = null;
                // A missing key yields null instead of throwing.
                _dict.TryGetValue(key, out q);
                if (q != null)
                    return q.Image;
                else
                    return null;
            }
        }
    }
}
