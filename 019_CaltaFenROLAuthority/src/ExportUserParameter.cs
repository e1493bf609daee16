/*
 * Defines the choices for a user export: where the users come from and which file type to write.
 * Each choice is paired with a display title, and converters turn raw integers back into the
 * enums. The option lists and the converters are kept apart, so a new enum member needs an entry
 * in each.
 */
namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 导出用户的条件（数据来源、文件类型）
    /// </summary>
    public class ExportUserParameter
    {
        /// <summary>
        /// The values are distinct powers of two, but GetDataSourceID maps only these exact values.
        /// A combined value such as 3 therefore comes back as None, not as two sources.
        /// </summary>
        public enum DataSourceID
        {
            OnlyCurEntity = 1,
            OnlyCurEntityWithChildren = 2,
            OnlyCurRole = 4,
            CurEntityAndCurRole = 8,
            All = 16,
            
            /// <summary>
            /// Both converters return None for any unrecognised integer. SelectUsers selects nobody
            /// for it, and GenerateFileName yields the bare default name.
            /// </summary>
            None = 0
        }

        public enum FileTypeID
        {
            Txt = 1,
            Excel = 2,
            Pdf = 3,

            None = 0
        }

        public class DataSource
        {
            public DataSource(DataSourceID id, string title)
            {
                ID = id;
                Title = title;
            }

            public DataSourceID ID { get; set; }
            public string Title { get; set; }
        }
        public class FileType
        {
            public FileType(FileTypeID id, string title)
            {
                ID = id;
                Title = title;
            }

            public FileTypeID ID { get; set; }
            public string Title { get; set; }
        }
        /// <summary>
        /// App-relative (~/) address of the handler that serves the exported file.
        /// </summary>
        public const string DownLoadPageAddress = "~/Modules/Authority/Authority/DownLoadUserFile.ashx";

        public static System.Collections.Generic.List<DataSource> DataSourceOptions = new System.Collections.Generic.List<DataSource>()
            {
                new DataSource(ExportUserParameter.DataSourceID.OnlyCurEntity,"仅当前单位的用户"),
                new DataSource(ExportUserParameter.DataSourceID.OnlyCurEntityWithChildren,"仅当前单位及其下级单位的用户"),
                new DataSource(ExportUserParameter.DataSourceID.OnlyCurRole,"仅当前职责的用户"),
                new DataSource(ExportUserParameter.DataSourceID.CurEntityAndCurRole,"同属当前职责和当前单位的用户"),
                new DataSource(ExportUserParameter.DataSourceID.All,"全部用户")
            };
        /// <summary>
        /// Only Excel and Txt are offered, Excel first. Pdf exists in FileTypeID but has no option
        /// here.
        /// </summary>
        public static System.Collections.Generic.List<FileType> FileTypeOptions = new System.Collections.Generic.List<FileType>()
            {
                new FileType(ExportUserParameter.FileTypeID.Excel,"Excel电子表格"),                
                new FileType(ExportUserParameter.FileTypeID.Txt,"文本文件（制表符分隔）"),
            };

        /// <summary>
        /// Maps by exact value. Any other integer, including 0 and negatives, yields None; a direct
        /// cast would instead keep the unknown value.
        /// </summary>
        public static ExportUserParameter.DataSourceID GetDataSourceID(int id)
        {
            if (id == 1)
                return ExportUserParameter.DataSourceID.OnlyCurEntity;
            if (id == 2)
                return ExportUserParameter.DataSourceID.OnlyCurEntityWithChildren;
            if (id == 4)
                return ExportUserParameter.DataSourceID.OnlyCurRole;
            if (id == 8)
                return ExportUserParameter.DataSourceID.CurEntityAndCurRole;
            if (id == 16)
                return ExportUserParameter.DataSourceID.All;
            return ExportUserParameter.DataSourceID.None;
        }
        /// <summary>
        /// Uses the same exact-match mapping as GetDataSourceID: 1, 2 and 3 become Txt, Excel and
        /// Pdf, and everything else becomes None.
        /// </summary>
        public static ExportUserParameter.FileTypeID GetFileTypeID(int id)
        {
            if (id == 1)
                return ExportUserParameter.FileTypeID.Txt;
            if (id == 2)
                return ExportUserParameter.FileTypeID.Excel;
            if (id == 3)
                return ExportUserParameter.FileTypeID.Pdf;
            return ExportUserParameter.FileTypeID.None;

        }
    }
}
