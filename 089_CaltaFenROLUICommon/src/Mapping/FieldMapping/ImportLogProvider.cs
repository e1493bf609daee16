/*
 * Plain holder for four strings exchanged with an import log web page: the log text, an
 * identifier, whether to close the window, and the mapping type.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    /// <summary>
    /// WEB前台实体类
    /// </summary>
    public class ImportLogProvider : WebFromProvider, IImportLogProvider
    {
        /// <summary>
        /// 获取或设置导入信息
        /// </summary>
        public string LogInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置唯一标识
        /// </summary>
        public string GuidInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置是否关闭窗口
        /// </summary>
        public string CloseWindow
        {
            // Kept as a string rather than a bool, so no parsing happens in this class.
            get;
            set;
        }

        /// <summary>
        /// 获取或设置映射方式(组织实体进度还是自动映射组织实体进度)
        /// </summary>
        public string MappingType
        {
            get;
            set;
        }
    }
}
