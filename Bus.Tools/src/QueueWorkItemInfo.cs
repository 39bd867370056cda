/*
 * Holds one download's URL, target path and caller state, and performs the download on the calling
 * thread. DownloadFile notifies the owning domain first and then the item's own BeginDown and
 * Downloaded subscribers. All of them receive one shared args object whose State moves from
 * Downloading to Success or Failed.
 */
using System;
using System.IO;
using Simple;

namespace Bus.Tools
{
    /// <summary>
    /// 下载域中的一个下载项
    /// </summary>
    public class QueueWorkItemInfo
    {
        public QueueWorkItemInfo(string key, string remoteUrl, string savePath)
        {
            Key = key;
            RemoteUrl = remoteUrl;
            SavePath = savePath;
        }

        public string Key { get; private set; }
        public string RemoteUrl { get; private set; }
        /// <summary>
        /// Publicly settable, so the target can change any time before DownloadFile runs.
        /// </summary>
        public string SavePath { get; set; }
        public object UserState { get; set; }
        public QueueWorkDomain Domain { get; internal set; }

        public event QueueDownloadEventHandler BeginDown;
        public event QueueDownloadEventHandler Downloaded;

        /// <summary>
        /// 在当前线程下载，结束后先通知域移出队列，再通知本项的订阅者
        /// </summary>
        internal void DownloadFile()
        {
            // The same args instance goes to all four notifications, so a handler that kept it
            // from BeginDown later sees the final State.
            QueueDownloadedEventArgs args = new QueueDownloadedEventArgs(this) { State = DownloadedState.Downloading };
            if (Domain != null) Domain.OnItemBeginDownload(args);
            if (BeginDown != null) BeginDown(args);
            try
            {
                // Creates missing parent folders first. A bare file name has an empty directory
                // part, which makes CreateDirectory throw, so the item ends as Failed.
                Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
                DownHelper.DownFile(RemoteUrl, SavePath);
                args.State = DownloadedState.Success;
            }
            catch (Exception ex)
            {
                args.State = DownloadedState.Failed;
                // 不留下不完整的文件
                if (File.Exists(SavePath)) File.Delete(SavePath);
                Simlog.TraceError(string.Format("下载“{0}”失败。", RemoteUrl), ex);
            }
            // Both notifications run whether the download succeeded or failed. The error is only
            // logged and never rethrown.
            if (Domain != null) Domain.OnItemDownloaded(args);
            if (Downloaded != null) Downloaded(args);
        }
    }

    public class QueueDownloadedEventArgs : EventArgs
    {
        public QueueDownloadedEventArgs(QueueWorkItemInfo item)
        {
            DownloadInfoItem = item;
        }
        public QueueWorkItemInfo DownloadInfoItem { get; private set; }
        public DownloadedState State { get; internal set; }
    }

    /// <summary>
    /// DownHelper 下载回调的参数
    /// </summary>
    public class DownloadedArgs : EventArgs
    {
        public DownloadedArgs(string remoteFile, string savePath, DownloadedState state, Exception error)
        {
            RemoteFile = remoteFile;
            SavePath = savePath;
            State = state;
            Error = error;
        }
        public string RemoteFile { get; private set; }
        public string SavePath { get; private set; }
        public DownloadedState State { get; private set; }
        public Exception Error { get; private set; }
        public Simple.Net.HttpClientEventArgs Data { get; set; }
    }
}
