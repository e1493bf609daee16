/*
 * Builds relative working paths by joining baseDir with fixed subfolders at compile time, since
 * every member is a const string. Each export mode has a working folder with its zip inside it,
 * and import has one extract folder. Being relative, the paths resolve against the process's
 * current directory and use Windows backslashes.
 */
namespace CaltaFen.ROL.ParamIO.Common
{
    /// <summary>
    /// 存放输出xml路径的定义
    /// </summary>
    public class PathConst
    {
        private const string baseDir = "Data\\TmpFile\\ParamIO";

        public const string workDir_All = baseDir + "\\ParamExport\\ExportAll\\";        //导出全部时使用的临时文件路径

        public const string workDir_ByTask = baseDir + "\\ParamExport\\ExportByTask\\";       //导出常规报表时使用的临时文件路径

        public const string workDir_ByObject = baseDir + "\\ParamExport\\ExportByObject\\";       //导出通用对象时使用的临时文件路径

        public const string zipPath_All = baseDir + "\\ParamExport\\ExportAll\\ExportAll.zip";     //导出全部时使用的临时压缩文件

        public const string zipPath_ByTask = baseDir + "\\ParamExport\\ExportByTask\\ExportByTask.zip";       //导出常规报表时使用的临时压缩文件

        public const string zipPath_ByObject = baseDir + "\\ParamExport\\ExportByObject\\ExportByObject.zip";     //导出通用对象时使用的临时压缩文件

        public const string unZipPath_Import = baseDir + "\\ParamImport\\";//导入时解压缩到的临时文件路径
    }
}
