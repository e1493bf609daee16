namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 页面对指标树的显示命令（IFieldChooseFormProvider.HideOrShowFieldTree 的取值，与 The_sd_project 所设相同）。
    /// </summary>
    public enum FieldTreeJSCommandOperate
    {
        ShowFieldTree = 1,
        HideFieldTree = 2
    }
}
