using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Plugin;


namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// Information viewer plugin; view types are Report, Time, AttachedFile and Chart.
    /// </summary>
    public interface IInformationViewer :IPluginModel {
        //发送信息
        void SendInformation(Information information);
        //关闭视图 Report Time AttachedFile Chart
        void CloseView(string viewType);
        //打开视图 Report Time AttachedFile Chart
        void OpenView(string viewType);
        //设置是否还有新的消息
        void SetHasMoreInfo(bool hasMoreInfo);
        //请求次数
        int GetRequestTimes();
    }
}
