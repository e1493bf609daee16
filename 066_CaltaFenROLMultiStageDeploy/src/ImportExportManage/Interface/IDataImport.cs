using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface
{

    /// <summary>
    /// 数据导入接口
    /// </summary>
    public interface IDataImport
    {
		/// <summary>
		/// 每次提交的记录数
		/// </summary>
		int MaxCountPost { get; set; }

		/// <summary>
		/// 数据导入方法
		/// </summary>
		/// <param name="context">nep上下文对象</param>
		/// <param name="importPara">导入参数</param>
		/// <returns>同步过程的结果</returns>
		SynchResult ImportData(IContext context, ImportExportPara<CaltaFen.Library.DAO.FieldItem> importPara);
    }
}
