/*
 * Loads XML configuration files into named AppConfig instances held in one static registry. A
 * Default instance is read when the type is first used, from set.config under the application base
 * directory, and a User instance can be loaded on request. Refresh parses an instance's file into
 * collections: AppSettings from the root, the SqlConactStrings and CustomSettings sections, one
 * collection per other child element, and optionally a SQLite-backed DBSetingsCollection; it then
 * raises OnReloaded. A FileSystemWatcher queues a Refresh on a pool thread when the file changes,
 * and Flush writes the in-memory XML back while the watcher is paused. DBSetingsCollection and
 * DBSetKeyValue hold database settings and their change state for the connecter to persist.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Data.SQLite;

namespace Simple.Config
{
    /// <summary>
    /// Simple应用程序配置类。
    /// </summary>
    public class AppConfig
    {
        #region Static Methods
        private static string s_doPath = null;
        /// <summary>
        /// Registry of every AppConfig by name. The constructor adds each instance and a name can
        /// be used only once, so a second instance named Default or User throws.
        /// </summary>
        private static ConfigCollection s_collections = new ConfigCollection(2);
        /// <summary>
        /// Cache是临时存储类型为键值对，直至程序重新启动。
        /// </summary>
        private static Hashtable s_cache = new Hashtable(32);
        /// <summary>
        /// Set only by LoadDefaultConfig, and only when the file exists. The Default* static
        /// properties all dereference it, so they need a loaded default file.
        /// </summary>
        private static AppConfig s_default = null;
        private static AppConfig s_user = null;
        public static string DomainPath { get { return s_doPath; } }
        /// <summary>
        /// 默认的设置文件储存路径。
        /// </summary>
        public static string DefaultSetFilePath { get; private set; }
        
        /// <summary>
        /// Simple配置集合。静态只读属性，无法添加或删除元素。
        /// </summary>
        public static ConfigCollection Configs { get { return s_collections; } }

        /// <summary>
        /// 获取Simple配置集合中的用户设置单例。
        /// </summary>
        public static AppConfig User { get { return s_user; } }
        /// <summary>
        /// 获取Simple配置集合中的默认设置单例。
        /// </summary>
        public static AppConfig Default { get { return s_default; } }

        /// <summary>
        /// Simple配置集合中的默认设置单例实例所使用的字符集。
        /// </summary>
        public static Encoding DefaultCharSet
        {
            get { return s_default._charSet; }
        }
        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的AppSettings配置集合。
        /// </summary>
        public static SettingsCollection DefaultAppSettings
        {
            get { return s_default._appSets; }
        }

        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的SqlConactStrings配置集合。
        /// </summary>
        public static SettingsCollection DefaultConnectionStrings
        {
            get { return s_default._connStrSets; }
        }
        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的CustomSettings配置集合。
        /// </summary>
        public static SettingsCollection DefaultCustomSettings
        {
            get { return s_default._cusSets; }
        }
        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的数据库存储设置项集合。
        /// </summary>
        public static DBSetingsCollection DefaultDbSettings
        {
            get { return s_default._dbSets; }
        }

        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的配置组。
        /// </summary>
        public static SettingsGroup DefaultGroups
        {
            get { return s_default._groups; }
        }

        /// <summary>
        /// Simple配置集合中的默认设置单例实例中的主数据库连接字符串。
        /// </summary>
        public static string DefaultMainConnString
        {
            get { return s_default._mainConnString; }
        }

        /// <summary>
        /// Cache是临时存储类型为键值对，直至程序重新启动。
        /// </summary>
        public static Hashtable Cache
        {
            get
            {
                return s_cache;
            }
        }

        static AppConfig()
        {
            s_doPath = AppDomain.CurrentDomain.BaseDirectory;
            DefaultSetFilePath = string.Empty;
            // Runs on first use of the type. When set.config is missing nothing is loaded and
            // s_default stays null.
            LoadDefaultConfig(s_doPath + "set.config");
        }

        /// <summary>
        /// 加载到Simple配置集合中的默认配置。
        /// </summary>
        /// <param name="setFile">配置实体文件。</param>
        /// <exception cref="System.Exception"></exception>
        public static void LoadDefaultConfig(string setFile)
        {
            // A missing file is ignored silently. The static constructor may already have
            // registered Default, and in that case a further call with an existing file throws
            // from the constructor's duplicate-name check.
            if (File.Exists(setFile))
            {
                s_default = new AppConfig("Default", setFile, true);
                DefaultSetFilePath = setFile;
            }
        }
        /// <summary>
        /// 加载到Simple配置集合中的用户配置。
        /// </summary>
        /// <param name="setFile">配置实体文件。</param>
        /// <exception cref="System.Exception"></exception>
        public static void LoadUserConfig(string setFile)
        {
            // The constructor itself sets s_user because the name is User, so the new instance
            // needs no reference here. A second call throws because User is already registered.
            new AppConfig("User", setFile, true);
        }
        #endregion

        #region Instance Properties
        /// <summary>
        /// 当前配置所使用的字符集。
        /// </summary>
        public Encoding CharSet { get { return _charSet; } }
        /// <summary>
        /// 当前配置中的AppSettings配置集合。
        /// </summary>
        public SettingsCollection AppSettings { get { return _appSets; } }
        /// <summary>
        /// 当前配置中的SqlConactStrings配置集合。
        /// </summary>
        public SettingsCollection ConnectionStrings { get { return _connStrSets; } }
        /// <summary>
        /// 当前配置中的CustomSettings配置集合。
        /// </summary>
        public SettingsCollection CustomSettings { get { return _cusSets; } }
        /// <summary>
        /// 当前配置中的数据库存储设置项集合。
        /// </summary>
        public DBSetingsCollection DbSettings { get { return _dbSets; } }
        /// <summary>
        /// 当前配置中的配置组。
        /// </summary>
        public SettingsGroup Groups { get { return _groups; } }
        /// <summary>
        /// 当前配置中的主数据库连接字符串。
        /// </summary>
        public string MainConnString { get { return _mainConnString; } }
        /// <summary>
        /// 配置实体文件的完整路径。
        /// </summary>
        public string FilePath { get { return _setInfo.FullName; } }

        /// <summary>
        /// 获取AppSettings配置集合中指定键的值。
        /// </summary>
        /// <param name="key">配置键。</param>
        public string this[string key]
        {
            get { return _appSets[key]; }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// 配置实体文件信息。
        /// </summary>
        private FileInfo _setInfo = null;
        /// <summary>
        /// 读入的XML配置实体文件对象。
        /// </summary>
        private XElement _set = null;
        /// <summary>
        /// 最后的加载时间。
        /// </summary>
        private DateTime _lastLoad = DateTime.MinValue;
        /// <summary>
        /// 读入的AppSettings配置集合。
        /// </summary>
        private SettingsCollection _appSets = null;
        /// <summary>
        /// 读入的SqlConactStrings配置集合。
        /// </summary>
        private SettingsCollection _connStrSets = null;
        /// <summary>
        /// 读入的CustomSettings配置集合。
        /// </summary>
        private SettingsCollection _cusSets = null;
        /// <summary>
        /// 读入的配置组。
        /// </summary>
        private SettingsGroup _groups = null;
        /// <summary>
        /// 读入的数据库存储设置项集合。
        /// </summary>
        private DBSetingsCollection _dbSets = null;
        /// <summary>
        /// 自动刷新配置实体文件的监听器。
        /// </summary>
        private FileSystemWatcher _fileListener = null;
        /// <summary>
        /// 主数据库连接字符串。
        /// </summary>
        private string _mainConnString = string.Empty;
        private Encoding _charSet = Encoding.UTF8;
        /// <summary>
        /// 是否正在由文件监听器触发刷新。
        /// </summary>
        private bool _onRefresh = false;
        #endregion

        public event ConfigReloadHandler OnReloaded;

        /// <summary>
        /// 初始化Simple应用程序配置类实例。
        /// </summary>
        /// <param name="configName">配置名。</param>
        /// <param name="setFile">配置实体文件。</param>
        /// <param name="autoReload">是否监听配置实体文件，当文件更改时重新加载配置。</param>
        public AppConfig(string configName, string setFile, bool autoReload = true)
        {
            try
            {
                // The name is registered before the file is read, and the watcher is created only
                // after the first load.
                if (s_collections.ContainsKey(configName))
                    throw new Exception("ConfigName is existed.");
                s_collections.Add(configName, this);
                if (configName.Equals("User"))
                    s_user = this;

                _setInfo = new FileInfo(setFile);
                Refresh();

                if (autoReload)
                {
                    // Watches only this file name in its directory, and only the Changed event is
                    // handled.
                    _fileListener = new FileSystemWatcher(_setInfo.Directory.FullName, _setInfo.Name);
                    _fileListener.Changed += new FileSystemEventHandler(fileListener_Changed);
                    _fileListener.EnableRaisingEvents = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void fileListener_Changed(object sender, FileSystemEventArgs e)
        {
            // _onRefresh drops change events that arrive while a queued refresh is pending or
            // running, since a single save can raise several Changed events. Refresh's own time
            // check filters the rest.
            if (e.ChangeType == WatcherChangeTypes.Changed && !_onRefresh)
            {
                _onRefresh = true;
                ThreadPool.QueueUserWorkItem((s) =>
                {
                    // A file that fails to load, for example one saved half-written, is logged
                    // rather than ending the process.
                    try { this.Refresh(); }
                    catch (Exception ex) { Simlog.TraceError(ex); }
                    // Cleared after each attempt, whether it succeeded or failed, so later changes
                    // are handled again.
                    _onRefresh = false;
                });
            }
        }
        /// <summary>
        /// 刷新加载配置实体文件。当文件打开时会阻断，直至可以加载。
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public void Refresh()
        {
            // 阻断直至文件可以操作。
            // 如果引起接下来的无法操作配置实体文件，需要修改这里。
            while (true)
            {
                // Moving the file onto its own path fails while another process holds it. This
                // waits until the file is free, retrying every 500 ms with no limit; a missing
                // file goes on to the existence check below.
                try { _setInfo.MoveTo(_setInfo.FullName); }
                catch
                {
                    if (!File.Exists(_setInfo.FullName)) break;
                    Thread.Sleep(500);
                    continue;
                }
                break;
            }

            // Re-reads the file attributes, which FileInfo otherwise keeps from an earlier read.
            _setInfo.Refresh();
            if (!_setInfo.Exists)
                throw new Exception(string.Format("配置文件“{0}”并不存在！", _setInfo.FullName));
            // Reloads only when the write time is at least 20 seconds after the last loaded one.
            // The first load compares with DateTime.MinValue and proceeds. If the loaded file was
            // written at second 0, a rewrite at second 5 is skipped and one at second 25 is
            // loaded.
            if (_setInfo.LastWriteTime.Equals(_lastLoad))
                return;
            if ((_setInfo.LastWriteTime - _lastLoad).TotalSeconds < 20)
                return;
            // Recorded before parsing, so a file that then fails to parse is not tried again until
            // its write time changes.
            _lastLoad = _setInfo.LastWriteTime;
            FileStream fs = null;
            // Serialises Refresh calls from the watcher's pool thread and from other callers, so
            // two runs do not rebuild the collections at the same time.
            lock (this)
            {
                try
                {
                    // FileShare.ReadWrite lets other processes keep the file open for writing
                    // while it is read.
                    fs = _setInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                    _set = XElement.Load(XmlReader.Create(fs));

                    // Each collection is disposed before its replacement is built. AppSettings is
                    // built from the root element with the names set, key and value.
                    if (_appSets != null) _appSets.Dispose();
                    _appSets = new SettingsCollection(_set, "set", "key", "value", false);

                    if (_connStrSets != null) _connStrSets.Dispose();
                    var section = _set.Element("SqlConactStrings");
                    if (section != null)
                    {
                        _connStrSets = new SettingsCollection(section, "connString", "name", "string", false);
                        // The connString named Default becomes the main connection string. A
                        // missing section resets it to empty.
                        if (_connStrSets.ContainsKey("Default"))
                            _mainConnString = _connStrSets["Default"];
                    }
                    else
                    {
                        _connStrSets = SettingsCollection.Empty;
                        _mainConnString = string.Empty;
                    }

                    if (_cusSets != null) _cusSets.Dispose();
                    section = _set.Element("CustomSettings");
                    // A missing CustomSettings element is added to the in-memory XML, so a later
                    // Flush writes it into the file.
                    if (section == null)
                    {
                        section = new XElement("CustomSettings");
                        _set.Add(section);
                    }
                    _cusSets = new SettingsCollection(section, "set", "key", "value", true);

                    if (_groups != null)
                    {
                        foreach (var cs in _groups)
                            cs.Value.Dispose();
                        _groups.Clear();
                    }
                    _groups = new SettingsGroup(_set);
                    // Every other child of the root becomes one group collection.
                    var groupElements = from nd in _set.Elements()
                              where !nd.Name.LocalName.Equals("set") && !nd.Name.LocalName.Equals("SqlConactStrings") && !nd.Name.LocalName.Equals("CustomSettings")
                              select nd;
                    foreach (var group in groupElements)
                    {
                        var items = group.Elements().ToArray();
                        // Item, key and value names come from the group's first child: for
                        // <Mail><item id="a" text="b"/></Mail> they are item, id and text. An
                        // empty group, or a first child with fewer attributes, falls back to set,
                        // key and value for the missing names.
                        string itemName = "set", keyName = "key", valueName = "value";
                        if (items.Length > 0)
                        {
                            itemName = items[0].Name.LocalName;
                            if (items[0].FirstAttribute != null)
                                keyName = items[0].FirstAttribute.Name.LocalName;
                            if (items[0].FirstAttribute != null && items[0].FirstAttribute.NextAttribute != null)
                                valueName = items[0].FirstAttribute.NextAttribute.Name.LocalName;
                        }
                        // An optional ignoreCaseSettings attribute on the group element is
                        // converted with ToBool and passed as the last argument; without it, false
                        // is passed.
                        var ignoreCaseAttr = group.Attribute("ignoreCaseSettings");
                        _groups.Add(new SettingsCollection(group, itemName, keyName, valueName, true,
                            ignoreCaseAttr != null && ignoreCaseAttr.Value.ToBool(false)));
                    }
                    try
                    {
                        // An existing database collection is disposed when DBSetType is absent.
                        if (_dbSets != null && AppSettings["DBSetType"] == null)
                            _dbSets.Dispose();
                        if (!AppSettings["DBSetType"].IsNullOrEmpty())
                        {
                            string dbType = AppSettings["DBSetType"].IsNullOrEmpty() ? "SQLite" : AppSettings["DBSetType"];
                            // Only SQLite is accepted; any other type throws, and the surrounding
                            // catch wraps that error.
                            switch (dbType)
                            {
                                case "SQLite":
                                    // DBSetConactStrings is used unless it is null, in which case
                                    // DBSetConnection is used. An empty value falls back to the
                                    // main connection string. Either way the value becomes the
                                    // DataSource of a SQLite connection string, so these settings
                                    // name a database file rather than hold a full connection
                                    // string.
                                    var conn = AppSettings["DBSetConactStrings"] ?? AppSettings["DBSetConnection"];
                                    if (conn.IsNullOrEmpty() && !_mainConnString.IsNullOrEmpty())
                                    {
                                        conn = new SQLiteConnectionStringBuilder { DataSource = _mainConnString }.ToString();
                                    }
                                    else if (!conn.IsNullOrEmpty())
                                    {
                                        conn = new SQLiteConnectionStringBuilder { DataSource = conn }.ToString();
                                    }

                                    // The collection is rebuilt only when the connection string
                                    // differs, ignoring case, from the one in use. A reload with
                                    // unchanged settings therefore keeps the loaded database
                                    // items.
                                    if (!conn.IsNullOrEmpty() && (_dbSets == null || !_dbSets.DBConnecter.ConnectionString.EqualsIgnoreCase(conn)))
                                    {
                                        if (_dbSets != null)
                                            _dbSets.Dispose();
                                        _dbSets = new DBSetingsCollection(
                                            new SQLiteDBConnecter(conn, AppSettings["DBSetTable"])
                                            , true, true);
                                    }
                                    break;
                                default:
                                    throw new Exception("数据库配置集合的数据库类型不被支持。");
                            }
                        }
                        // Encoding.GetEncoding throws for an unknown name, so a bad CharSet fails
                        // the whole reload. An empty or missing CharSet keeps the encoding that
                        // was already set.
                        if (!string.IsNullOrEmpty(AppSettings["CharSet"]))
                        {
                            _charSet = Encoding.GetEncoding(AppSettings["CharSet"]);
                            if (_charSet == null)
                                _charSet = Encoding.UTF8;
                        }
                    }
                    catch (Exception ex)
                    { throw new Exception("数据库配置集合信息异常。", ex); }
                    // Raised inside the lock after every section is rebuilt. When the watcher
                    // triggers the reload it runs on a pool thread, and an exception from a
                    // handler fails the reload.
                    if (OnReloaded != null)
                        OnReloaded();
                }
                catch (Exception ex)
                {
                    throw new Exception("加载配置文件发生异常。", ex);
                }
                finally
                {
                    // Closed whether parsing succeeded or not, so a failed reload does not leave
                    // the file open.
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 将内存中的配置集合保存至配置实体文件。
        /// </summary>
        public void Flush()
        {
            // The watcher is paused during the save so that this instance's own write does not
            // queue a reload. What gets saved is the XML tree loaded by the last Refresh, with any
            // changes made to it since.
            if (_fileListener != null)
                _fileListener.EnableRaisingEvents = false;
            _set.Save(_setInfo.FullName);
            if (_fileListener != null)
                _fileListener.EnableRaisingEvents = true;
        }

        /// <summary>
        /// 在系统默认路径创建类型为Simple配置实体的已初始化文件。
        /// </summary>
        public static void CreateSetFile()
        {
            // The path is the base directory plus set.config, the same file the static constructor
            // loads.
            CreateSetFile(AppDomain.CurrentDomain.BaseDirectory + "set.config");
        }
        /// <summary>
        /// 在系统默认路径创建类型为Simple配置实体的已初始化文件。
        /// </summary>
        /// <param name="filePath">文件路径。包括文件名。</param>
        public static void CreateSetFile(string filePath)
        {
            // Overwrites any existing file. Loading this template gives UTF-8, an empty main
            // connection string and an empty DBSetConactStrings. With both empty, no database
            // collection is created even though DBSetType is SQLite.
            File.WriteAllText(filePath,
@"<?xml version=""1.0"" encoding=""utf-8"" ?>
<appSettings>
  <set key=""CharSet"" value=""utf-8"" />

  <set key=""DBSetType"" value=""SQLite"" />
  <set key=""DBSetTable"" value=""local_settings"" />
  <set key=""DBSetConactStrings"" value="""" />
  
  <SqlConactStrings>
    <connString name=""Default"" string=""""/>
  </SqlConactStrings>
  
  <CustomSettings>
    <set key=""MySetKey"" value=""MySetValue"" />
  </CustomSettings>
</appSettings>");
        }
    }
    /// <summary>
    /// Simple配置集合，静态，在创建时初始化，始终在内存，程序结束时释放。
    /// </summary>
    public class ConfigCollection : Dictionary<string, AppConfig>
    {
        internal ConfigCollection() : base() { }
        internal ConfigCollection(int capacity) : base(capacity) { }

        /// <summary>
        /// 读取配置中对应于指定的配置名称的实体。
        /// </summary>
        /// <param name="cfgName">配置名称。</param>
        /// <returns>对应于指定的配置名称的值。</returns>
        public AppConfig this[string cfgName]
        {
            // Returns null for an unknown name instead of throwing as the base Dictionary indexer
            // does.
            get
            {
                AppConfig val = null;
                TryGetValue(cfgName, out val);
                return val;
            }
        }
        internal void Add(string k, AppConfig v)
        {
            base.Add(k, v);
        }
        internal void Remove(string k)
        {
            base.Remove(k);
        }
    }

    /// <summary>
    /// 数据库存储设置项集合。
    /// </summary>
    public class DBSetingsCollection : IDisposable
    {
        /// <summary>
        /// When _noCase is set, keys are lower-cased both on load and on every lookup, so all
        /// stored keys share one case.
        /// </summary>
        private Dictionary<string, DBSetKeyValue> _sets = new Dictionary<string, DBSetKeyValue>(64);
        private IDBConnecter _dbConn = null;
        private bool _noCase = false;
        private bool _autoFlush = true;

        /// <summary>
        /// 获取一个值，表示数据库存储设置项集合是使用数据库操作方法。
        /// </summary>
        /// <param name="connecter">数据库连接接口。</param>
        /// <param name="noCase">在配置集合中，表示是否使用忽略大小写集合。</param>
        /// <param name="autoFlash">是否在增删时自动更新到数据库。</param>
        public DBSetingsCollection(IDBConnecter connecter, bool noCase = true, bool autoFlash = true)
        {
            _dbConn = connecter;
            _noCase = noCase;
            _autoFlush = autoFlash;
            // Reads every item from the database at once; a null connecter throws here.
            LoadSettings();
        }
        internal IDBConnecter DBConnecter { get { return _dbConn; } set { _dbConn = value; } }
        public bool IgnoreCase { get { return _noCase; } }

        public string this[string key]
        {
            get
            {
                // Returns null for an unknown key rather than throwing.
                if (_noCase)
                    key = key.ToLower();
                return _sets.ContainsKey(key) ? _sets[key].Value : null;
            }
            set
            {
                if (_noCase)
                    key = key.ToLower();
                // A new key is stored as ChangeType.New, while an existing one updates its value
                // and state through DBSetKeyValue. With autoFlush the single item is written at
                // once. With autoFlush but no connecter the setter throws, after the value is
                // already stored in memory.
                if (_sets.ContainsKey(key))
                    _sets[key].Value = value;
                else
                    _sets.Add(key, new DBSetKeyValue(key, value, ChangeType.New));

                if (_autoFlush && _dbConn != null)
                    _dbConn.FlushSeting(_sets[key]);
                else if (_autoFlush)
                    throw new Exception("数据库配置集合缺少数据库连接对象。");
            }
        }

        private void LoadSettings()
        {
            if (_dbConn == null)
                throw new Exception("数据库配置集合缺少数据库连接对象。");
            // Clears before loading, so Refresh drops unsaved in-memory changes. With _noCase, two
            // database keys that differ only in case, such as Name and name, collide and
            // Dictionary.Add throws.
            _sets.Clear();
            var sets = _dbConn.GetSettings();
            foreach (var s in sets)
            {
                if (_noCase)
                    _sets.Add(s.Key.ToLower(), s);
                else
                    _sets.Add(s.Key, s);
            }
        }

        /// <summary>
        /// 从数据库重加载设置项。
        /// </summary>
        public void Refresh()
        { LoadSettings(); }

        /// <summary>
        /// 将集合中的修改项持久化到数据库。
        /// </summary>
        public void FlushSettings()
        {
            // Hands every item to the connecter, changed or not, together with its Change state.
            if (_dbConn != null)
                _dbConn.FlushSetings(from k in _sets select k.Value);
            else
                throw new Exception("数据库配置集合缺少数据库连接对象。");
        }

        /// <summary>
        /// 释放数据库存储设置项集合。
        /// </summary>
        public void Dispose()
        {
            // Only empties the in-memory items; the connecter is left untouched.
            _sets.Clear();
        }
    }

    /// <summary>
    /// 数据库存储设置项键值对。
    /// </summary>
    public class DBSetKeyValue
    {
        private string _key = null;
        private string _value = null;
        /// <summary>
        /// Items from the two-argument constructor start as Added. The Value setter moves only
        /// Added to Set, and only when the new value differs. New and other states stay as they
        /// are, so an item created by the collection indexer remains New after later edits.
        /// </summary>
        private ChangeType _change = ChangeType.Added;
        /// <summary>
        /// 键值对的键字段。
        /// </summary>
        public string Key { get { return _key; } }
        /// <summary>
        /// 键值对的值字段。
        /// </summary>
        public string Value { get { return _value; } set { if (value != _value) { _value = value; if (_change == ChangeType.Added) _change = ChangeType.Set; } } }
        /// <summary>
        /// 键值对对应于数据库操作，其状态。
        /// </summary>
        public ChangeType Change { get { return _change; } set { _change = value; } }
        /// <summary>
        /// 初始化数据库存储设置项键值对的实例。
        /// </summary>
        /// <param name="key">键值对的键字段。</param>
        /// <param name="value">键值对的值字段。</param>
        /// <param name="change">键值对对应于数据库操作，其初始状态。</param>
        public DBSetKeyValue(string key, string value, ChangeType change)
        {
            _key = key; _value = value; _change = change;
        }

        public DBSetKeyValue(string key, string value)
            : this(key, value, ChangeType.Added)
        { }
    }
}
