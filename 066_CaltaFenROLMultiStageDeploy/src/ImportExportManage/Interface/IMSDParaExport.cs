using System;

namespace CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface
{
    /// <summary>
    /// 系统导出增量参数接口
    /// </summary>
    public interface IMSDParaExport
    {
        /// <summary>
        /// 创建系统增量出参数文件压缩包
        /// </summary>
        /// <param name="successfullyPublishedTime">成功发布时间</param>
        /// <returns>参数包的完整路径名称</returns>
        string ExportIncrementalParaPackage(DateTime successfullyPublishedTime);
    }
}
