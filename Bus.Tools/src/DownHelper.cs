/*
 * Turns a remote file name into a download URL whose path is carried in the query in scrambled,
 * zlib-compressed Base64 form, then downloads it to a local path through a Simple.Net HttpClient.
 * Every DownFile overload funnels into the one taking a client, an append position and an image
 * size; the overloads without a client create a new HttpClient for each call. Optional begin,
 * progress and completion callbacks are attached to the client's events before the download. They
 * are detached when it ends, whether it runs on the calling thread or on the thread pool.
 */
using System;
using Simple.Net;
using System.IO;
using Simple.Imaging;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Threading;
namespace Bus.Tools
{
    public static class DownHelper
    {
        private static Random s_random = new Random();
        //最小时间为2000.1.1.0.0.0的Ticks
        private const long SERVER_BASE_TICKS = 630822816000000000L;
        private const long SERVER_EXEC_SPAN = 100000000L; //进入时间精度为秒，转换Ticks后则为秒的整数倍
        private static Regex s_patUrl = new Regex(@"^(?:(?:http://)?((?:[a-zA-Z0-9][-a-zA-Z0-9]{0,62}(?:\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62}){1,5})|localhost|(?:(?:(?:25[0-5])|(?:2[0-4]\d)|(?:1\d\d)|(?:[1-9]\d)|\d)(?:\.(?:(?:25[0-5])|(?:2[0-4]\d)|(?:1\d\d)|(?:[1-9]\d)|\d)){3})))(/[\w\W]+)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Recognises text already in GetScrambleUrl form: __Y_ digits, __E_ digits that may be
        /// negative, __S_ followed by 1 to 512 characters, and an optional __M_ suffix, all at the
        /// end of the string. It is not anchored at the start.
        /// </summary>
        private static Regex s_patScrUrl = new Regex(@"__Y_(?:\d{1,20})__E_(?:-?\d{1,20})__S_(?:.{1,512}?)(?:__M_(?:\d{1,20}))?$");

        public static string GetScrambleUrl(string uri)
        {
            return GetScrambleUrl(uri, Size.Empty);
        }
        public static string GetScrambleUrl(string uri, Size scalaImage)
        {
            // Example: a seed of 70000 (0x11170) keeps 0x1170, so the ScrambleRefer gets 4464; low
            // halves of 0x8000 and above become negative shorts.
            int seed = s_random.Next();
            // The full seed is sent as __Y_, and its low 16 bits choose the scramble for both the
            // time and the body.
            ScrambleRefer scramble = new ScrambleRefer((short)(seed & 0xFFFF));
            // The whole seconds since SERVER_BASE_TICKS are cut to an int. Its four bytes are
            // scrambled with the number scramble and read back as an int, which may be negative;
            // for example, 90 seconds after the base gives 90 before scrambling.
            int scrambledTime = BitConverter.ToInt32(ScrambleRefer.ScrambleBytes(BitConverter.GetBytes((int)((XDate.Now.Ticks - SERVER_BASE_TICKS) / TimeSpan.TicksPerSecond)), scramble.NumberScramble), 0);
            // The path's UTF-8 bytes are scrambled with the body scramble, then zlib-compressed,
            // then Base64-encoded, in that order.
            uri = Convert.ToBase64String(ZlibCompress.CompressBytes(ScrambleRefer.ScrambleBytes(System.Text.Encoding.UTF8.GetBytes(uri), scramble.BodyScramble)));
            string sizePart = "";
            // Size.Empty adds no __M_ part; any other size goes through ToInt32, which throws when
            // a side is above 65535.
            if (!scalaImage.IsEmpty)
            {
                sizePart = string.Format("__M_{0}", scalaImage.ToInt32());
            }
            // Example: seed 70000, scrambled time -5, body text B and size 800x600 give
            // "__Y_70000__E_-5__S_B__M_52429400".
            return string.Format("__Y_{0}__E_{1}__S_{2}{3}", seed, scrambledTime, uri, sizePart);
        }
        public static HttpClient CreateHttpClient(string url)
        {
            return new HttpClient(url);
        }
        public static HttpClient CreateHttpClient(string host, string uri)
        {
            return new HttpClient() { Host = host, RequestPath = uri };
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath)
        {
            DownFile(hc, remoteFileName, savePath,
                RemoteFileNameType.FullUrl, null, null, null, false);
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(hc, remoteFileName, savePath,
                RemoteFileNameType.FullUrl, null, null, downloadedCallBack, isAsync);
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath, RemoteFileNameType type)
        {
            DownFile(hc, remoteFileName, savePath, type, 
                null, null, null, false);
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath, RemoteFileNameType type, Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(hc, remoteFileName, savePath, type, -1, downloadBeginCallBack, downloadingCallBack, downloadedCallBack, isAsync);
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath, RemoteFileNameType type, int appendPos, 
            Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(hc, remoteFileName, savePath, type, appendPos, downloadBeginCallBack, downloadingCallBack, downloadedCallBack, Size.Empty, isAsync);
        }
        public static void DownFile(HttpClient hc, string remoteFileName, string savePath, RemoteFileNameType type, int appendPos,
            Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, Size scaleImage, bool isAsync = false)
        {           
            Match m = null;            
            string url=string.Empty;
            // A FullUrl that fails s_patUrl is handled as a relative name instead.
            if (type == RemoteFileNameType.FullUrl)
            {
                m = s_patUrl.Match(remoteFileName);
                if (!m.Success)
                    type = RemoteFileNameType.RelativeUri;
            }
            switch (type)
            {
                case RemoteFileNameType.FullUrl:
                    if (s_patScrUrl.IsMatch(m.Groups[2].Value))
                        url = string.Format("http://{0}/{2}.do?{1}", m.Groups[1].Value, m.Groups[2].Value,scaleImage.IsEmpty?"u":"img");
                    else
                        url = string.Format("http://{0}/{2}.do?{1}", m.Groups[1].Value, GetScrambleUrl(m.Groups[2].Value, scaleImage),scaleImage.IsEmpty ? "u" : "img");
                    break;
                case RemoteFileNameType.RelativeUri:
                    // ReqHelper.DownHost is put directly before the endpoint name, with nothing
                    // between them.
                    if (s_patScrUrl.IsMatch(remoteFileName))                    
                        url = string.Format("{0}{2}.do?{1}", ReqHelper.DownHost, remoteFileName,scaleImage.IsEmpty ? "u" : "img");
                    else                    
                        url = string.Format("{0}{2}.do?{1}", ReqHelper.DownHost, GetScrambleUrl(remoteFileName, scaleImage),scaleImage.IsEmpty?"u":"img");
                    break;
            }            
            var saveInfo = new FileInfo(savePath);
            // The handlers are kept in locals so unhook can detach exactly these. Removing a null
            // handler does nothing, so callbacks that were not given need no check.
            HttpClientEventHandler beginHandler = null;
            HttpClientEventHandler downloadingHandler = null;
            HttpClientEventHandler downloadedHandler = null;
            // The callbacks are detached when the download ends, so a later download on the same
            // client does not call them again.
            Action unhook = () => { hc.BeginDownload -= beginHandler; hc.OnDownloading -= downloadingHandler; hc.Downloaded -= downloadedHandler; };
            if (downloadBeginCallBack != null || downloadedCallBack != null || downloadingCallBack != null)
            {
                // One args object is shared by all three callbacks of this call. Each handler
                // stores the client's event data in Data just before invoking, so a callback that
                // keeps the args will see later updates.
                var args = new DownloadedArgs(remoteFileName, savePath, DownloadedState.Success, null);
                if (downloadBeginCallBack != null)
                    hc.BeginDownload += beginHandler = (s, e) =>
                    {
                        args.Data = e;
                        downloadBeginCallBack.Invoke(args);
                    };
                if (downloadingCallBack != null)
                    hc.OnDownloading += downloadingHandler = (s, e) =>
                    {
                        args.Data = e;
                        downloadingCallBack.Invoke(args);
                    };
                if (downloadedCallBack != null)
                    hc.Downloaded += downloadedHandler = (s, e) =>
                    {
                        args.Data = e;
                        downloadedCallBack.Invoke(args);
                    };
            }
            if (isAsync)
            {
                ThreadPool.QueueUserWorkItem(
                    state =>
                    {
                        // Async downloads that share one client run one after another under this
                        // lock; the synchronous path does not take it.
                        lock (hc)
                        {
                            try
                            {
                                // Start offset: -1 when the file does not exist; otherwise the
                                // existing length if appendPos is -2, else appendPos itself.
                                // Example: for a 1024-byte file, -2 gives 1024, 500 gives 500 and
                                // the default -1 gives -1.
                                hc.Download(url, saveInfo, saveInfo.Exists ? appendPos.Equals(-2) ? saveInfo.Length : appendPos : -1);
                            }
                            catch (Exception ex)
                            {
                                // The completion callback receives the exception in its args; it
                                // is not rethrown, as that would end the process on this pool thread.
                                if (downloadedCallBack != null)
                                    downloadedCallBack.Invoke(new DownloadedArgs(remoteFileName, savePath, DownloadedState.Failed, ex));
                            }
                            finally
                            {
                                // Runs after a failure too, once the failure callback has been
                                // called.
                                unhook();
                            }
                        }
                    });
            }
            else
            {
                try
                {
                    // Same offset rule as the async path; an exception from Download reaches the
                    // caller after the handlers are detached.
                    hc.Download(url, savePath, saveInfo.Exists ? appendPos.Equals(-2) ? saveInfo.Length : appendPos : -1);
                }
                finally
                {
                    unhook();
                }
            }
        }
        public static void DownFile(string remoteFileName, string savePath)
        {
            DownFile(remoteFileName, savePath,
                RemoteFileNameType.FullUrl, null, null, null, false);
        }
        public static void DownFile(string remoteFileName, string savePath, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(remoteFileName, savePath,
                RemoteFileNameType.FullUrl, null, null, downloadedCallBack, isAsync);
        }
        public static void DownFile(string remoteFileName, string savePath, RemoteFileNameType type)
        {
            DownFile(remoteFileName, savePath, type,
                null, null, null, false);
        }
        public static void DownFile(string remoteFileName, string savePath, RemoteFileNameType type, Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(remoteFileName, savePath, type,-1, downloadBeginCallBack, downloadingCallBack, downloadedCallBack, isAsync);
        }
        public static void DownFile(string remoteFileName, string savePath, RemoteFileNameType type, int appendPos,
            Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, bool isAsync = false)
        {
            DownFile(remoteFileName, savePath, type,appendPos, downloadBeginCallBack, downloadingCallBack, downloadedCallBack, Size.Empty, isAsync);
        }
        public static void DownFile(string remoteFileName, string savePath, RemoteFileNameType type, int appendPos,
            Action<DownloadedArgs> downloadBeginCallBack,
            Action<DownloadedArgs> downloadingCallBack, Action<DownloadedArgs> downloadedCallBack, Size scalaImage, bool isAsync = false)
        {
            // Each call gets its own client, so these overloads never share callbacks or the async
            // lock with other calls.
            HttpClient hc = new HttpClient();
            try
            {
                DownFile(hc, remoteFileName, savePath,type,appendPos, downloadBeginCallBack, downloadingCallBack, downloadedCallBack,scalaImage, isAsync);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                hc = null;
            }
        }
    }
}
