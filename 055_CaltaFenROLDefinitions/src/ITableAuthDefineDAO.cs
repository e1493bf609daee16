using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 表权限操作
    /// </summary>
    internal interface ITableAuthDefineDAO
    {
        /// <summary>
        /// 增加一个TableAuthDefine
        /// </summary>
        /// <param name="tableAuthDefine">TableAuthDefine对象</param>
        void InsertTableAuthDefine(TableAuthorityDefine tableAuthDefine);

        /// <summary>
        /// 修改一个TableAuthDefineDAO
        /// </summary>
        /// <param name="tableAuthDefine">TableAuthDefine对象</param>
        void UpdateTableAuthDefine(TableAuthorityDefine tableAuthDefine);

        /// <summary>
        /// 删除一个TableAuthDefineDAO
        /// </summary>
        /// <param name="tableAuthDefineId">TableAuthDefine ID</param>
        void DelTableAuthDefine(int tableAuthDefineId);

        /// <summary>
        /// 获取一个TableAuthDefine
        /// </summary>
        /// <param name="tableAuthDefineId">TableAuthDefine ID</param>
        /// <returns>TableAuthDefine</returns>
        TableAuthorityDefine GetTableAuthDefine(int tableAuthDefineId);

        /// <summary>
        /// 得到所有TableAuthDefine
        /// </summary>
        /// <returns>TableAuthDefine列表</returns>
        List<TableAuthorityDefine> GetAllTableAuthDefine();

        /// <summary>
        /// 按照服务器来获得表权限
        /// </summary>
        List<TableAuthorityDefine> GetAllTableAuthByServer(List<Server> servers);
    }
}
