/*
 * Holds the name of the DW table and of its columns as public static strings, so other code can
 * name them through these members instead of repeating the literals.
 */
namespace CaltaFen.ROL.Definitions.Common
{
    /// <summary>
    /// 单位常量
    /// </summary>
    public class DWConst
    {
        public DWConst()
        {
        }
      
        /// <summary>
        /// 表名单位
        /// </summary>
        public static string TABLENAME = "DW";
        /// <summary>
        /// 单位字段
        /// </summary>
        public static string FD_DWZDM = "DWZDM";
        public static string FD_DWDM = "DWDM";
        public static string FD_DWMC = "DWMC";
        public static string FD_DWLX = "DWLX";
        public static string FD_SJDW = "SJDW";
        public static string FD_DWORDER = "DWORDER";
       
    }
}
