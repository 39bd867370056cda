/*
 * Runs a named download queue whose items are processed by a bounded number of thread-pool
 * workers. A dispatcher loop, queued from the constructor, polls the queue and launches workers
 * until the running count reaches the allowed maximum. Each worker takes keys in list order by
 * advancing a shared pointer and calls DownloadFile on the matching item. A finished item reports
 * through OnItemDownloaded, which removes it and moves the pointer back, so the pointer separates
 * taken keys from waiting ones. AddItem, RetryAddItem and RemoveItem edit the same list and
 * dictionary under lock(this), keeping non-MP4 entries ahead of the MP4 boundary index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Simple;
namespace Bus.Tools
{
    /// <summary>
    /// 下载池中的下载域工作类
    /// </summary>
    public class QueueWorkDomain : IStatusble, IDisposable
    {
        /// <summary>
        /// 当前域实例
        /// </summary>
        [ThreadStatic]
        private static QueueWorkDomain s_curDomain;
        /// <summary>
        /// DLL启动线程获取当前域实例
        /// </summary>
        [Obsolete("貌似没啥价值，打入冷宫先！")]
        public static QueueWorkDomain CurrentDomain
        {
            get { return s_curDomain; }
            private set { s_curDomain = value; }
        }
        private bool Open
        {
            // Open and AlwaysAlive are stored as DomainStatus flags in the status number through
            // GetStatus and SetStatus.
            get { return this.GetStatus(DomainStatus.IsOpen); }
            set { this.SetStatus(DomainStatus.IsOpen, value); }
        }
        /// <summary>
        /// 标示是否是个域都保持存活
        /// </summary>
        public bool AlwaysAlive
        {
            get { return this.GetStatus(DomainStatus.AlwyaysAlive); }
            set { this.SetStatus(DomainStatus.AlwyaysAlive, value); }
        }

        #region 属性
        /// <summary>
        /// _qlist holds keys in processing order, and _qdict maps each key to its work item. Both
        /// are changed together under the lock.
        /// </summary>
        private List<string> _qlist = new List<string>(512);
        private Dictionary<string, QueueWorkItemInfo> _qdict = new Dictionary<string, QueueWorkItemInfo>(512);
        private int _maxAlive = 1;
        /// <summary>
        /// 最大活跃数
        /// </summary>
        public int MaxAllowAlive
        {
            get
            {
                // The setter does no range check. The dispatcher reads the value on each pass, and
                // lowering it does not stop workers already running, because they keep taking keys
                // until the list is exhausted.
                return this._maxAlive;
            }
            set
            {
                this._maxAlive = value;
            }
        }
        /// <summary>
        /// _aliveCount counts running workers. _pointer is the index of the next key to take, with
        /// entries before it already taken. _firstMP4 is the MP4 boundary, or -1 when none is
        /// recorded.
        /// </summary>
        private int _aliveCount = 0;
        private int _pointer = 0;
        private int _firstMP4 = -1;
        /// <summary>
        /// 域命名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 队列中第一个MP4项的位置
        /// </summary>
        public int MP4FirstIndex
        {
            get
            {
                lock (this)
                {
                    return this._firstMP4;
                }
            }
        }
        /// <summary>
        /// 状态 标志
        /// </summary>
        int IStatusble.StatusNumber { get; set; }
        #endregion
        /// <summary>
        /// 域描述
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxReq"></param>
        internal QueueWorkDomain(string name, int maxReq)
        {
            // Open must be true before WorkDown is queued, otherwise its while loop would end on
            // the first check.
            this.Open = true;
            this.Name = name;
            this._maxAlive = maxReq;
            ThreadPool.QueueUserWorkItem(WorkDown);
        }
        /// <summary>
        /// 域描述
        /// </summary>
        /// <param name="name"></param>
        internal QueueWorkDomain(string name)
            : this(name, DownPool.DomainDefaultMaxRequest)
        {
        }
        private void WorkDown(object tdPoolState)
        {
            // Counts consecutive 100 ms idle sleeps. It is reset whenever workers are started.
            int idlePasses = 0;
            while (this.Open)
            {
                try
                {
                    int itemCount = 0;
                    lock (this)
                    {
                        itemCount = this._qlist.Count;
                    }
                    // itemCount includes keys already taken but not finished, so a worker starts
                    // only when the list outgrows the running workers and the limit leaves room.
                    if (this._aliveCount < this._maxAlive && itemCount > this._aliveCount)
                    {
                        WaitCallback call = null;
                        AutoResetEvent workerStarted;
                        if (idlePasses > 0) idlePasses = 0;
                        // For example, with a limit of 3 and 2 listed keys, startCount is 2, so at
                        // most two workers end up running.
                        int startCount = Math.Min(this._maxAlive, itemCount);
                        using (workerStarted = new AutoResetEvent(false))
                        {
                            while (this._aliveCount < startCount && this.Open)
                            {
                                if (call == null) call = new WaitCallback((state) =>
                                {
                                    lock (this)
                                    {
                                        this._aliveCount++;
                                    }
                                    workerStarted.Set();
                                    try
                                    {
                                        QueueWorkItemInfo workItem;
                                        do
                                        {
                                            lock (this)
                                            {
                                                // The worker exits when the domain closes or the
                                                // pointer reaches the end of the list, and it drops
                                                // itself from the count inside the same lock that
                                                // made that decision.
                                                if (!(this.Open && this._pointer < this._qlist.Count))
                                                {
                                                    this._aliveCount--;
                                                    return;
                                                }
                                                // The pointer moves past a key when it is taken, not
                                                // when it finishes. For example, with [a,b,c] and
                                                // the pointer at 2, finishing a leaves [b,c] with
                                                // the pointer at 1.
                                                workItem = this._qdict[this._qlist[this._pointer]];
                                                this._pointer++;
                                            }
                                            // A null dictionary entry is logged, and the do-while
                                            // condition then ends this worker.
                                            if (workItem != null) workItem.DownloadFile();
                                            else
                                            {
                                                Simlog.TraceError(string.Format("“{0}”域内出现空下载项目。", string.IsNullOrEmpty(this.Name) ? "DEFAULT" : this.Name), this._pointer);
                                            }
                                        }
                                        while (workItem != null);
                                        lock (this)
                                        {
                                            this._aliveCount--;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Simlog.TraceError(string.Format("“{0}”域内子线程异常。", string.IsNullOrEmpty(this.Name) ? "DEFAULT" : this.Name), ex);
                                        // The worker ends here, so it is no longer counted.
                                        lock (this)
                                        {
                                            this._aliveCount--;
                                        }
                                        // An exception whose message contains "RCW" is swallowed
                                        // after logging. Any other exception is rethrown on the
                                        // thread-pool thread.
                                        if (ex.Message != null && ex.Message.IndexOf("RCW") < 0) throw;
                                    }
                                });
                                // The dispatcher waits for the worker's signal, which comes after
                                // the worker has raised _aliveCount. Without this wait, the loop
                                // condition would still see the old count and keep queuing
                                // workers.
                                ThreadPool.QueueUserWorkItem(call, this);
                                //等待确认线程已经起来
                                workerStarted.WaitOne();
                            }
                            workerStarted.Close();
                        }
                    }
                    else
                    {
                        Thread.Sleep(100);
                        if (!this.AlwaysAlive)
                        {
                            idlePasses++;
                            lock (this)
                            {
                                // At 100 ms per sleep, more than 6000 idle passes is about ten
                                // minutes without starting a worker before DownPool is asked to
                                // unload this domain. AlwaysAlive skips this count.
                                if (idlePasses > 6000)
                                {
                                    DownPool.UnloadDomain(this.Name);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any dispatcher exception is logged, the domain is unloaded and the loop
                    // ends.
                    Simlog.TraceError(string.Format("“{0}”下载域内起了内讧。", string.IsNullOrEmpty(this.Name) ? "DEFAULT" : this.Name), ex);
                    DownPool.UnloadDomain(this.Name);
                    return;
                }
            }
        }
        /// <summary>
        /// 关闭域，释放资源
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                // Open is cleared first so the dispatcher and workers leave their loops. A second
                // call finds Open false and does nothing.
                if (this.Open)
                {
                    this.Open = false;
                    this._qdict.Clear();
                    this._qdict = null;
                    this._qlist.Clear();
                    this._qlist = null;
                    this.ItemBeginDownload = null;
                    this.ItemDownloaded = null;
                }
            }
        }

        #region 事件
        /// <summary>
        /// 开始下载
        /// </summary>
        public event QueueDownloadEventHandler ItemBeginDownload;
        /// <summary>
        /// 下载完成
        /// </summary>
        public event QueueDownloadEventHandler ItemDownloaded;
        internal void OnItemBeginDownload(QueueDownloadedEventArgs args)
        {
            // Raised without taking the lock, unlike ItemDownloaded.
            if (this.ItemBeginDownload != null)
            {
                this.ItemBeginDownload(args);
            }
        }
        internal void OnItemDownloaded(QueueDownloadedEventArgs args)
        {
            lock (this)
            {
                if (this.Open)
                {
                    string key = args.DownloadInfoItem.Key;
                    // The search covers only indexes before the pointer, because a finished key
                    // was taken and so sits in that range.
                    int index = this._qlist.IndexOf(key, 0, this._pointer);
                    // An item removed by RemoveItem while it ran is no longer listed.
                    if (index >= 0)
                    {
                        this._qlist.RemoveAt(index);
                        this._qdict.Remove(key);
                        this._pointer--;
                        // An empty dictionary resets the boundary to -1. Otherwise a boundary
                        // above 0 moves back one place, since an entry ahead of it was removed.
                        if (this._qdict.Count < 1) this._firstMP4 = -1;
                        else if (this._firstMP4 > 0) this._firstMP4--;
                    }
                }
                if (this.ItemDownloaded != null)
                {
                    try
                    {
                        // The handler runs while the lock is held, and its exceptions are
                        // discarded so a failing subscriber cannot break the calling worker.
                        this.ItemDownloaded(args);
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        internal QueueWorkItemInfo AddItem(string md5Key, string remoteUrl, string savePath, bool prior
            , QueueDownloadEventHandler beginDownCallBack, QueueDownloadEventHandler downloadedCallBack
            , object userState = null)
        {
            QueueWorkItemInfo item = null;
            lock (this)
            {
                // Checked inside the lock: an empty key, URL or save path throws
                // ArgumentException. A closed domain returns null without adding anything.
                if (string.IsNullOrEmpty(md5Key)) throw new ArgumentException("下载工作项命名异常。");
                if (remoteUrl.IsNullOrEmpty()) throw new ArgumentException("下载地址不能为空。");
                if (savePath.IsNullOrEmpty()) throw new ArgumentException("保存路径不能为空。");
                if (this.Open)
                {
                    // MP4 is detected only from the URL's ending, ignoring case.
                    bool isMp4 = remoteUrl.EndsWithIgnoreCase(".MP4");
                    if (!this._qdict.TryGetValue(md5Key, out item))
                    {
                        // With no boundary recorded, or for an MP4, a prior key goes to the
                        // pointer so it is taken next, and any other key is appended.
                        if (this._firstMP4 < 0 || isMp4)
                        {
                            if (prior)
                                this._qlist.Insert(this._pointer, md5Key);
                            else
                                this._qlist.Add(md5Key);
                            // The first MP4 moves _firstMP4 from -1 to 0.
                            if (isMp4 && this._firstMP4 < 0) this._firstMP4++;
                        }
                        else
                        {
                            // A non-MP4 added while MP4s are recorded: the boundary is raised to
                            // at least the pointer, and the key is inserted there (or at the
                            // pointer if prior) before the boundary is moved up. For example,
                            // [a,b,m1,m2] with the pointer at 1 and the boundary at 2 becomes
                            // [a,b,c,m1,m2] with the boundary at 3.
                            if (this._firstMP4 < this._pointer) this._firstMP4 = this._pointer;
                            if (prior)
                                this._qlist.Insert(this._pointer, md5Key);
                            else
                                this._qlist.Insert(this._firstMP4, md5Key);
                            this._firstMP4++;
                        }
                        item = new QueueWorkItemInfo(md5Key, remoteUrl, savePath);
                        item.UserState = userState;
                        item.Domain = this;
                        if (beginDownCallBack != null) item.BeginDown += beginDownCallBack;
                        if (downloadedCallBack != null) item.Downloaded += downloadedCallBack;
                        this._qdict.Add(md5Key, item);
                    }
                    else
                    {
                        // For an existing key, the first non-null user state is kept.
                        if (item.UserState == null) item.UserState = userState;
                        int conflictIndex = this._qlist.IndexOf(md5Key);
                        bool samePath = item.SavePath.EqualsIgnoreCase(savePath);
                        // A different save path is taken over only while the key is still waiting
                        // (index at or after the pointer). Once the key is taken, the old path
                        // stays.
                        if (!samePath && conflictIndex >= this._pointer)
                        {
                            item.SavePath = savePath;
                        }
                        else if (samePath)
                        {
                            // A repeat request with the same path promotes the key. A waiting
                            // non-MP4 moves to the pointer, and an MP4 behind the boundary moves
                            // to the boundary.
                            if (conflictIndex > this._pointer && !isMp4)
                            {
                                this._qlist.RemoveAt(conflictIndex);
                                this._qlist.Insert(this._pointer, md5Key);
                            }
                            else if (this._firstMP4 > this._pointer && conflictIndex > this._firstMP4)
                            {
                                this._qlist.RemoveAt(conflictIndex);
                                this._qlist.Insert(this._firstMP4, md5Key);
                            }
                        }
                        // Handlers are attached on every call, so adding the same key twice with
                        // the same handler subscribes it twice.
                        if (beginDownCallBack != null) item.BeginDown += beginDownCallBack;
                        if (downloadedCallBack != null) item.Downloaded += downloadedCallBack;
                    }
                }
            }
            return item;
        }
        internal void RetryAddItem(QueueWorkItemInfo item)
        {
            lock (this)
            {
                // Same promotion rules as a repeat AddItem, but without argument or Open checks
                // and with no prior insertion for new keys.
                bool isMp4 = item.RemoteUrl.EndsWithIgnoreCase(".MP4");
                if (this._qdict.ContainsKey(item.Key))
                {
                    int conflictIndex = this._qlist.IndexOf(item.Key);
                    if (conflictIndex > this._pointer && !isMp4)
                    {
                        this._qlist.RemoveAt(conflictIndex);
                        this._qlist.Insert(this._pointer, item.Key);
                    }
                    else if (this._firstMP4 > this._pointer && conflictIndex > this._firstMP4)
                    {
                        this._qlist.RemoveAt(conflictIndex);
                        this._qlist.Insert(this._firstMP4, item.Key);
                    }
                }
                else
                {
                    if (this._firstMP4 < 0 || isMp4)
                    {
                        this._qlist.Add(item.Key);
                        if (isMp4 && this._firstMP4 < 0) this._firstMP4++;
                    }
                    else
                    {
                        if (this._firstMP4 < this._pointer) this._firstMP4 = this._pointer;
                        this._qlist.Insert(this._firstMP4, item.Key);
                        this._firstMP4++;
                    }
                }
                // The dictionary entry is replaced with the passed instance in both branches.
                this._qdict[item.Key] = item;
            }
        }
        internal void RemoveItem(string md5Key)
        {
            // An empty key throws before the lock is taken. An unknown key, or any key on a closed
            // domain, is ignored.
            if (string.IsNullOrEmpty(md5Key)) throw new ArgumentException("要移除的下载工作项命名异常。");
            lock (this)
            {
                if (this.Open)
                {
                    int index = this._qlist.IndexOf(md5Key);
                    if (index < 0) return;
                    this._qdict.Remove(md5Key);
                    this._qlist.RemoveAt(index);
                    // Only an entry before the pointer or the MP4 boundary moves them back.
                    if (index < this._pointer) this._pointer--;
                    if (index < this._firstMP4) this._firstMP4--;
                }
            }
        }
    }
}
