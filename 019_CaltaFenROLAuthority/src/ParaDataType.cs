/*
 * Parameter data type codes. Members 1 to 6 form a base set, and 7 onward add members tied to
 * particular module parameter definitions, some spelled in capitals. Similar-looking names carry
 * distinct numbers, except STRING, which shares its value with String.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Authority
{
    public enum ParaDataType
    {
        /// <summary>
        /// Int (1) and INTEGER (12) are different numbers, as are Boolean (5) and BOOL (8), so a
        /// check against one never matches the other.
        /// </summary>
        Int = 1,
        String = 2,
        DateTime = 3,
        List = 4,
        Boolean = 5,
        Formula = 6,
        /// <summary>
        /// Array: the value TxtImportModuleParameter and TxtImportModuleParameter.TaskParaDefine use.
        /// </summary>
        Array = 7,
        /// <summary>
        /// Bool: the value DataInputParamType.ParaDefine uses.
        /// </summary>
        BOOL = 8,
        /// <summary>
        /// Enum type: the value EnumManageModuleParam.EnumParaDefine uses.
        /// </summary>
        EnumType = 9,
        /// <summary>
        /// Expression: the value DataInputParamType.ParaDefine uses.
        /// </summary>
        EXPRESSION = 10,
        /// <summary>
        /// Guid: the value AttachModuleParam uses.
        /// </summary>
        Guid = 11,
        /// <summary>
        /// Integer: the value CheckResultModulePara.TaskGroupParaDefine and BatchCheckModuleParam.TaskGroupParaDefine use.
        /// </summary>
        INTEGER = 12,
        /// <summary>
        /// Multiple left join: the value PastDataQueryModuleParam.TaskGroupParaDefine uses.
        /// </summary>
        MultipleLeftJoin = 13,
        /// <summary>
        /// Radio: the value ModelParam.ManageModeDefine and ModelParam.DefaultTaskDefine use.
        /// </summary>
        Radio = 14,
        /// <summary>
        /// STRING is an alias with the same value as String (2), so ToString on that value may
        /// return either name, and parsing "STRING" yields the same value as String.
        /// </summary>
        STRING = String,
        /// <summary>
        /// Task group id: the value ExportExcelModuleParam.TaskGroupParaDefine uses.
        /// </summary>
        TaskGroupId = 15,
    }
}
