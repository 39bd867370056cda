using Simple;
using Simple.Controls.Web;
using THHP.Core.OrderSystem;
using THHP.Core;

namespace Bus.Tools
{
}
