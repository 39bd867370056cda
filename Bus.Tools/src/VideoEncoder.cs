/*
 * Converts a source video into an MP4 in an output directory by running external command-line
 * tools (ffmpeg, mencoder, mp4creator, HandBrakeCLI) under BProcessor, and probes files for
 * duration, size, frame rate and bitrates. A caller either fills the public properties and calls
 * the parameterless DoConvert, or uses an overload that fills them first. DoConvert validates and
 * clamps the settings, then sends the work down the mencoder/mp4creator path or the HandBrake
 * path. Every progress and stage change goes through one shared event-args instance raised via
 * ConvertStateChanged. Tool output lines are parsed with the regexes in the Definition region, and
 * success is signalled by handlers setting the processor's UserState.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;
using Simple;
using Simple.Imaging;
using Simple.Net;

namespace Bus.Tools {
    public class VideoEncoder:IStatusble {
        /// <summary>
        /// Backing delegate for ConvertStateChanged, updated only through the compare-exchange
        /// loops in the event accessors.
        /// </summary>
        private VideoConvertStateChangedEventHandler convertStateChanged;
        /// <summary>
        /// 临时存放转换过程中间文件的目录。临时文件都应定义在该目录下。
        /// </summary>
        public string TempDirectory { get; set; }
        public VideoInfo InputInfo { get; set; }
        public string OutputDir { get; set; }
        public int DestQuality { get; set; }
        public int AudioRate { get; set; }
        public int AudioBitRate { get; set; }
        public int VideoRate { get; set; }
        /// <summary>
        /// Maps each quality constant to a value: 720 to 720, 980 to 980 and 1080 to 1280.
        /// </summary>
        public static readonly Dictionary<int, int> QuaHP = new Dictionary<int, int>(3) { { LowQuallity, LowQuallity }, { DefaultQuality, DefaultQuality }, { HighQuality, 1280 } };
        /// <summary>
        /// Bounds for the audio sample rate: DoConvert and MP4Creator clamp AudioRate into
        /// 22050–44100 Hz.
        /// </summary>
        private const int AUDIO_MAXHZ = 44100;
        private const int AUDIO_MINHZ = 22050;
        /// <summary>
        /// Multiplied by the video bitrate in MP4Creator to get the byte-per-second threshold above
        /// which the source is re-encoded before extraction.
        /// </summary>
        private const int RATIO_MAX = 174;
        /// <summary>
        /// Flag value under which HighCompatible is stored through the IStatusble
        /// GetStatus/SetStatus helpers.
        /// </summary>
        private const int STUS_COMPATIBLE = 1;
        public bool HighCompatible { get { return this.GetStatus(STUS_COMPATIBLE); } set { this.SetStatus(STUS_COMPATIBLE, value); } }
        /// <summary>
        /// Resolves each tool's path once, under the Util folder of Pather.DomainPath.
        /// </summary>
        static VideoEncoder() {
            s_ffmpeg = null;
            s_mencoder = null;
            s_mp4creator = null;
            s_handBrakeCLI = null;
            s_ffmpeg = Path.Combine(Pather.DomainPath, "Util\\ffmpeg.exe");
            s_mencoder = Path.Combine(Pather.DomainPath, "Util\\mencoder.exe");
            s_mp4creator = Path.Combine(Pather.DomainPath, "Util\\mp4creator.exe");
            s_handBrakeCLI = Path.Combine(Pather.DomainPath, "Util\\HandBrakeCLI.exe");
        }
        /// <summary>
        /// Runs ffmpeg with only an input argument and scrapes its stderr line by line to build a
        /// VideoInfo. Throws FileNotFoundException for a missing file and "Unsupported video
        /// codec." when the duration, frame size or audio sample rate is not found.
        /// </summary>
        public static VideoInfo GetInfo(string file) {
            if (!File.Exists(file)) throw new FileNotFoundException("can't get info when file not exists.", file);
            string dur = null; string siz = null;
            // The frame rate stays "25" unless a video stream line carries an fps or tbr value.
            string fps = "25"; string hz = null; string vrate = null; string srate = null;
            using (BProcessor bp = new BProcessor(s_ffmpeg)) {
                bp.ErrorReceived += (sender, args) => {
                    string log = args.Data;
                    if (log.IsNullOrEmpty()) return;
                    if (s_patTime.IsMatch(log)) {
                        dur = s_patTime.Match(log).Groups[1].Value;
                        // The overall bitrate from the Duration line is only a fallback. A video
                        // stream line that reports its own kb/s replaces it.
                        if (vrate.IsNullOrEmpty()) vrate = s_patVbr.Match(log).Groups[1].Value;
                    } else if (s_patVideo.IsMatch(log)) {
                        Match mc = s_patVideo.Match(log);
                        siz = mc.Groups[1].Value;
                        // Group 2 is optional in s_patVideo, so the stream's kb/s is taken only
                        // when that line actually has one.
                        if (mc.Groups.Count > 2 && !mc.Groups[2].Value.IsNullOrEmpty()) vrate = mc.Groups[2].Value;
                        if (s_patFps.IsMatch(log)) { fps = s_patFps.Match(log).Groups[1].Value; }
                    } else if (s_patAudio.IsMatch(log)) {
                        hz = s_patAudio.Match(log).Groups[1].Value; srate = s_patAbr.Match(log).Groups[1].Value;
                    }
                };
                bp.RedirectStandardError = true;
                bp.RedirectStandardOutput = false;
                bp.Start(string.Format(s_fmtVInfo, file));
            }
            // Not a real retry loop. A malformed duration or size is set to null and the next pass
            // then throws, so the method either returns on the first pass or throws.
            while (true) {
                if (dur.IsNullOrEmpty() || siz.IsNullOrEmpty() || hz.IsNullOrEmpty()) {
                    throw new Exception("Unsupported video codec.");
                }
                string[] arr = dur.Split(':');
                if (arr.Length < 3) { dur = null; continue; }
                // Example: "Duration: 00:01:30.50" captures "00:01:30", giving a TimeSpan of 1
                // minute 30 seconds. The fractional part is dropped.
                TimeSpan td = new TimeSpan(arr[0].ToInt32(0), arr[1].ToInt32(0), arr[2].ToInt32(0));
                arr = siz.Split('x');
                if (arr.Length < 2) { siz = null; continue; }
                Size size = new Size(arr[0].ToInt32(0), arr[1].ToInt32(0));
                return new VideoInfo(file, td, size, fps.ToFloat(0), vrate.ToInt32(0), hz.ToInt32(0), srate.ToInt32(0));
            }
        }
        /// <summary>
        /// Probes the file with GetInfo, then fills the settings. A zero or negative vrate, arate
        /// or abr means "take the source's value". For video, the smaller of quality and the source
        /// bitrate is used.
        /// </summary>
        public void DoConvert(string inputFile, string tmpDir, string opDir, int quality, int vrate = 0, int arate = 0, int abr = 0) {
            InputInfo = GetInfo(inputFile);
            TempDirectory = tmpDir;
            OutputDir = opDir; DestQuality = quality;
            // Example: quality 980 with a source bitrate of 600 gives VideoRate 600. With a source
            // bitrate of 1500 it gives 980.
            VideoRate = vrate > 0 ? vrate : quality > InputInfo.VideoBitRate ? InputInfo.VideoBitRate : quality;
            AudioRate = arate > 0 ? arate : InputInfo.AudioRate;
            AudioBitRate = abr > 0 ? abr : InputInfo.AudioBitRate;
            DoConvert();
        }
        /// <summary>
        /// Same as the file overload, but uses an already probed VideoInfo instead of running
        /// ffmpeg again.
        /// </summary>
        public void DoConvert(VideoInfo info, string tmpDir, string opDir, int quality, int vrate = 0, int arate = 0, int abr = 0) {
            InputInfo = info; TempDirectory = tmpDir; OutputDir = opDir; DestQuality = quality;
            VideoRate = vrate > 0 ? vrate : quality > info.VideoBitRate ? info.VideoBitRate : quality;
            AudioRate = arate > 0 ? arate : info.AudioRate; AudioBitRate = abr > 0 ? abr : info.AudioBitRate;
            DoConvert();
        }
        /// <summary>
        /// Requires every setting to be non-empty and non-zero, then clamps the rates and target
        /// size and picks a conversion path. A source whose audio bitrate probed as 0 fails here
        /// unless the caller supplies one.
        /// </summary>
        public void DoConvert() {
            if (InputInfo.Equals(VideoInfo.Empty)) throw new ArgumentNullException("Videos.InputInfo", "“InputInfo”属性未设置。");
            if (TempDirectory.IsNullOrEmpty()) throw new ArgumentNullException("Videos.TempDirectory", "“TempDirectory”属性未设置。");
            if (OutputDir.IsNullOrEmpty()) throw new ArgumentNullException("Videos.OutputDir", "“OutputDir”属性未设置。");
            if (DestQuality.Equals(0)) throw new ArgumentNullException("Videos.DestSize", "“DestSize”属性未设置。");
            if (AudioBitRate.Equals(0)) throw new ArgumentNullException("Videos.AudioBitRate", "“AudioBitRate”属性未设置。");
            if (AudioRate.Equals(0)) throw new ArgumentNullException("Videos.AudioRate", "“AudioRate”属性未设置。");
            if (VideoRate.Equals(0)) throw new ArgumentNullException("Videos.VideoRate", "“VideoRate”属性未设置。");
            FileInfo fi = new FileInfo(InputInfo.SrcFile); if (!fi.Exists) throw new Exception("sourcefile not exists.");
            // Audio never goes above the source's sample rate, then is forced into 22050–44100.
            // Example: a 48000 Hz source becomes 44100; a 16000 Hz source is raised to 22050.
            if (InputInfo.AudioRate < AudioRate) AudioRate = InputInfo.AudioRate;
            if (AudioRate > AUDIO_MAXHZ) AudioRate = AUDIO_MAXHZ; else if (AudioRate < AUDIO_MINHZ) AudioRate = AUDIO_MINHZ;
            if (AudioBitRate > InputInfo.AudioBitRate) AudioBitRate = InputInfo.AudioBitRate;
            if (VideoRate > InputInfo.VideoBitRate) VideoRate = InputInfo.VideoBitRate;
            // Video bitrate is capped first at the source bitrate, then at HighQuality (1080).
            if (VideoRate > HighQuality) VideoRate = HighQuality;
            Size destSize = InputInfo.Size;
            // Only the width is limited, keeping the aspect ratio. Example: 1920x1080 becomes
            // 1280x720, since 1280/1920*1080 = 720.
            if (destSize.Width > 1280) {
                destSize.Height = (int)(1280.0 / destSize.Width * destSize.Height);
                destSize.Width = 1280;
            }
            // HighCompatible forces HandBrake. Otherwise the lowercased extension decides: ".MKV"
            // matches s_genralFormats and goes to MP4Creator, while anything not listed goes to
            // HandBrake.
            if (HighCompatible) HandBrake(fi, destSize);
            else if (Array.IndexOf<string>(s_genralFormats, fi.Extension.ToLower()) >= 0) MP4Creator(fi, destSize);
            else HandBrake(fi, destSize);
            return;
        }
        /// <summary>
        /// Optionally re-encodes the source to an H.264/AAC AVI with mencoder. It then extracts raw
        /// .264 video and .aac audio and muxes them into OutputDir+name.mp4 with mp4creator,
        /// finishing with an optimize pass. Intermediate files are tracked and deleted in finally.
        /// </summary>
        private void MP4Creator(FileInfo sourcefile, Size destSize) {
            BProcessor mencoder = new BProcessor(s_mencoder);
            BProcessor mp4creator = new BProcessor(s_mp4creator) { RedirectStandardOutput = false };
            string srcName = Path.GetFileNameWithoutExtension(InputInfo.SrcFile);
            // Paths are built by plain concatenation, so TempDirectory (and OutputDir below) must
            // end with a directory separator.
            string srcMP4 = TempDirectory + srcName;
            if (InputInfo.AudioRate < AudioRate) AudioRate = InputInfo.AudioRate;
            if (AudioRate > AUDIO_MAXHZ) AudioRate = AUDIO_MAXHZ; else if (AudioRate < AUDIO_MINHZ) AudioRate = AUDIO_MINHZ;
            if (AudioBitRate > InputInfo.AudioBitRate) AudioBitRate = InputInfo.AudioBitRate;
            if (VideoRate > InputInfo.VideoBitRate) VideoRate = InputInfo.VideoBitRate;
            // Unlike DoConvert, this path caps the video bitrate at DefaultQuality (980) rather
            // than HighQuality.
            if (VideoRate > DefaultQuality) VideoRate = DefaultQuality;
            // Average source size in bytes per second of playback.
            double rate = sourcefile.Length / InputInfo.Duration.TotalSeconds;
            string workFile = InputInfo.SrcFile;
            List<string> needDeletes = new List<string>(4);
            try {
                int srcHP = VideoRate * RATIO_MAX;
                // Re-encode when the source is not an .avi or its byte rate exceeds VideoRate*174.
                // Example: VideoRate 980 gives 170520. A 100 MB file lasting 500 s averages about
                // 209715 B/s, so it is re-encoded.
                if (rate > srcHP || !InputInfo.SrcFile.EndsWithIgnoreCase(".avi")) {
                    #region >Convert video to avi.<
                    workFile = srcMP4 + ".avi"; needDeletes.Add(workFile);
                    if (File.Exists(workFile)) File.Delete(workFile);
                    mencoder.ResetEvent();
                    mencoder.RedirectStandardOutput = true;
                    _args.State = VideoConvertState.Converting;
                    mencoder.OutputReceived += this.ReadMencoder;
                    mencoder.Start(string.Format(s_fmtVToAVI, InputInfo.SrcFile, srcMP4, destSize.Width, destSize.Height, DestQuality, AudioRate, InputInfo.FPS, VideoRate, AudioBitRate));
                    // UserState becomes true only when ReadMencoder sees "Flushing video frames.",
                    // so a run that ends without that line counts as failed.
                    if (!mencoder.UserState.ToBool(false)) throw new Exception("convert failed.");
                    #endregion
                }
                mencoder.RedirectStandardOutput = false;
                // Each output is registered for cleanup before the step that creates it, so the
                // finally block removes it even if that step throws.
                needDeletes.Add(srcMP4 + ".264");
                mencoder.Start(string.Format(s_fmtOutVideo, workFile, srcMP4));
                #region >bar info<
                // Clears the progress figures left from the encode stage before announcing the
                // merging stage.
                _args.Percent = 0; _args.Remainder = 0; _args.Speed = 0; _args.CompletedSecond = 0;
                _args.ExpectLength = 0; _args.Frames = 0;
                #endregion
                _args.State = VideoConvertState.Merging;
                this.OnVideoConvertStateChanged(_args);
                needDeletes.Add(srcMP4 + ".aac");
                mencoder.Start(string.Format(s_fmtOutAudio, workFile, srcMP4));
                // The intermediate AVI is deleted only if it lives under TempDirectory, so a
                // source that is itself an .avi used directly is never removed.
                if (File.Exists(workFile) && workFile.StartsWith(TempDirectory, StringComparison.CurrentCultureIgnoreCase)) {
                    try { File.Delete(workFile); } catch { Simlog.TraceError("转换过程：删除临时目录压缩文件失败", workFile); }
                }
                string opFile = OutputDir + srcName;
                // The raw stream has no timing, so the source frame rate is passed to mp4creator
                // when importing the video track.
                mp4creator.Start(string.Format(s_fmtInVideo, opFile, srcMP4, InputInfo.FPS));
                workFile = srcMP4 + ".264";
                if (File.Exists(workFile)) {
                    try { File.Delete(workFile); } catch { Simlog.TraceError("转换过程：删除临时目录264文件失败", workFile); }
                }
                mp4creator.Start(string.Format(s_fmtInAudio, opFile, srcMP4));
                workFile = srcMP4 + ".aac";
                if (File.Exists(workFile)) {
                    try { File.Delete(workFile); } catch { Simlog.TraceError("转换过程：删除临时目录aac文件失败", workFile); }
                }
                mp4creator.Start(string.Format(s_fmtEndOption, opFile));
                _args.State = VideoConvertState.Done;
                this.OnVideoConvertStateChanged(_args);
            } catch (SimpleException ex) {
                throw ex;
            } catch (Exception ex) {
                throw new Exception("video convert failed.", ex);
            } finally {
                mencoder.Dispose();
                mp4creator.Dispose();
                // Cleanup removes only files that still exist and whose paths start with
                // TempDirectory. Delete errors are ignored so they cannot hide the original
                // exception.
                if (needDeletes.Count > 0) {
                    foreach (string f in needDeletes) {
                        if (File.Exists(f) && f.StartsWith(this.TempDirectory, StringComparison.CurrentCultureIgnoreCase)) {
                            try { File.Delete(f); } catch { }
                        }
                    }
                    needDeletes.Clear(); needDeletes = null;
                }
            }
        }
        /// <summary>
        /// Encodes with HandBrakeCLI to TempDirectory+name.mp4, moves the result to OutputDir, then
        /// optimizes it with mp4creator. A source HandBrake cannot scan is first compressed to AVI
        /// with mencoder and that AVI is used as input.
        /// </summary>
        private void HandBrake(FileInfo sourcefile, Size destSize) {
            // If the HandBrakeCLI executable is absent it is downloaded to its expected path
            // first. Any download error is wrapped with a message saying the required decoder
            // could not be downloaded.
            if (!File.Exists(s_handBrakeCLI)) {
                try {
                    _args.State = VideoConvertState.DownCoder;
                    DownCoder("http://downloads.example/d/Coder/hbcoder.coder", s_handBrakeCLI);
                } catch (Exception ex) {
                    throw new Exception("下载必要的解码器失败！", ex);
                }
            }
            BProcessor mencoder = new BProcessor(s_mencoder); mencoder.RedirectStandardOutput = true;
            BProcessor handBrake = new BProcessor(s_handBrakeCLI);
            BProcessor mp4creator = new BProcessor(s_mp4creator) { RedirectStandardOutput = false };
            string srcName = Path.GetFileNameWithoutExtension(InputInfo.SrcFile);
            string dstName = TempDirectory + srcName;
            double rate = sourcefile.Length / InputInfo.Duration.TotalSeconds;
            string workFile = InputInfo.SrcFile;
            List<string> needDeletes = new List<string>(4);
            try {
                string hbInput = InputInfo.SrcFile;
                // Removes any stale target so HandBrake writes a fresh file and the later move
                // finds only the new output.
                workFile = dstName + ".mp4"; if (File.Exists(workFile)) File.Delete(workFile);
                // HBSupport runs a HandBrake scan of the source, which needs the executable
                // checked or downloaded above.
                if (!HBSupport(hbInput)) {
                    hbInput = workFile = dstName + ".avi"; needDeletes.Add(workFile);
                    _args.State = VideoConvertState.Compress;
                    mencoder.OutputReceived += this.ReadMencoder;
                    mencoder.Start(string.Format(s_fmtVToAVI, InputInfo.SrcFile, dstName, destSize.Width, destSize.Height, DestQuality, AudioRate, InputInfo.FPS, VideoRate, AudioBitRate));
                    if (false == mencoder.UserState.ToBool(false)) throw new Exception("compress failed.");
                }
                handBrake.RedirectStandardError = true;
                handBrake.RedirectStandardOutput = true;
                _args.State = VideoConvertState.Converting;
                handBrake.OutputReceived += this.ReadHandBrakeOut;
                handBrake.ErrorReceived += this.ReadHandBrakeErr;
                // HandBrake takes the sample rate in kHz. Example: 44100 becomes "44.1" and 48000
                // becomes "48".
                handBrake.Start(string.Format(s_fmtHandBrakeCLI, hbInput, dstName, destSize.Width, destSize.Height, DestQuality, (AudioRate / 1000.0).ToString("##0.#"), InputInfo.FPS, VideoRate, AudioBitRate));
                // Success depends on ReadHandBrakeErr seeing "Encode done!". "No title found."
                // sets false.
                if (false == handBrake.UserState.ToBool(false)) throw new Exception("convert failed.");
                string opFile = OutputDir + srcName;
                // When OutputDir equals TempDirectory the file is already in place. Otherwise an
                // existing output is replaced by the new one.
                if (!opFile.EqualsIgnoreCase(dstName)) {
                    if (File.Exists(opFile + ".mp4")) File.Delete(opFile + ".mp4");
                    File.Move(dstName + ".mp4", opFile + ".mp4");
                }
                mp4creator.Start(string.Format(s_fmtEndOption, opFile));
                _args.State = VideoConvertState.Done;
                this.OnVideoConvertStateChanged(_args);
            } catch (SimpleException ex) { throw ex; } catch (Exception ex) {
                throw new Exception("video convert failed.", ex);
            } finally {
                mencoder.Dispose();
                handBrake.Dispose();
                mp4creator.Dispose();
                if (needDeletes.Count > 0) {
                    foreach (string f in needDeletes) {
                        if (File.Exists(f) && f.StartsWith(this.TempDirectory, StringComparison.CurrentCultureIgnoreCase)) {
                            try { File.Delete(f); } catch { }
                        }
                    }
                    needDeletes.Clear();
                    needDeletes = null;
                }
            }
        }
        /// <summary>
        /// Runs a HandBrake title scan on the file and reports false only if stderr contains
        /// exactly "No title found.". Any other outcome counts as supported.
        /// </summary>
        private static bool HBSupport(string scanFile) {
            bool result = true;
            using (BProcessor bp = new BProcessor(s_handBrakeCLI)) {
                bp.RedirectStandardError = true;
                bp.RedirectStandardOutput = false;
                bp.ErrorReceived += (sender, args) => {
                    if (args.Data == "No title found.") { result = false; }
                };
                bp.Start(string.Format(s_fmtHandSCan, scanFile));
            }
            return result;
        }
        #region >Definition<
        public const int LowQuallity = 720;
        public const int DefaultQuality = 980;
        public const int HighQuality = 1080;
        private static string s_ffmpeg;
        private static string s_mencoder;
        private static string s_mp4creator;
        private static string s_handBrakeCLI;
        /// <summary>
        /// Placeholders: {0} input, {1} output image, {2} seek position in seconds, {3}x{4} frame
        /// size.
        /// </summary>
        private static string s_fmtVScr = "-i \"{0}\" -y -f image2 -ss {2} -vframes 1 -s {3}x{4} \"{1}\"";
        private static string s_fmtVInfo = "-i \"{0}\"";
        /// <summary>
        /// Placeholders: {0} source, {1} output path without ".avi", {2}:{3} scale size, {5} audio
        /// sample rate, {6} output fps, {7} video kbit/s, {8} audio kbit/s.
        /// </summary>
        private static string s_fmtVToAVI = "\"{0}\" -o \"{1}.avi\" -mc 1 -af volnorm -srate {5} -oac faac -faacopts br={8}:mpeg=4:object=2 -vf scale={2}:{3},harddup -ofps {6} -ovc x264 -ffourcc H264 -x264encopts bitrate={7}:nocabac:no8x8dct:ref=2:me=umh:bframes=0:subq=6:trellis=0:weightp=0";
        private static string s_fmtHandBrakeCLI = "-i \"{0}\" -t 1 -c 1 -o \"{1}.mp4\"  -f mp4 -w {2} -l {3} --custom-anamorphic  --display-width {2}  --keep-display-aspect  -e x264 -b {7} --vfr  -a 1 -E faac -B {8} -6 dpl2 -R {5} -D 0 --gain=0 --audio-copy-mask none --audio-fallback ffac3 -x ref=1:weightp=1:subq=2:rc-lookahead=10:trellis=0:8x8dct=0 --verbose=1";
        private static string s_fmtHandSCan = " -i \"{0}\" -t0  --min-duration=10 -v";
        private static string s_fmtOutVideo = @"-ovc copy -nosound -of rawvideo -o ""{1}.264"" ""{0}""";
        private static string s_fmtOutAudio = @"-ovc frameno -oac copy -of rawaudio -o ""{1}.aac"" ""{0}""";
        private static string s_fmtInVideo = @"-c ""{1}.264"" -rate={2} ""{0}.mp4""";
        private static string s_fmtInAudio = @"-c ""{1}.aac"" ""{0}.mp4""";
        private static string s_fmtEndOption = "-optimize \"{0}.mp4\"";
        private static string[] s_genralFormats = new[] { ".rmvb", ".avi", ".wmv", ".mpeg", ".flv", ".mkv" };
        /// <summary>
        /// Parses a mencoder progress line into position in seconds, frames, percent, fps,
        /// remaining minutes and expected size in MB. ReadMencoder reads these as groups 1–6.
        /// </summary>
        static Regex s_patMCPerc = new Regex(@"Pos: {0,6}(\d{1,6}(?:\.\d)?)s {1,10}(\d{1,6})f \( ?(\d{1,2})%\) {1,6}(\d{1,6}(?:\.\d{2})?)fps Trem: {0,6}(\d{1,6})min {0,6}(\d{1,6})mb ", RegexOptions.IgnoreCase);
        static Regex s_parHBPerc = new Regex(@"^Encoding: task 1 of 1, (\d{1,3}(?:\.\d{1,2})) \%", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures hh:mm:ss only. Hundredths are matched but not captured.
        /// </summary>
        static Regex s_patTime = new Regex(@"(?:\s|^)Duration: (\d{2}:\d{2}:\d{2})(?:\.\d{2})?", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is the WxH frame size. Optional group 2 is the stream's own kb/s.
        /// </summary>
        static Regex s_patVideo = new Regex(@"(?:\s|^)Stream #\d\.\d[^:]{0,20}: Video:[ ,\w\(\)]{0,40} (\d{1,4}x\d{1,4})(?:(?: \[[^\]]+\])?, (\d{1,6}) kb/s)?(?: [^,]{1,30})?", RegexOptions.IgnoreCase);
        static Regex s_patFps = new Regex(@"(\d{1,2}(?:\.\d{1,3})?) (?:fps|tbr)");
        static Regex s_patVbr = new Regex(@" bitrate: (\d{1,5}) kb/s", RegexOptions.IgnoreCase);
        static Regex s_patAudio = new Regex(@"(?:\s|^)Stream #\d\.\d[^:]{0,20}: Audio:[ ,\w]{0,40} (\d{4,5}) Hz(?: [^,]{1,30})?", RegexOptions.IgnoreCase);
        static Regex s_patAbr = new Regex(@" (\d{1,4}) kb/s");
        #endregion
        #region IStatusble 成员
        int IStatusble.StatusNumber { get; set; }
        #endregion
        /// <summary>
        /// A single instance mutated by every stage and handler and passed to every event, so
        /// subscribers always receive the same object with its current values.
        /// </summary>
        private VideoConvertStateChangedEventArgs _args = new VideoConvertStateChangedEventArgs();
        /// <summary>
        /// Lock-free accessors: each combines or removes the handler on a snapshot and retries
        /// until CompareExchange confirms no other thread changed the delegate meanwhile.
        /// </summary>
        public event VideoConvertStateChangedEventHandler ConvertStateChanged {
            add {
                var current = this.convertStateChanged;
                VideoConvertStateChangedEventHandler previous;
                do {
                    previous = current;
                    VideoConvertStateChangedEventHandler combined = (VideoConvertStateChangedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<VideoConvertStateChangedEventHandler>(ref convertStateChanged, combined, previous);
                } while (current != previous);
            }
            remove {
                var current = this.convertStateChanged;
                VideoConvertStateChangedEventHandler previous;
                do {
                    previous = current;
                    VideoConvertStateChangedEventHandler remaining = (VideoConvertStateChangedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<VideoConvertStateChangedEventHandler>(ref convertStateChanged, remaining, previous);
                } while (current != previous);
            }
        }
        /// <summary>
        /// Downloads a file into Util\tempCoder.coder, raising progress events as data arrives. On
        /// completion it closes the stream, moves the file to the save path and reports 100%.
        /// </summary>
        private void DownCoder(string url, string save) {
            HttpClient hc = DownHelper.CreateHttpClient(url);
            string tmpFile = Pather.DomainPath + "Util\\tempCoder.coder";
            if (File.Exists(tmpFile)) File.Delete(tmpFile);
            FileStream fs = File.Open(tmpFile, FileMode.Append, FileAccess.Write, FileShare.None);
            hc.OnDownloading += (sender, downarg) => {
                // Percent is bytes written so far over the response length. Example: 3,000,000 of
                // 12,000,000 bytes gives 25.
                _args.Percent = (int)(fs.Length / (double)downarg.ResponseLength * 100);
                OnVideoConvertStateChanged(_args);
            };
            hc.Downloaded += (sender, downarg) => {
                if (File.Exists(tmpFile)) {
                    fs.Close(); fs.Dispose();
                    File.Move(tmpFile, save);
                }
                _args.Percent = 100;
                OnVideoConvertStateChanged(_args);
            };
            _args.State = VideoConvertState.DownCoder;
            if (fs.Length > 0) hc.Download(fs, fs.Length);
            else hc.Download(fs);
        }
        /// <summary>
        /// Grabs one frame at the given second with ffmpeg as a base JPEG, then derives smaller
        /// JPEGs from it for each level below the top. The level count comes from the character at
        /// index 34 of the file name. Fewer than 2 levels does nothing.
        /// </summary>
        public static void ZoomImage(int second, string file, string saveDir, int srcWidth, int srcHeight, params int[] ignores) {
            string fileName = Path.GetFileName(file);
            int levelCount = fileName[34].ToString().ToInt32(0); if (levelCount < 2) return; int longSide = Math.Max(srcWidth, srcHeight);
            bool portrait = srcHeight > srcWidth;
            Size size = Size.Empty;
            if (!saveDir.EndsWith("\\")) saveDir += "\\";
            int level = levelCount; int srcLen = portrait ? srcHeight : srcWidth;
            // With more than 3 levels the base image's long side is capped at Images.HiGH_SIDE.
            // Otherwise it keeps the source's long side.
            srcLen = levelCount > 3 ? (Images.HiGH_SIDE > srcLen ? srcLen : Images.HiGH_SIDE) : srcLen;
            double ratio = srcLen.ToDouble(0) / longSide;
            if (portrait) size = new Size((int)(srcWidth * ratio), srcLen);
            else size = new Size(srcLen, (int)(srcHeight * ratio));
            string thumb = Path.ChangeExtension(saveDir + fileName, ".jpg");
            if (!File.Exists(thumb)) {
                // Never asks ffmpeg for a frame wider than the source; in that case the source
                // size is used.
                if (size.Width > srcWidth) size = new Size(srcWidth, srcHeight);
                using (BProcessor bp = new BProcessor(s_ffmpeg))
                    bp.Start(string.Format(s_fmtVScr, file, thumb, second, size.Width, size.Height));
            }
            int index = 1; string newFile;
            // Level counts down while index counts up. Example: levelCount 4 produces levels 3, 2
            // and 1 with long sides ScaleNumber[1], [2] and [3]. Any level listed in ignores is
            // skipped.
            while (index < levelCount) { level = levelCount - index; if (ignores != null && ignores.Length > 0 && ignores.Contains(level)) { } else {
                ratio = Images.ScaleNumber[index] / longSide;
                if (portrait) size = new Size((int)(srcWidth * ratio), (int)Images.ScaleNumber[index]);
                else size = new Size((int)Images.ScaleNumber[index], (int)(srcHeight * ratio));
                // Each level's file name is the original name with the character at index 35
                // replaced by the level number.
                newFile = Path.ChangeExtension(saveDir + fileName.Remove(35, 1).Insert(35, level.ToString()), ".jpg");
                if (!File.Exists(newFile)) BitmapSimpleZoom.ZoomImage(thumb, newFile, size.Width, size.Height);
            } index++; }
        }
        #region >Handler<
        /// <summary>
        /// Turns mencoder progress lines into progress events. The line "Flushing video frames."
        /// marks the encode as successful by setting UserState on the sending processor.
        /// </summary>
        private void ReadMencoder(object sender, DataReceivedEventArgs args) {
            string log = args.Data;
            if (log.IsNullOrEmpty()) return;
            Match match = s_patMCPerc.Match(log);
            if (match.Success) {
                GroupCollection gc = match.Groups;
                _args.CompletedSecond = gc[1].Value.ToDouble(0);
                _args.Frames = gc[2].Value.ToInt32(0);
                _args.Percent = gc[3].Value.ToInt32(0);
                _args.Speed = gc[4].Value.ToFloat(0);
                _args.Remainder = gc[5].Value.ToInt32(0);
                _args.ExpectLength = gc[6].ToInt32(0);
                OnVideoConvertStateChanged(_args);
            } else if (log == "Flushing video frames.") {
                BProcessor bp = sender as BProcessor;
                bp.ResetEvent();
                bp.UserState = true;
            }
        }
        /// <summary>
        /// Example: "Encoding: task 1 of 1, 42.31 %" is rounded up to a Percent of 43.
        /// </summary>
        private void ReadHandBrakeOut(object sender, DataReceivedEventArgs args) {
            string log = args.Data;
            if (log.IsNullOrEmpty()) return;
            Match match = s_parHBPerc.Match(log);
            if (match.Success) {
                _args.Percent = (int)Math.Ceiling(match.Groups[1].Value.ToDouble(0));
                OnVideoConvertStateChanged(_args);
            }
        }
        /// <summary>
        /// Sets the HandBrake processor's UserState from its stderr: true on "Encode done!" and
        /// false on "No title found.". The converter checks this value after Start.
        /// </summary>
        private void ReadHandBrakeErr(object sender, DataReceivedEventArgs args) {
            string log = args.Data;
            if (log.IsNullOrEmpty()) return;
            if (log.Equals("Encode done!")) {
                BProcessor bp = sender as BProcessor;
                bp.ResetEvent();
                bp.UserState = true;
            } else if (log.Equals("No title found.")) {
                BProcessor bp = sender as BProcessor;
                bp.ResetEvent();
                bp.UserState = false;
            }
        }
        #endregion
        /// <summary>
        /// Raises ConvertStateChanged with the shared args when any handler is attached.
        /// </summary>
        protected virtual void OnVideoConvertStateChanged(VideoConvertStateChangedEventArgs e) { if (this.convertStateChanged != null) this.convertStateChanged(this, e); }
        #region >Static helper<
        /// <summary>
        /// Maps a bitrate to a quality level: 980 gives 2, below 980 gives 1, above gives 3.
        /// </summary>
        public static int GetQStus(int qua) {
            int result = 0;
            if (qua.Equals(DefaultQuality)) { result = 2; }
            else if (qua < DefaultQuality) result = 1;
            else if (qua > DefaultQuality) result = 3;
            return result;
        }
        /// <summary>
        /// Inverse of GetQStus: 1 gives 720, 3 gives 1080, and any other value gives 980.
        /// </summary>
        public static int GetQua(int qua) {
            int result = DefaultQuality;
            switch (qua) {
                case 1: result = LowQuallity; break;
                case 3: result = HighQuality; break;
            }
            return result;
        }
        #endregion
    }
}
