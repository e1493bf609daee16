/*
 * A byte-backed list of parameter kinds, from tasks and table definitions to forms, data regions,
 * entity views and formulas, with pk_none as the zero default.
 */
namespace CaltaFen.ROL.ParamIO.Common
{
    /// <summary>
    /// 参数类型（用于写参数时，临时创建某些参数的执行器）
    /// </summary>
    public enum ParamKind : byte
    {
        pk_none,
        pk_task,
        pk_tableDefine,
        pk_print,
        pk_printGroup,
        pk_field,
        pk_fieldGroup,
        pk_form,
        pk_formGroup,
        pk_formGroupLink,
        pk_dataRegion,
        pk_dataLink,
        pk_entityView,
        pk_formulaScheme,
        pk_formula
    }
}
