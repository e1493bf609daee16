namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 投资工作底稿页签：合并主界面建好后把任务、期间、集团方案、数据区与当前、主、差额单位放进 QueryArgs（同普通工作底稿页签）
    /// </summary>
    public class InvestWorkPaperUserControl : WorkPaperUserControl
    {
    }
}
