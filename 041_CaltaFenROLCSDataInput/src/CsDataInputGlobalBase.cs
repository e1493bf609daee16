using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 数据录入的全局基础部分（模型 ModelNGlobalBase / ModelTGlobalBase，窗口 CsDataInputPlugin）：
    /// 录入界面的服务（studio 的 Services）。Only the type stands here yet: CsFormSelector.Globe
    /// holds it. The services themselves (ICsPFSServices, and ChangeSize/UpdateTitleAndImage that
    /// CsDataInputPlugin calls for full screen) did not come with the first commit and are not
    /// written.
    /// </summary>
    public class CsDataInputGlobalBase : UIControl
    {
    }
}
