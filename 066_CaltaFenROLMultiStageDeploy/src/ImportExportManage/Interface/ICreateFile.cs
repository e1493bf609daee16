using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface
{
    /// <summary>
    /// Writes table structure, config and result files. The int results are status codes, not
    /// counts.
    /// </summary>
    public interface ICreateFile
    {
		/// <summary>
		/// 创建表结构信息 到Ua格式的文件中
		/// </summary>
		/// <param name="tableNames">表名集合</param>
		/// <param name="filePath">文件的路径</param>
		/// <returns>创建文件是否成功</returns>
        int CreateXmlFile(List<string> tableNames, string filePath);

		/// <summary>
		/// 创建表结构信息 到Ua格式的文件中
		/// </summary>
		/// <param name="tableNames">表名集合</param>
		/// <param name="filePath">文件的路径</param>
		/// <returns>创建文件是否成功</returns>
        int CreateSysXmlFile(List<string> tableNames, string filePath);

		/// <summary>
		/// 创建同步方案的配置信息
		/// </summary>
		/// <param name="synchConfig">同步方案配置信息对象</param>
		/// <param name="filePath">文件路径名</param>
		/// <returns>返回创建文件的结果</returns>
		int CreateConfigInfoXML(SynchConfig synchConfig,string filePath);

		/// <summary>
		/// 创建同步方案执行的结果
		/// </summary>
		/// <param name="result">同步方案执行结果对象</param>
		/// <param name="filePath">文件的路径名</param>
		/// <returns>返回创建文件的结果</returns>
		int CreateSynchResult(SynchResult result, string filePath);
    }
}
