/*
 * Names the file suffixes used by exports and keeps one shared FileType instance for each suffix.
 */
namespace CaltaFen.ROL.Export
{
    public class FileTypes
    {
        public const string SuffExcel = ".xls";

        public const string SuffExcel2007 = ".xlsx";

        public const string SuffTxt = ".txt";

        public const string SuffDat = ".dat";

        public const string SuffZip = ".zip";

        /// <summary>
        /// These instances are shared, and Suffix has a public setter, so changing it on one
        /// instance changes it for every user of the field.
        /// </summary>
        public static readonly FileType Excel = new FileType(SuffExcel);

        public static readonly FileType Excel2007 = new FileType(SuffExcel2007);

        public static readonly FileType Txt = new FileType(SuffTxt);

        public static readonly FileType Dat = new FileType(SuffDat);

        public static readonly FileType Zip = new FileType(SuffZip);
    }

    public class FileType
    {
        public FileType(string suffix)
        {
            Suffix = suffix;
        }

        public string Suffix
        {
            get;
            set;
        }
    }
}
