using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.Common.NetSpeed
{
    /// <summary>
    /// 网速测试页面的提供器：只有页面发来的命令。
    /// </summary>
    [ModelProvider(typeof(NetSpeed.NetSpeedFormProvider))]
    public interface INetSpeedFormProvider : IWebFormProvider
    {
    }
}
