/*
 * Packs a Size into one int for the __M_ part, with the width in the high 16 bits and the height
 * in the low 16; for example, 800x600 gives 52429400.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;

namespace Bus.Tools
{
    internal static class InternalExtensions
    {
        public static int ToInt32(this Size s)
        {
            if (s.Width > 0xffff || s.Height > 0xffff)
                throw new InvalidCastException("当前尺寸的宽或高超过了65535，无法转换为Int32。");
            int i = 0;
            i |= s.Width << 16;
            i |= s.Height;
            return i;
        }
    }
}
