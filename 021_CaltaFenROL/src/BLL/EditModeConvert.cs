/*
 * Turns a data link's edit setting and a field definition into the grid EditMode for a cell, in
 * two stages. The public method first maps the link's edit mode. Selection and code entry go
 * through the private overload, which picks one of four selector variants from two field flags. If
 * the result is still plain read-only or plain edit, a selector view or the field's data type can
 * then replace it.
 */
using com.miletra.grid;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    public class EditModeConvert
    {
        /// <summary>
        /// 根据数据关联与字段关联设置, 生成网格单元
        /// </summary>
        /// <param name="dataLinkDef"></param>
        /// <param name="fieldDef"></param>
        /// <returns></returns>
        public static EditMode GetEditMode(DataLinkDefine dataLinkDef, FieldDefine fieldDef)
        {
            // If either definition is missing, the cell is read-only and no exception is thrown.
            if (dataLinkDef == null || fieldDef == null)
            {
                return EditMode.emReadOnly;
            }
            // Because this starts at emReadOnly, a DataLinkEditMode value not listed in the switch
            // leaves the cell read-only unless the second stage changes it.
            EditMode mode = EditMode.emReadOnly;
            switch (dataLinkDef.EditMode)
            {
                case DataLinkEditMode.dlemEdit:
                    mode = EditMode.emEdit;
                    break;
                case DataLinkEditMode.dlemMultiline:
                    mode = EditMode.emEllipsisEdit;
                    break;
                case DataLinkEditMode.dlemSelect:
                    // This is the same four-way choice the private overload makes with isEdit
                    // false, so plain selection and code entry without code input produce
                    // identical modes.
                    if (fieldDef.AllowMultSelect && fieldDef.AllowNotLeafNodeRefer)
                        mode = EditMode.emCustomizeSelectMultiExtendStruct;
                    else if (fieldDef.AllowMultSelect)
                        mode = EditMode.emCustomizeSelectMultiExtend;
                    else if (fieldDef.AllowNotLeafNodeRefer)
                        mode = EditMode.emCustomizeSelectExtend;
                    else
                        mode = EditMode.emCustomizeSelect;
                    break;
                case DataLinkEditMode.dlemCode:
                    // Equivalent to GetEditMode(fieldDef.AllowUndDeineCode, fieldDef). The flag
                    // only decides whether the Code variant of the selector is used.
                    if (fieldDef.AllowUndDeineCode) //允许使用编号输入
                        mode = GetEditMode(true, fieldDef);
                    else
                        mode = GetEditMode(false, fieldDef);
                    break;
                case DataLinkEditMode.dlemCheck:
                    mode = EditMode.emEditCheck;
                    break;
                case DataLinkEditMode.dlemNone:
                    mode = EditMode.emReadOnly;
                    break;
            }
            // Only the two generic modes are refined here; multiline, select, code and check
            // results pass through unchanged. Because emReadOnly also enters this block, a
            // dlemNone link can still end up editable.
            if (mode == EditMode.emReadOnly || mode == EditMode.emEdit)
            {
                // A non-zero selector view turns the cell into a selector whatever the field type.
                // For example, a dlemEdit link on an ftNumber field with SelectorViewID 5 and all
                // three flags false becomes emCustomizeSelect.
                if (dataLinkDef.SelectorViewID != 0)
                {
                    if (fieldDef.AllowUndDeineCode) //允许使用编号输入
                        mode = GetEditMode(true, fieldDef);
                    else
                        mode = GetEditMode(false, fieldDef);
                }
                else
                {
                    // Worked case: a dlemNone link with SelectorViewID 0 on an ftNumber field
                    // gives emNumberEdit. Date, date-time and any type not listed keep the first
                    // switch's result, which is edit or read-only.
                    switch (fieldDef.Type)
                    {
                        case FieldType.ftDate:
                        case FieldType.ftDateTime:
                            break;
                        case FieldType.ftNumber:
                            mode = EditMode.emNumberEdit;
                            break;
                        case FieldType.ftFloat:
                            mode = EditMode.emFormulaEdit;
                            break;
                        case FieldType.ftLogic:
                            mode = EditMode.emBoolEdit;
                            break;
                        case FieldType.ftMemo:
                            mode = EditMode.emEllipsisEdit;
                            break;
                        case FieldType.ftJson:
                            mode = EditMode.emEdit;
                            break;
                        case FieldType.ftString:
                            mode = EditMode.emEdit;
                            break;
                        case FieldType.ftClearString:
                            mode = EditMode.emEdit;
                            break;
                        case FieldType.ftSmallText:
                            mode = EditMode.emEdit;
                            break;
                        case FieldType.ftMiddleText:
                            mode = EditMode.emEdit;
                            break;
                    }
                }
            }
            return mode;
        }

        /// <summary>
        /// 按照编号编辑
        /// </summary>
        /// <param name="isEdit"></param>
        /// <param name="fieldDef"></param>
        /// <returns></returns>
        private static EditMode GetEditMode(bool isEdit, FieldDefine fieldDef)
        {
            // The starting value is always overwritten, because the four branches cover every
            // combination of the two flags. For example, multi-select true, non-leaf false and
            // isEdit true gives emCustomizeSelectCodeMultiExtend.
            EditMode mode = EditMode.emReadOnly;
            if (fieldDef.AllowMultSelect && fieldDef.AllowNotLeafNodeRefer)
                mode = isEdit ? EditMode.emCustomizeSelectCodeMultiExtendStruct : EditMode.emCustomizeSelectMultiExtendStruct;
            else if (fieldDef.AllowMultSelect)
                mode = isEdit ? EditMode.emCustomizeSelectCodeMultiExtend : EditMode.emCustomizeSelectMultiExtend;
            else if (fieldDef.AllowNotLeafNodeRefer)
                mode = isEdit ? EditMode.emCustomizeSelectCodeExtend : EditMode.emCustomizeSelectExtend;
            else
                mode = isEdit ? EditMode.emCustomizeSelectCode : EditMode.emCustomizeSelect;
            return mode;
        }
    }
}
