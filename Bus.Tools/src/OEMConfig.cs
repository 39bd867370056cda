/*
 * Loads one set of product and contact settings from an encrypted XML rule file under the
 * application's domain path, and does this once per process. The static constructor builds the
 * single instance exposed through OC, so the file is read the first time the type is used. The
 * private constructor decrypts the file, parses it and copies attributes of the root element into
 * private fields. Each property is read-only and returns what was captured then. IsEmpty tells
 * callers whether that load finished.
 */
using System;
using Simple;
using System.Xml.Linq;
namespace Bus.Tools
{
    /// <summary>
    /// OEM特征码读取类
    /// </summary>
    public class OEMConfig
    {
        /// <summary>
        /// 返回OEM实例
        /// </summary>
        public static OEMConfig OC { get; private set; }

        /// <summary>
        /// Runs once, before the first access to OC, so every caller shares this instance and the
        /// file is read only here.
        /// </summary>
        static OEMConfig() { OC = new OEMConfig(); }
        /// <summary>
        /// OEM特征码
        /// </summary>
        private OEMConfig()
        {
            // Res\lice.rule is appended directly to Pather.DomainPath, with no separator added. If
            // no file exists there, every field keeps its empty default and IsEmpty becomes true.
            string _licePath = Pather.DomainPath + @"Res\lice.rule";
            if (System.IO.File.Exists(_licePath))
            {
                try
                {
                    string txt = string.Empty;
                    // The whole file is decrypted as text before parsing. A decryption error or
                    // malformed XML jumps to the catch below before any field is assigned.
                    txt = TextEncoder.Decrypt(System.IO.File.ReadAllText(_licePath));
                    XElement el = XElement.Parse(txt);
                    //产品名
                    _name = el.Attr("name");
                    //代号
                    _xvname = el.Attr("id");
                    //公司logo
                    _logo = el.Attr("logo");
                    //公司官网
                    _site = el.Attr("site");
                    //启动界面
                    _welImg = el.Attr("welcome");
                    //Res资源目录
                    _resDir = el.Attr("dir");
                    //可提供下载的hosts
                    _hosts = el.Attr("hosts");
                    //公司全称
                    _comName = el.Attr("com");
                    //技术支持MI
                    _svcIM = el.Attr("im");
                    //技术支持E-mail
                    _svcMail = el.Attr("mail");
                    //联系电话
                    _tel = el.Attr("tel");
                    //通令地址
                    _addr = el.Attr("addr");
                    // Reached only after every attribute read above completed without an
                    // exception.
                    IsEmpty = false;
                }
                catch (Exception ex)
                {
                    Simlog.TraceError("读取许可文件失败", ex);
                    // The error is logged and not rethrown. If the failure came after some
                    // attributes were read, those fields keep their values and the rest stay
                    // empty, so IsEmpty is the flag to test.
                    IsEmpty = true;
                }
            }
            else IsEmpty = true;
        }

        /// <summary>
        /// Defaults to string.Empty, which is what the property returns when the file is missing or
        /// fails before this field is set.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string Name { get { return this._name; } }
        private string _xvname = string.Empty;
        /// <summary>
        /// 产品代号
        /// </summary>
        public string XVerName { get { return this._xvname; } }
        private string _logo = string.Empty;
        /// <summary>
        /// LOGO路径
        /// </summary>
        public string Logo { get { return this._logo; } }
        private string _site = string.Empty;
        /// <summary>
        /// 公司官网
        /// </summary>
        public string WebSite { get { return this._site; } }
        private string _welImg = string.Empty;
        /// <summary>
        /// 启动界面
        /// </summary>
        public string LoadFace
        {
            get
            {
                return this._welImg;
            }
        }
        private string _hosts = string.Empty;
        /// <summary>
        /// 资讯下载命名空间
        /// </summary>
        public string Hosts { get { return this._hosts; } }
        private string _skinFile = string.Empty;
        /// <summary>
        /// 皮肤文件
        /// </summary>
        public string SkinFile { get { return this._skinFile; } }
        private string _resDir = string.Empty;
        /// <summary>
        /// Res资源文件夹路径
        /// </summary>
        public string ResDir { get { return this._resDir; } }
        private string _comName = string.Empty;
        /// <summary>
        /// 公司全称
        /// </summary>
        public string ComName { get { return _comName; } }
        private string _svcIM = string.Empty;
        /// <summary>
        /// 服务MI
        /// </summary>
        public string ServiceIM { get { return this._svcIM; } }
        private string _svcMail = string.Empty;
        /// <summary>
        /// 服务E-Mail
        /// </summary>
        public string ServiceMail { get { return this._svcMail; } }
        private string _addr = string.Empty;
        /// <summary>
        /// 公司地址
        /// </summary>
        public string ComAddress { get { return this._addr; } }
        private string _tel = string.Empty;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Tel { get { return this._tel; } }
        /// <summary>
        /// 当前许可文件是否是空节点
        /// </summary>
        public bool IsEmpty { get; private set; }
    }
}
