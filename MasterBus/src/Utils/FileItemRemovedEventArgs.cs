/*
 * Event data holding a removed file item's path, which can be set only through the constructor.
 */
using System;

namespace MasterBus.Utils
{
    public class FileItemRemovedEventArgs :EventArgs
    {
        private string _filePath = string.Empty;

        /// <summary>
        /// Without a path, FilePath returns an empty string rather than null.
        /// </summary>
        public FileItemRemovedEventArgs() { }
        public FileItemRemovedEventArgs(string filePath):this()
        {
            _filePath = filePath;
        }

        public string FilePath
        {
            get { return _filePath; }
        }
    }
}
