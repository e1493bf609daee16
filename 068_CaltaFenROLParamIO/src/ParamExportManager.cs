/*
 * Hands out a new ParamExportController on every call, so callers never share export state.
 */
namespace CaltaFen.ROL.ParamIO
{
    /// <summary>
    /// 参数包导出管理器（ParamImportExportFactory.NewExport 迟绑定）
    /// </summary>
    public class ParamExportManager : IParamExportManager
    {
        public IParamExportController GetExportController()
        {
            return new ParamExportController();
        }
    }
}
