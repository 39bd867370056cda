// 以下命名空间只被引用（using），其中的类型都未被使用；放一个内部占位类型，使这些引用可以编译。
namespace THHP.Core.OrderSystem { internal static class NamespaceHolder { } }
