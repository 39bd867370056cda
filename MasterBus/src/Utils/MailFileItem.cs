/*
 * A clickable label for one attachment while a message is being written. It shows a 16-pixel icon
 * and the file name followed by " ×". A click only raises Removed with the file path; taking the
 * item out of its container is up to the subscriber.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MasterBus.Utils
{
    /// <summary>
    /// 写消息时的一个附件：图标和文件名，点击即移除
    /// </summary>
    public class MailFileItem : Label
    {
        /// <summary>
        /// 系统图标列表的尺寸
        /// </summary>
        public enum SHGFI { SHIL_LARGE = 0, SHIL_SMALL = 1, SHIL_EXTRALARGE = 2 }

        public MailFileItem(string filePath)
        {
            FilePath = filePath;
            Text = Path.GetFileName(filePath) + " ×";
            // SHIL_SMALL maps to a 16-pixel image, and the 18-pixel left padding keeps the text
            // clear of it.
            Image = GetFileIcon(filePath, SHGFI.SHIL_SMALL).ToBitmap();
            ImageAlign = ContentAlignment.MiddleLeft;
            TextAlign = ContentAlignment.MiddleRight;
            Padding = new Padding(18, 0, 0, 0);
            AutoSize = true;
            // AutoSize fits the width to the text, while the minimum keeps each item at least 22
            // pixels high.
            MinimumSize = new Size(0, 22);
            Cursor = Cursors.Hand;
        }

        public string FilePath { get; private set; }

        public event EventHandler<FileItemRemovedEventArgs> Removed;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The event carries the stored path, so a subscriber can drop the matching attachment
            // entry.
            if (Removed != null) Removed(this, new FileItemRemovedEventArgs(FilePath));
        }

        /// <summary>
        /// 取文件类型的图标。Mono 下没有系统图标接口，返回所要尺寸的空白图标。
        /// </summary>
        public static Icon GetFileIcon(string fileName, SHGFI flag)
        {
            // The enum value indexes this table: SHIL_LARGE 0 gives 32, SHIL_SMALL 1 gives 16,
            // SHIL_EXTRALARGE 2 gives 48; fileName does not affect the result.
            int size = new[] { 32, 16, 48 }[(int)flag];
            using (var bmp = new Bitmap(size, size))
                return Icon.FromHandle(bmp.GetHicon());
        }
    }
}
