using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.ImportExportManage.UA;

namespace CaltaFen.ROL.MultiStageDeploy.ImportExportManage.Interface
{

	/// <summary>
	/// 导入导出管理器接口
	/// </summary>
    public interface IMSDImportExport
    {

        /// <summary>
        /// Context data kept on the importer, read and set by callers.
        /// </summary>
        UA.ContexInfo _Contexinfo { get; set; }
        #region 关于表,库管理

        #region 创建删除及检查表是否存在

		/// <summary>
		/// 删除表
		/// </summary>
		/// <param name="tableName">表名称</param>
		/// <param name="isCachManager">是否来自缓存管理</param>
		/// <returns>删除成功返回真，失败假</returns>
        bool DropTempTable(string tableName,bool isCachManager);
        #endregion
        #endregion

        #region 导出结构信息
        /// <summary>
        /// 创建xml文件:导出指定表结构
		/// 首先检查指定的表名中是否有重复的表
		/// 再创建对应的表
        /// </summary>
        /// <param name="tableNames">表名 集合</param>
        /// <param name="filePath">文件名</param>
        /// <returns>传入的表集合中存在重复的表返回-2，成功返回 1，失败返回-1</returns>
        int Export_BusTableStruct(List<string> tableNames, string filePath);

		/// <summary>
		/// 创建sss文件:导出系统级表结构
		/// 首先检查指定的表名中是否有重复的表
		/// 再创建对应的表
		/// </summary>
		/// <param name="tableNames">表名 集合</param>
		/// <param name="filePath">文件名</param>
		/// <returns>传入的表集合中存在重复的表返回-2，成功返回 1，失败返回-1</returns>
        int Export_SysTableStruct(List<string> tableNames, string filePath);

        #endregion

        #region 导入数据

        #region 导入单表数据
		/// <summary>
		/// 导入单表数据
		/// </summary>
		/// <param name="context">nep上下文</param>
		/// <param name="tableName">表名</param>
		/// <param name="parameters">列信息</param>
		/// <param name="fileDirectory">数据文件目录</param>
		/// <param name="synfiles">数据文件集合</param>
		/// <param name="isincrement">是否增量</param>
		/// <param name="importMode">数据导入模式</param>
		/// <param name="delwhere">通过指定的where条件删除现有数据</param>
		/// <param name="result">记录导入结果</param>
        void Import_TableData(IContext context,string tableName, ICollection<FieldDefine> parameters, string fileDirectory, IList<SynchConfigFileNode> synfiles, bool isincrement, int importMode, string delwhere, ref SynchResult result);

		/// <summary>
		/// 导入单表数据
		/// </summary>
		/// <param name="context">nep上下文</param>
		/// <param name="tableName">表名</param>
		/// <param name="parameters">列信息</param>
		/// <param name="fileDirectory">数据文件目录</param>
		/// <param name="synfiles">数据文件集合</param>
		/// <param name="isincrement">是否增量</param>
		/// <param name="importMode">数据导入模式</param>
		/// <param name="delwhere">通过指定的where条件删除现有数据</param>
		/// <param name="result">记录导入结果</param>
		void Import_TableData(IContext context, string tableName, ICollection<FieldItem> parameters, string fileDirectory, IList<SynchConfigFileNode> synfiles, bool isincrement, int importMode, string delwhere, ref SynchResult result);

		/// <summary>
		/// 按照过滤表删除本服务器上数据
		/// </summary>
		/// <param name="context">nep上下文对象</param>
		/// <param name="filePath">过滤表目录</param>
		/// <param name="localtable">本服务器对应表名</param>
		/// <param name="parameters">采用过滤表时带入参数</param>
		/// <param name="filterDelTables">排除这些表</param>
        /// <param name="result">同步过程结果</param>
        void DelData_Synchronization(IContext context, string filePath, string localtable, ICollection<FieldItem> parameters, IList<string> filterDelTables, SynchResult result);

		/// <summary>
		/// System-table form of DelData_Synchronization. Instead of an exclusion list, it takes the
		/// field names for the table name and the key value.
		/// </summary>
		void DelSYSData_Synchronization(IContext context, string filePath, string localtable, ICollection<FieldItem> parameters, string fd_TableName,
            string fd_KeyValue, SynchResult result);
        #endregion

        #region 导出单表数据

		/// <summary>
		/// 导出表数据
		/// </summary>
		/// <param name="tableName">指定表的名称</param>
		/// <param name="wheresql">sql语句中的where子句（不带where)</param>
		/// <param name="ua_filePath">ua数据文件路径和文件名</param>
		/// <param name="spec_filePath">spec文件路径和文件名 特殊分区表时使用，否则传入令空</param>
        /// <returns>导出成功返回1否则返回相应code</returns>
        int Export_TableData(string tableName, string wheresql, ref string ua_filePath, ref string spec_filePath);

        #endregion

        #region 获取文件中的表结构信息
		/// <summary>
		/// 获取指定XML文件中的存储的表结构信息并返回集合
		/// </summary>
		/// <param name="filePath">文件的路径</param>
		/// <returns>返回指定存储表结构信息的TableStructCollection类型的对象</returns>
        TableStructCollection<FieldDefine> GetTableInfos(string filePath);

		/// <summary>
		/// 获取指定sys文件中的存储的表结构信息并返回集合
		/// </summary>
		/// <param name="filePath">文件的路径</param>
		/// <returns>返回指定存储表结构信息的TableStructCollection类型的对象</returns>
        TableStructCollection<FieldItem> GetSysTableInfos(string filePath);

        #endregion
        #endregion

        #region 导出导入配置信息

		/// <summary>
		/// 将同步的配置信息导出到指定的xml文件中
		/// </summary>
		/// <param name="synchConfig">同步配置信息</param>
		/// <param name="filePath">文件名</param>
		/// <returns>成功导出返回1，否则返回-1</returns>
		int Export_ConfigInfo(SynchConfig synchConfig, string filePath);
		/// <summary>
		/// 将xml中所保存的同步配置信息返回出来
		/// </summary>
		/// <param name="filePath">文件名</param>
		/// <returns>返回得到的同步配置信息</returns>
		SynchConfig GetConfigInfo(string filePath);

		/// <summary>
		/// 将同步操作的结果信息以xml格式保存至文件中
		/// </summary>
		/// <param name="result">同步返回的结果信息</param>
		/// <param name="filePath">文件名</param>
		/// <returns>保存成功返回1，否则返回-1</returns>
		int Export_SynchResult(SynchResult result, string filePath);

		/// <summary>
		/// 获取xml文件中保存的同步操作结果信息
		/// </summary>
		/// <param name="filePath">文件名</param>
		/// <returns>返回的结果信息</returns>
		SynchResult GetSynchResult(string filePath);
        #endregion

		#region 定制同步方法
        /// <summary>
        /// 单独导入单位库表方法,不全部删除
        /// </summary>
        /// <param name="filePath">读取文件路径</param>
        /// <param name="dwtableName">单位库表名,例:tdwml</param>
        /// <param name="rolcontext">Nep上下文</param>
        /// <param name="parameters">列信息</param>
        /// <param name="result">记录导入结果</param>
        void ImportDW(string filePath, string dwtableName, IContext rolcontext, ICollection<FieldItem> parameters, SynchResult result);

		/// <summary>
		/// 单独导入发展布局表方法,不全部删除
		/// </summary>
		/// <param name="filePath">读取文件路径</param>
		/// <param name="fmdmtableName">发展布局表名,例:Tfmdm</param>
		/// <param name="rolcontext">Nep上下文</param>
		/// <param name="parameters">列信息</param>
		/// <param name="result">记录导入结果</param>
        void ImportFMDM(string filePath, string fmdmtableName, IContext rolcontext, ICollection<FieldItem> parameters, SynchResult result);

        /// <summary>
        /// 获取xml记录的操作信息
        /// </summary>
        /// <param name="filePath">指定文件</param>
        /// <param name="parameters">列信息</param>
        /// <param name="fieldTableName">操作表名</param>
        /// <param name="fieldKeyValue">操作的key</param>
        /// <param name="fieldOperationType">操作类型</param>
        /// <returns>dict{taskID:dict{表名:List(key+操作类型)}}</returns>
        Dictionary<int,Dictionary<string, IList<string>>> GetEnumOperationInfos(string filePath, ICollection<FieldItem> parameters, 
            string fieldTableName, string fieldKeyValue, string fieldOperationType);
        #endregion
	}
}
