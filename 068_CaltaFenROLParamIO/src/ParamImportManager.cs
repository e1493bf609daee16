/*
 * Hands out a new ParamImportController on every call, so callers never share import state.
 */
namespace CaltaFen.ROL.ParamIO
{
    /// <summary>
    /// 参数包导入管理器（ParamImportExportFactory.NewImport 迟绑定）
    /// </summary>
    public class ParamImportManager : IParamImportManager
    {
        public IParamImportController GetImportController()
        {
            return new ParamImportController();
        }
    }
}
