/*
 * Brings a garden's local data up to date with the server and prepares local database and config
 * files. SyncData runs its steps in a fixed order over a shared requester. ReqSchInfo sends the
 * last-change time of each data section, and the server answers with the sections that changed.
 * The Update methods then fetch each changed item and apply it locally. Record models and trace
 * values are synced afterwards on a thread-pool thread, ScanFile extracts embedded files and
 * rewrites stored paths, and SyncSchSmsCount fills the SMS counters.
 */
namespace MasterBus {
    using System;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using Bus.Core;
    using Bus.Tools;
    using Simple;
    using Simple.Config;
    using Simple.DB;
    using Simple.Net;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Linq;

    /// <summary>
    /// 数据载入器
    /// </summary>
    public class DataLoader {
        /// <summary>
        /// 记录更新完成
        /// </summary>
        public static event Action RecordUpdateCompleted;

        /// <summary>
        /// 同步园数据
        /// </summary>
        /// <param name="gid">园ID</param>
        /// <param name="procAct">处理的触发动作，每个执行完成后必须调用此方法</param>
        /// <param name="showText">文本更新动作</param>
        /// <returns>同步失败时返回 false</returns>
        public static bool SyncData(int gid, Action procAct, Action<string> showText) {
            // The foreground steps make their GetByShare calls between this open and the close in
            // the finally block. The queued background work uses ReqHelper.Get instead, and it may
            // run after the close.
            ReqHelper.OpenShareRequester(1);
            try {
                // On success, procAct is called once after each of seven steps, so a caller can
                // size its progress to seven. If a step throws, the remaining steps and their
                // procAct calls are skipped.
                showText("同步园基本信息……");
                ReqSchInfo(gid);
                procAct();

                #region 载入园基本信息
                showText("载入园基本信息……");
                // The later steps read GardenInfo.Current, so they must come after this call.
                // SyncSchSmsCount, UpdateModel and UpdateTrace all depend on it.
                GardenInfo.InitCurrent(gid);
                procAct();
                #endregion

                #region 同步登录信息
                showText("获取用户登录统计……");
                LoginInfo.SyncLoginInfo();
                procAct();
                #endregion

                #region 同步上传文件统计
                showText("同步老师上传统计……");
                FileStat.SyncFileStats();
                procAct();
                #endregion

                #region 载入用户基本信息
                showText("载入用户基本信息……");
                // ReloginArgs entries are passed as strings. Element 0 is also used by
                // InitUserPath below.
                UserInfo.InitCurrent(ReqHelper.ReloginArgs[0].ToString(), ReqHelper.ReloginArgs[1].ToString());
                procAct();
                #endregion

                #region 载入用户目录列表
                showText("初始化用户目录信息……");
                Pather.InitUserPath(ReqHelper.ReloginArgs[0].ToString());
                procAct();
                #endregion

                #region 获取用户短信账户信息
                showText("获取短信余额……");
                SyncSchSmsCount();
                procAct();
                #endregion

                // UpdateModel runs first because UpdateTrace relies on each term's RecordModel,
                // which UpdateModel loads. RecordUpdateCompleted is raised only when both return
                // without throwing; a failure is logged.
                ThreadPool.QueueUserWorkItem(state => {
                    // An exception from either step stops the rest of the work. It is only logged,
                    // because nothing on this thread reaches SyncData's return value.
                    try {
                        UpdateModel();

                        UpdateTrace();

                        //加载数据完成时可以关闭窗体
                        if (RecordUpdateCompleted != null) RecordUpdateCompleted();
                    }
                    catch (Exception err) {
                        Simlog.TraceError("同步档案数据失败。", err);
                    }
                });
                // True only means the foreground steps finished. The outcome of the background
                // record sync is reported only through the event or the log.
                return true;
            }
            catch (Exception err) {
                // The first exception from any step ends the sequence, and false is returned. The
                // shared requester is still closed in the finally block.
                Simlog.TraceError("同步园数据失败。", err);
                return false;
            }
            finally {
                ReqHelper.CloseShareRequester();
            }
        }

        /// <summary>
        /// 生成同步字符串
        /// </summary>
        /// <param name="gid">园ID</param>
        /// <returns></returns>
        private static string GetSchInfoString(int gid) {
            // Sends one parm per section, holding the garden ID and the local last-change time in
            // the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss). The five element names must match
            // the ones ReqSchInfo reads back from the response.
            StringBuilder changes = new StringBuilder("<changes>");
            changes.Append("<school>");
            changes.AppendFormat("<parm id=\"{0}\" time=\"{1:s}\" />", gid, GardenInfo.LastChange(gid));
            changes.Append("</school>");

            changes.Append("<schgrade>");
            changes.AppendFormat("<parm id=\"{0}\" time=\"{1:s}\" />", gid, GradeInfo.LastChange(gid));
            changes.Append("</schgrade>");

            changes.Append("<schclass>");
            changes.AppendFormat("<parm id=\"{0}\" time=\"{1:s}\" />", gid, ClassInfo.LastChange(gid));
            changes.Append("</schclass>");

            changes.Append("<schchilds>");
            changes.AppendFormat("<parm id=\"{0}\" time=\"{1:s}\" />", gid, ChildInfo.LastChange(gid));
            changes.Append("</schchilds>");

            changes.Append("<schusers>");
            changes.AppendFormat("<parm id=\"{0}\" time=\"{1:s}\" />", gid, UserInfo.LastChange(gid));
            changes.Append("</schusers>");

            changes.Append("</changes>");
            // The string is taken before the builder is passed to Expansion.Clear.
            string result = changes.ToString();
            Bus.Tools.Expansion.Clear(changes);
            return result;
        }

        #region 子方法

        /// <summary>
        /// Calls SchoolUpdate once for each child element, sending its id and time, and applies
        /// each reply through GardenInfo.Upgrade. A non-noError code throws, which skips the
        /// remaining elements and makes SyncData return false.
        /// </summary>
        private static void UpdateSchool(XElement nd) {
            IEnumerable<XElement> elements = nd.Elements();
            foreach (XElement xele in elements) {
                THHPResponse res = ReqHelper.GetByShare("UserCore.GardenService:SchoolUpdate", new object[] {
                    xele.Attr("id"), xele.Attr("time")
                });
                string val = res.ReceiveText();
                if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError)) GardenInfo.Upgrade(XElement.Parse(val));
                else throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, val));
            }
        }

        /// <summary>
        /// 更新年级信息
        /// </summary>
        /// <param name="nd">schgrade节点</param>
        private static void UpdateGrade(XElement nd) {
            // Same request pattern as UpdateSchool. The difference is that the grade ID is parsed
            // from the element's id attribute and passed to GradeInfo.Upgrade.
            IEnumerable<XElement> elements = nd.Elements();
            foreach (XElement xele in elements) {
                THHPResponse res = ReqHelper.GetByShare("UserCore.GardenService:GradeUpdate", new object[] {
                    xele.Attr("id"), xele.Attr("time")
                });
                string val = res.ReceiveText();
                if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError))
                    GradeInfo.Upgrade(xele.Attr("id").ToInt32(), XElement.Parse(val));
                else throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, val));
            }
        }

        /// <summary>
        /// 更新班级
        /// </summary>
        /// <param name="nd">schclass节点</param>
        /// <param name="cn">schchilds节点</param>
        private static void UpdateClass(XElement nd, XElement cn) {
            // ReqSchInfo calls this when either section has children, so a missing section arrives
            // as null. It is replaced with an empty element so the loops below still work.
            nd = nd ?? new XElement("schclass");
            cn = cn ?? new XElement("schchilds");
            
            #region 载入同步标记

            IEnumerable<XElement> elements = nd.Elements();
            // Maps each class ID to a pair: [class change time, children change time].
            Dictionary<int, string[]> keyTimes = new Dictionary<int, string[]>(8);
            foreach (XElement xele in elements) {
                // A class listed only in schclass gets XDate.MinValue as its children time. A
                // duplicate id here makes Dictionary.Add throw.
                string[] tms = new string[] { xele.Attr("time"), XDate.MinValue.SqlFmt() };
                keyTimes.Add(xele.Attr("id").ToInt32(), tms);
            }

            elements = cn.Elements();
            foreach (XElement xele in elements) {
                // In schchilds the class ID is the element's own value, not an id attribute.
                // Example: schclass holds id 5 at T1, and schchilds holds 5 at T2 and 7 at T3. The
                // map becomes {5: [T1, T2], 7: [MinValue, T3]}.
                int clid = xele.ToInt32();
                string[] tms;
                if (keyTimes.TryGetValue(clid, out tms))
                    tms[1] = xele.Attr("time");
                else {
                    tms = new string[] { XDate.MinValue.SqlFmt(), xele.Attr("time") };
                    keyTimes.Add(clid, tms);
                }
            }

            #endregion

            foreach (KeyValuePair<int, string[]> kv in keyTimes) {
                // One ClassUpdateEx request is made per class, carrying both times. Each reply is
                // parsed once and passed in turn to ClassInfo, ClassTerm and ChildInfo.
                THHPResponse res = ReqHelper.GetByShare("UserCore.GardenService:ClassUpdateEx", new object[] {
                    kv.Key, kv.Value[0], kv.Value[1]
                });
                string val = res.ReceiveText();
                if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError)) {
                    XElement newele = XElement.Parse(val);
                    ClassInfo.Upgrade(kv.Key, newele);
                    ClassTerm.Upgrade(newele);
                    ChildInfo.Upgrade(newele, kv.Key);
                }
                else throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, val));
            }
        }

        /// <summary>
        /// 更新园账户
        /// </summary>
        /// <param name="nd">schusers节点</param>
        private static void UpdateUsers(XElement nd) {
            // Calls UsersUpdate once for each child element. Each reply goes to UserInfo.Upgrade
            // together with the id from the request element, and an error code throws.
            IEnumerable<XElement> elements = nd.Elements();
            foreach (XElement xele in elements) {
                THHPResponse res = ReqHelper.GetByShare("UserCore.GardenService:UsersUpdate", new object[] {
                    xele.Attr("id"), xele.Attr("time")
                });
                string val = res.ReceiveText();
                if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError))
                    UserInfo.Upgrade(XElement.Parse(val), xele.Attr("id").ToInt32());
                else throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, val));
            }
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        /// <param name="gid">园ID</param>
        private static void ReqSchInfo(int gid) {
            // Sends the timestamps from GetSchInfoString. The reply lists only the sections, and
            // the items within them, that the server reports as changed.
            THHPResponse res = ReqHelper.GetByShare(
                "UserCore.DataInfoService:GetChanges", new object[] { GetSchInfoString(gid) });
            string val = res.ReceiveText();
            if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError)) {
                XElement nd = XElement.Parse(val), section;

                #region 处理园信息更新
                section = nd.Element("school");
                // A section that is absent or has no children is skipped, so no requests are made
                // for it.
                if (section != null && section.HasElements) {
                    UpdateSchool(section);
                }
                #endregion

                #region 处理年级信息更新
                section = nd.Element("schgrade");
                if (section != null && section.HasElements) {
                    UpdateGrade(section);
                }
                #endregion

                #region 处理园班级信息更新
                section = nd.Element("schclass");
                XElement childSection = nd.Element("schchilds");
                // Class and children changes are applied together in one UpdateClass call. This
                // runs when either section has entries.
                if ((section != null && section.HasElements) || (childSection != null && childSection.HasElements)) {
                    UpdateClass(section, childSection);
                }
                #endregion

                #region 处理园账户信息更新
                section = nd.Element("schusers");
                if (section != null && section.HasElements) {
                    UpdateUsers(section);
                }
                #endregion
            }
            else throw new Exception(string.Format("Server Code {0} : {1}", res.ResponseCode, val));
        }

        /// <summary>
        /// Builds one schtrace request covering every child in each class whose current term has a
        /// ModelID above 0. It downloads only the traces the server says changed, then reloads page
        /// values.
        /// </summary>
        private static void UpdateTrace() {
            StringBuilder bd = new StringBuilder(1024);
            bd.Append("<changes><schtrace>");
            
            // KeepConnect keeps this single SQLiter connected while RecordValue.LastChange is
            // called once per child.
            using (SQLiter db = new SQLiter() { KeepConnect = true }) {
                foreach (ClassInfo ci in GardenInfo.Current.Classes) {
                    if (ci.CurrentTerm.ModelID > 0) {
                        foreach (ChildInfo chdinf in ci.CurrentTerm.Children) {
                            bd.AppendFormat(
                                "<parm cid=\"{0}\" tid=\"{1}\" hid=\"{2}\" time=\"{3:s}\" />",
                                chdinf.ID, ci.CurrentTerm.ID, ci.CurrentTerm.ModelID,
                                RecordValue.LastChange(db, chdinf.ID, ci.CurrentTerm.ID, ci.CurrentTerm.ModelID));
                        }
                    }
                }
            }

            bd.Append("</schtrace></changes>");

            THHPResponse res = ReqHelper.Get(
                "UserCore.DataInfoService:GetChanges", bd.ToString());
            string val = res.ReceiveText(); res.Dispose();
            Bus.Tools.Expansion.Clear(bd);

            // If the reply has an error code or empty text, no traces are downloaded and nothing
            // is logged here. The page reload below still runs.
            if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError) && !val.IsNullOrEmpty()) {
                XElement nd = XElement.Parse(val), tocnd = nd.Element("schtrace");
                if (tocnd != null && tocnd.HasElements) {
                    // One GetSchTrace request is made per returned parm. A failed item is logged
                    // and the loop moves on, unlike the sync methods above, which throw.
                    foreach (XElement ele in tocnd.Elements()) {
                        res = ReqHelper.Get("UserCore.ModelService:GetSchTrace",
                            ele.Attr("cid"), ele.Attr("tid"), ele.Attr("hid"), ele.Attr("time"));
                        val = res.ReceiveText(); res.Dispose();
                        if (res.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError))
                            ClassTerm.WriteChildValue(ele.Attr("cid").ToInt32(), ele.Attr("tid").ToInt32(), ele.Attr("hid").ToInt32(), XElement.Parse(val));
                        else Simlog.TraceError(string.Format("ErrCode : {0} --> {1}", res.ResponseCode, val));
                    }
                }
            }

            // Every class with a model reloads its page values, whether or not any trace was
            // written.
            foreach (ClassInfo ci in GardenInfo.Current.Classes) {
                if (ci.CurrentTerm.ModelID > 0) {
                    ci.CurrentTerm.RecordModel.LoadPageValue();
                }
            }
        }

        /// <summary>
        /// 更新记录模式
        /// </summary>
        private static void UpdateModel() {
            // Uses the same ModelID > 0 filter as UpdateTrace, which relies on the RecordModel
            // loaded here. LoadModel runs only when the model is not yet loaded, and SyncModelInfo
            // runs every time.
            foreach (ClassInfo ci in GardenInfo.Current.Classes) {
                if (ci.CurrentTerm.ModelID > 0) {
                    if (!ci.CurrentTerm.ModelLoaded)
                        ci.CurrentTerm.LoadModel();
                    ci.CurrentTerm.RecordModel.SyncModelInfo();
                }
            }
        }
        #endregion

        public static void ScanFile() {
            string setFile = Pather.DomainPath + "set.config";
            string dbFile = Pather.DomainPath + "IBus.dll";
            Assembly asmb = Assembly.GetEntryAssembly();
            Stream mstream;
            // The embedded IBus.dll is written to DomainPath only when it is missing, so an
            // existing file is never overwritten.
            if(!File.Exists(dbFile)) {
                mstream = asmb.GetManifestResourceStream("MasterBus.IBus.dll");
                byte[] btbs = new byte[mstream.Length];
                mstream.Read(btbs, 0, btbs.Length);
                mstream.Close(); mstream.Dispose();
                
                FileStream fstm = File.Create(dbFile, btbs.Length);
                fstm.SetLength(btbs.Length);
                fstm.Write(btbs, 0, btbs.Length);
                fstm.Close(); fstm.Dispose();
            }
            // A missing set.config is created from the embedded copy. Its first connString is
            // pointed at dbFile, and First() throws if the resource has none.
            if (!File.Exists(setFile)) {
                mstream = asmb.GetManifestResourceStream("MasterBus.set.config");
                XElement setele = XElement.Load(XmlReader.Create(mstream));
                mstream.Close(); mstream.Dispose();

                setele.Descendants("connString").First().SetAttributeValue("string", dbFile);
                
                setele.Save(setFile);
            }
            
            // Runs only when the stored Default connection string is non-empty and differs from
            // dbFile, ignoring case. In that case the Default entry is pointed at dbFile, and
            // paths in each user.config are moved from the old directory to the base directory.
            if (!AppConfig.DefaultConnectionStrings["Default"].IsNullOrEmpty()
                && !AppConfig.DefaultConnectionStrings["Default"].EqualsIgnoreCase(dbFile)) {
                string oldDir = Path.GetDirectoryName(AppConfig.DefaultConnectionStrings["Default"]);
                // A trailing backslash makes Replace match a directory prefix. For example,
                // X:\A\IBus.dll gives X:\A\.
                if (!oldDir.EndsWith("\\")) oldDir += "\\";

                XElement usesetele = XElement.Load(setFile);
                // Only the first connString named Default is rewritten.
                XElement[] connstr = (from e in usesetele.Element("SqlConactStrings").Elements("connString")
                                      where e.Attribute("name").Value.Equals("Default")
                                      select e).ToArray();
                if (connstr.Length > 0) {
                    connstr[0].SetAttributeValue("string", dbFile);
                    usesetele.Save(setFile);
                }
                usesetele = null; connstr = null;

                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                // There is no Account folder until someone has logged in.
                string[] filist = Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Account\") ? Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Account\", "user.config", SearchOption.AllDirectories) : new string[0];
                foreach (string fil in filist) {
                    usesetele = XElement.Load(fil);

                    connstr = (from e in usesetele.Element("SqlConactStrings").Elements("connString")
                               where e.Attribute("name").Value.Equals("Default")
                               select e).ToArray();
                    if (connstr.Length > 0) {
                        // String.Replace substitutes every occurrence of oldDir in the value with
                        // baseDir.
                        connstr[0].SetAttributeValue("string", connstr[0].Attr("string").Replace(oldDir, baseDir));
                    }

                    // Only the first set element under SaveDirectory has its value rewritten.
                    connstr = (from e in usesetele.Element("SaveDirectory").Elements("set")
                               select e).ToArray();
                    if (connstr.Length > 0) {
                        connstr[0].SetAttributeValue("value", connstr[0].Attr("value").Replace(oldDir, baseDir));
                    }

                    // Each user.config is saved even when neither entry matched.
                    usesetele.Save(fil);
                }
            }
        }

        /// <summary>
        /// Requests the monthly SMS counts with the current garden ID and 0. An error code is only
        /// logged, so SyncData continues with its next step.
        /// </summary>
        private static void SyncSchSmsCount() {
            THHPResponse response = ReqHelper.GetByShare(
                "UserCore.MessageService:GetMonthSmsCount", new object[] { GardenInfo.Current.ID, 0 });
            string xmlString = response.ReceiveText();
            if (response.ResponseCode.Equals((byte)THHPResponse.ServerErrorType.noError)) {
                XElement node = XElement.Parse(xmlString);
                // The counters are set only when the root element has attributes. Each of max,
                // sent, mmax and mon is then read as an integer.
                if (node.HasAttributes) {
                    GardenInfo.Current.TermInfo.MaxSms = node.Attribute("max").Value.ToInt32();
                    GardenInfo.Current.TermInfo.SentSms = node.Attribute("sent").Value.ToInt32();
                    GardenInfo.Current.TermInfo.MonthMaxSms = node.Attribute("mmax").Value.ToInt32();
                    GardenInfo.Current.TermInfo.MonthSentSms = node.Attribute("mon").Value.ToInt32();
                }
            }
            else Simlog.TraceError(xmlString);
        }
    }
}
