/*
 * Bit-flag enums choosing which related objects a relation search follows from a data link,
 * entity, entity view, field, form, table or task, plus a severity scale for check results. Within
 * each enum the values are distinct powers of two, so options combine with | and are tested with &
 * or HasFlag. In every search enum here the None member is the bit 1, while Serverity alone uses
 * zero for None.
 */
using System;

namespace CaltaFen.ROL.ParamCheck.Enum {
    [Flags]
    public enum DataLinkSearchStrategy {
        /// <summary>
        /// ds_None is the bit 1 rather than zero, so it can be combined with other options, and
        /// testing for it checks a real bit instead of matching every value.
        /// </summary>
        ds_None = 1,
        ds_Self = 1 << 1,
        ds_Table = 1 << 2,
        ds_Region = 1 << 3,
        ds_Forms = 1 << 4,
        ds_Tasks = 1 << 5,
        ds_FormulasInOwnerForms = 1 << 6,
        ds_TaskMasterEntities = 1 << 7,
    }

    [Flags]
    public enum EntitySearchStrategy {
        es_None = 1,
        es_Self = 1 << 1,
    }

    [Flags]
    public enum EntityViewSearchStrategy {
        es_None = 1,
        es_Self = 1 << 1,
        es_Forms = 1 << 2,
        es_Tasks = 1 << 3,
        es_Tables = 1 << 4,
        es_TaskMasterEntites = 1 << 5,
    }

    [Flags]
    public enum FieldSearchStrategy {
        fs_None = 1,
        fs_Self = 1 << 1,
        fs_RefField = 1 << 2,
        fs_LookUpAllRefField = 1 << 3,
        fs_FieldOwnTable = 1 << 4,
        fs_OwnTableRowId = 1 << 5,
        fs_OwnTablePeriodField = 1 << 6,
        fs_OwnTableBizKey = 1 << 7,
        fs_UsedEntity = 1 << 8,
        fs_UsedDataLink = 1 << 9,
        fs_UsedForm = 1 << 10,
        fs_UsedField = 1 << 11,
        fs_AllRefFieldOwnTable = 1 << 12,
    }

    [Flags]
    public enum FormSearchStrategy {
        fs_None = 1,
        fs_Self = 1 << 1,
        fs_OwnRegion = 1 << 2,
        fs_OwnRegionsInputOrderField = 1 << 3,
        fs_OwnDataLink = 1 << 4,
        fs_UsedEntity = 1 << 5,
        fs_EntitysField = 1 << 6,
        fs_EntitysTable = 1 << 7,
        fs_EntitysTableNField = 1 << 8,
        fs_Formula = 1 << 9,
        fs_Print = 1 << 10,
        fs_AllRelTables = 1 << 11,
        fs_AllRelTasks = 1 << 12,
        fs_AllRelEntityViews = 1 << 13,
        fs_Task_MasterEntityView = 1 << 14,
        fs_FormGroup = 1 << 15,
        fs_FormGroupLink = 1 << 16,
        fs_linkExpField = 1 << 17,
        fs_linkExpField_OwnTable = 1 << 18,
        fs_LinkExpField_RelFied = 1 << 19,
        fs_LinkExpField_RelFied_OwnTable = 1 << 20,
        fs_Formula_Secheme = 1 << 21,
        fs_PrintTempletGroup = 1 << 22,
        fs_EntityView_Attr_Fields = 1 << 23,
        /// <summary>
        /// The highest form option is bit 24 (16777216), which still fits within the int that backs
        /// the enum.
        /// </summary>
        fs_linkExpField_OwnTable_OwnGroup = 1 << 24,
    }

    [Flags]
    public enum Serverity {
        /// <summary>
        /// Here None is zero, meaning no level set; levels start at 2 and double to Fatal at 16, so
        /// bit 1 is unused. Enum.HasFlag(Serverity.None) is true for any value, so compare with ==
        /// to detect None.
        /// </summary>
        None = 0,
        Suggestion = 2,
        Warning = 4,
        Critical = 8,
        Fatal = 16,
    }

    [Flags]
    public enum TableSearchStrategy {
        ts_None = 1,
        ts_Self = 1 << 1,
        ts_RefFieldOwnerTable = 1 << 2,
        ts_OwnField = 1 << 3,
        ts_FieldRefField = 1 << 4,
        ts_LookUpAllRefField = 1 << 5,
        ts_Entity = 1 << 6,
        ts_DataLink = 1 << 7,
        ts_Form = 1 << 8,
        ts_TaskByMasterEntity = 1 << 9,
        ts_TaskByDataLink = 1 << 10,
        ts_AllRefFieldOwnerTable = 1 << 11,
        ts_UsedFieldInTable = 1 << 12,
        ts_TableOwnerGroup = 1 << 13,
        ts_Entity_Attr_Field = 1 << 14,
    }

    [Flags]
    public enum TaskSearchStrategy {
        ts_None = 1,
        ts_Self = 1 << 1,
        ts_TaskLink = 1 << 2,
        ts_LinkedTask = 1 << 3,
        ts_LinkedTaskRecursion = 1 << 4,
        ts_EntityView = 1 << 5,
        ts_FormGroup = 1 << 6,
        ts_Form = 1 << 7,
        ts_Formula = 1 << 8,
        ts_Print = 1 << 9,
        ts_DataRegion = 1 << 10,
        ts_DataLink = 1 << 11,
        ts_TableAuth = 1 << 12,
        ts_FieldGroup = 1 << 13,
        ts_FormulaScheme = 1 << 14,
        ts_PrintGroup = 1 << 15,
        ts_Table = 1 << 16,
        ts_Field = 1 << 17,
        ts_EntityViewByLink = 1 << 18,
        ts_FormGroupLink = 1 << 19,
        ts_TaskPeriodDuring = 1 << 20,
        ts_TaskScript = 1 << 21,
    }
}
