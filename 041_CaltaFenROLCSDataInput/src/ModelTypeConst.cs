using System;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// Names of the form editor's type and its callable methods, looked up by string.
    /// </summary>
    public class ModelTypeConst
    {
        /// <summary>
        /// 表样编辑器模块信息常量
        /// </summary>
        public class FormEditorBase
        {
            /// <summary>
            /// 类型名
            /// </summary>
            public const string TypeName = "GridFormEditorBase";

            /// <summary>
            /// 保存数据方法
            /// </summary>
            public const string FuncSaveData = "SaveData";

            /// <summary>
            /// 清除数据方法
            /// </summary>
            public const string FuncClearData = "ClearData";

            /// <summary>
            /// 导出数据方法
            /// </summary>
            public const string FuncExportData = "ExportData";

            /// <summary>
            /// 导入数据方法
            /// </summary>
            public const string FuncImportData = "ImportData";

            /// <summary>
            /// 加载数据方法
            /// </summary>
            public const string FuncLoadData = "LoadData";

            /// <summary>
            /// 反写数字方法
            /// </summary>
            public static String FuncBackLoadData = "BackLoadData";
        }
    }
}
