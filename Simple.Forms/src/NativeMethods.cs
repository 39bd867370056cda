/*
 * Holds the Win32 message, hit-test, command and window-style constants, plus word-splitting
 * helpers and a structure, that the form code uses when reading and answering window messages
 * directly.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Simple.Forms
{
    /// <summary>
    /// ILForm 处理窗口消息所用的 Win32 常量和结构。
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_GETMINMAXINFO = 0x0024;
        public const int WM_WINDOWPOSCHANGED = 0x0047;
        public const int WM_NCCALCSIZE = 0x0083;
        public const int WM_NCHITTEST = 0x0084;
        public const int WM_NCPAINT = 0x0085;
        public const int WM_NCACTIVATE = 0x0086;
        public const int WM_NCLBUTTONDOWN = 0x00A1;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int WM_LBUTTONDOWN = 0x0201;

        public const int WA_ACTIVE = 1;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_RESTORE = 0xF120;

        public const int HTCLIENT = 1;
        public const int HTCAPTION = 2;
        public const int HTSYSMENU = 3;
        public const int HTLEFT = 10;
        public const int HTRIGHT = 11;
        public const int HTTOP = 12;
        public const int HTTOPLEFT = 13;
        public const int HTTOPRIGHT = 14;
        public const int HTBOTTOM = 15;
        public const int HTBOTTOMLEFT = 16;
        public const int HTBOTTOMRIGHT = 17;

        public const int WS_MAXIMIZEBOX = 0x00010000;
        public const int WS_MINIMIZEBOX = 0x00020000;
        public const int WS_SIZEBOX = 0x00040000;
        public const int WS_SYSMENU = 0x00080000;
        public const int WS_EX_DLGMODALFRAME = 0x00000001;
        public const int WS_EX_WINDOWEDGE = 0x00000100;

        /// <summary>
        /// A nonzero IntPtr for message results that must report true.
        /// </summary>
        public static readonly IntPtr TRUE = new IntPtr(1);

        /// <summary>低 16 位（带符号，多屏时坐标可为负）。</summary>
        public static int LOWORD(int value)
        {
            // Casting to short sign-extends. For example, value 0xFFFF0010 (int -65520) gives
            // LOWORD 16 and HIWORD -1, so positions left of or above the primary monitor stay
            // negative.
            return (short)(value & 0xFFFF);
        }

        /// <summary>高 16 位（带符号）。</summary>
        public static int HIWORD(int value)
        {
            // The mask after the shift drops the sign bits that the arithmetic shift copies in,
            // and the short cast then restores the sign from bit 15.
            return (short)((value >> 16) & 0xFFFF);
        }

        /// <summary>
        /// Sequential layout with Point and Size, each two 32-bit ints, follows the native field
        /// order, so the structure can be read from and written to the memory the message points
        /// at.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public Point reserved;
            public Size maxSize;
            public Point maxPosition;
            public Size minTrackSize;
            public Size maxTrackSize;
        }
    }
}
