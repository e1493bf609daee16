using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Authority
{
    public enum ParaDataType
    {
        Int = 1,
        String = 2,
        DateTime = 3,
        List = 4,
        Boolean = 5,
        Formula = 6,
        /// <summary>
        /// array (TxtImportHelper)
        /// </summary>
        Array = 7,
        /// <summary>
        /// bool (DataInputParamType)
        /// </summary>
        BOOL = 8,
        /// <summary>
        /// enum type (EnumManageModuleParam)
        /// </summary>
        EnumType = 9,
        /// <summary>
        /// expression (DataInputParamType)
        /// </summary>
        EXPRESSION = 10,
        /// <summary>
        /// guid (AttachModuleParam)
        /// </summary>
        Guid = 11,
        /// <summary>
        /// integer (CheckResultModulePara)
        /// </summary>
        INTEGER = 12,
        /// <summary>
        /// multiple left join (PastDataQueryModule.ascx)
        /// </summary>
        MultipleLeftJoin = 13,
        /// <summary>
        /// radio (ModelParam)
        /// </summary>
        Radio = 14,
        STRING = String,
        /// <summary>
        /// task group id (ExportExcelModuleParam)
        /// </summary>
        TaskGroupId = 15,
    }
}
