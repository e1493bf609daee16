/*
 * Holds shared constant values: file names, message templates, a root group ID and the maximum
 * field length.
 */
namespace CaltaFen.ROL.BM.Common
{
    public class BMConst
    {
        public BMConst()
        {
        }

        //数据文件名称
        public static string LocalDataXmlFileName = "DataFile.xml";
        /// <summary>
        /// Each of the three templates expects three string.Format arguments, {0} to {2}.
        /// </summary>
        public static string ModifyServerCodeNoSame = "无法修改其他级次的{0}:{1}[{2}]！";
        public static string DeleteServerCodeNoSame = "无法删除其他级次的{0}:{1}[{2}]！";
        public static string InsertServerCodeNoSame = "无法插入其他级次的{0}:{1}[{2}]！";
        public static string TaltalixUploadExeName = "NBToROLTool.exe";
        public static string TaltalixUploadDllName = "NBToROLToolDLL.dll";
        public static int RootShareGroupID = 1;

        /// <summary>
        /// 字符串类型的字段可设置最大长度
        /// </summary>
        public static int CharFieldMaxLength = 2000;
    }


}
