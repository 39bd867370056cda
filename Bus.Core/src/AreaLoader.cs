using System.Xml.XPath;

namespace Bus.Core
{
    partial class AreaLoader
    {
    }
}
