using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 主界面信息模块：取得要显示在主界面上的信息列表
    /// </summary>
    public interface IInfoCtrl
    {
        /// <summary>
        /// 获得主界面数据
        /// </summary>
        IPortalInfoCtrl GetPortalInfo();

        /// <summary>
        /// 点击列表项时显示其内容
        /// </summary>
        void OnItemClicked(object sender, PortalInfoItem item);
    }
}
