namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask
{
    /// <summary>
    /// 任务计划方式参数-单次任务
    /// </summary>
    public partial class MSDPlanTaskParameter
    {
        /// <summary>
        /// msdPlanTaskSynchGroupTreeDS控件
        /// </summary>
        /// <remarks>
        /// 自动产生的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::CaltaFen.ROL.UI.Controls.View.WebDataSetControl msdPlanTaskSynchGroupTreeDS;

        /// <summary>
        /// msdPlanTaskForm控件
        /// </summary>
        /// <remarks>
        /// 自动产生的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::CaltaFen.ROL.UI.Controls.View.WebFormControl msdPlanTaskForm;

        /// <summary>
        /// divSynchronizationGroupTree控件
        /// </summary>
        /// <remarks>
        /// 自动产生的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSynchronizationGroupTree;

        /// <summary>
        /// msdPlanTaskSynchGroupTree控件
        /// </summary>
        /// <remarks>
        /// 自动产生的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::CaltaFen.ROL.UI.Controls.View.TreeControl msdPlanTaskSynchGroupTree;
    }
}
