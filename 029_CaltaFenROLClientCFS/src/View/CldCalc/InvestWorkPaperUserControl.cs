using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 投资工作底稿页签：合并主界面建好后把任务、期间、集团方案、数据区与当前、主、差额单位放进 QueryArgs
    /// </summary>
    public class InvestWorkPaperUserControl : CfsUserControlBaseNew
    {
        /// <summary>
        /// 查询参数
        /// </summary>
        public CttQueryArgs QueryArgs { set; get; }

        public override void RegisterMessage()
        {
            //暂时没有要接受的消息
        }

        public override void UnRegisterMessage()
        {
            //暂时没有要接受的消息
        }

        public override void OnMessage(object sender, object msg)
        {
        }
    }
}
