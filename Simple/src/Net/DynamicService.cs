/*
 * Builds a SOAP client at run time from a service's WSDL and calls its operations by name through
 * reflection. The constructor downloads the WSDL, turns it into client proxy code with
 * ServiceDescriptionImporter, compiles that code in memory with the C# CodeDom provider, and
 * creates an instance of the class named by the WSDL's service element. With caching on, the
 * compiled type and that instance go into two static dictionaries keyed by the lowercased URL, and
 * every later DynamicService built for the same address reuses them. InvokeMethod then finds a
 * public method on the type and runs it on the shared instance, casting the result to the caller's
 * type.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Description;
using System.Xml.Linq;
using System.Xml.Serialization;
namespace Simple.Net
{
    public class DynamicService
    {
        /// <summary>
        /// 缓存ws实例
        /// </summary>
        static Dictionary<String, object> itCaches = new Dictionary<String, Object>();
        /// <summary>
        /// 缓存ws类
        /// </summary>
        static Dictionary<String, Type> tpCaches = new Dictionary<String, Type>();
        /// <summary>
        /// 是不是开启缓存
        /// </summary>
        static bool useCache = true;
        /// <summary>
        /// 获取或设定动态WebService是否开启缓存
        /// </summary>
        public static bool UseCache
        {
            // Turning caching off empties both caches, so later constructions download and compile
            // again; turning it back on starts from empty caches.
            set
            {
                useCache = value;
                if (!useCache)
                {
                    tpCaches.Clear();
                    itCaches.Clear();
                }
            }
            get
            {
                return useCache;
            }
        }
        /// <summary>
        /// WebService实例
        /// </summary>
        private object inst;
        /// <summary>
        /// WebService类型
        /// </summary>
        private Type svcType;
        /// <summary>
        /// WebService地址
        /// </summary>
        private string webUrl;
        /// <summary>
        /// 构造
        /// </summary>
        protected DynamicService()
        {
            webUrl = "";
        }

        /// <summary>
        /// 根据WebService地址创建动态WebService
        /// </summary>
        /// <param name="url">WebService地址</param>
        public DynamicService(String url):this()
        {
            // Lowercasing makes addresses that differ only in letter case share one cache entry.
            url = url.ToLower();
            // Both dictionaries are only ever added to together, so a key found in the type cache
            // is also in the instance cache.
            if (useCache && tpCaches.ContainsKey(url))
            {
                svcType = tpCaches[url];
                inst = itCaches[url];
            }
            else
            {
                WebClient wc = new WebClient();
                // The URL is expected to have no query string, because "?WSDL" is appended to it
                // directly.
                Stream stream = wc.OpenRead(url + "?WSDL");
                webUrl = url;
                ServiceDescription sd = ServiceDescription.Read(stream);
                // The WSDL is read again as XML only to get the name attribute of its first
                // service element, which names the generated proxy class; a WSDL with no service
                // element makes this line throw.
                XElement elm = XElement.Parse(wc.DownloadString(url + "?WSDL"));
                String svcName = elm.Element(XName.Get("service", elm.Name.NamespaceName)).Attribute("name").Value;
                ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
                sdi.ProtocolName = "Soap";
                sdi.Style = ServiceDescriptionImportStyle.Client;
                // The proxy exposes properties rather than public fields and gets event-based
                // asynchronous methods.
                sdi.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties | CodeGenerationOptions.GenerateNewAsync;
                sdi.AddServiceDescription(sd, null, null);
                CodeNamespace cn = new CodeNamespace();
                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                // The proxy classes go into a namespace with no name, so the bare service name can
                // find the class through GetType below.
                sdi.Import(cn, ccu);

                CodeDomProvider cdp = CodeDomProvider.CreateProvider("CSharp");

                CompilerParameters cplist = new CompilerParameters();
                cplist.GenerateExecutable = false;
                // The assembly is compiled only into memory, and the referenced assemblies are the
                // ones the generated proxy code needs.
                cplist.GenerateInMemory = true;
                cplist.ReferencedAssemblies.Add("System.dll");
                cplist.ReferencedAssemblies.Add("System.XML.dll");
                cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
                cplist.ReferencedAssemblies.Add("System.Data.dll");
                CompilerResults cr = cdp.CompileAssemblyFromDom(cplist, ccu);
                if (!cr.Errors.HasErrors)
                {
                    // If no class has the service name, GetType returns null and CreateInstance
                    // then throws.
                    svcType = cr.CompiledAssembly.GetType(svcName);
                    inst = Activator.CreateInstance(svcType);
                    if (useCache)
                    {
                        tpCaches.Add(url, svcType);
                        itCaches.Add(url, inst);
                    }
                }
                else
                {
                    // Every compiler error text is joined, one per line, into the exception
                    // message.
                    StringBuilder strBuild = new StringBuilder();
                    for (int i = 0; i < cr.Errors.Count; i++)
                    {
                        strBuild.AppendLine(cr.Errors[i].ErrorText);
                    }
                    throw new Exception(String.Format("为“{0}”创建WebService时出现编译错误，\r\n{1}", url, strBuild.ToString()));
                }
            }
        }

        /// <summary>
        /// 获取指定WebService的方法，方法可以有返回值，返回值类型是泛型的，根据WebService的定义，返回对象也是泛型的。
        /// </summary>
        /// <typeparam name="TResult">方法的返回值类型。</typeparam>
        /// <param name="methodName">要执行的方法的名称。</param>
        /// <param name="pars">要执行的方法的参数。</param>
        /// <returns>返回方法返回的结果。</returns>
        public TResult InvokeMethod<TResult>(String methodName, params object[] pars)
        {
            // The lookup is by exact, case-sensitive name among public methods, and reflection
            // throws AmbiguousMatchException if the name is overloaded.
            MethodBase method = this.svcType.GetMethod(methodName);
            if (method == null)
            {
                throw new Exception(String.Format("WebService“{0}”中“{1}”类型不存在名称为“{2}”的方法。", this.webUrl, this.svcType.Name, methodName));
            }
            // The arguments go to the method as given, so their count and types must match its
            // signature, and the cast throws if TResult does not match the returned value.
            return (TResult)method.Invoke(this.inst, pars);
        }
    }
}
