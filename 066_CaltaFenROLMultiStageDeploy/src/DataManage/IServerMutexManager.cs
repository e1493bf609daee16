using System.Collections.Generic;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    /// <summary>
    /// Stores server mutex records. Every call is given an operator id.
    /// </summary>
    public interface IServerMutexManager
    {
        #region 新增

        /// <summary>
        /// 新增。
        /// </summary>
        /// <param name="serverMutex">需要新增的对象信息。</param>
        /// <param name="operatorid">操作者。</param>
        /// <returns>布尔类型</returns>
        bool Insert(ServerMutex serverMutex, int operatorid);

        #endregion
        #region 修改

        /// <summary>
        /// 修改。
        /// </summary>
        /// <param name="serverMutex">需要修改的对象信息。</param>
        /// <param name="operatorid">操作者。</param>
        /// <returns>布尔类型</returns>
        bool Update(ServerMutex serverMutex, int operatorid);

        #endregion
        #region 删除

        /// <summary>
        /// 删除。
        /// </summary>
        /// <param name="serverMutex">需要删除的对象信息。</param>
        /// <param name="operatorid">操作者。</param>
        /// <returns>布尔类型</returns>
        bool Delete(ServerMutex serverMutex, int operatorid);

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="serverMutexs">要删除的实体的集合</param>
        /// <param name="operatorid">操作者键</param>
        /// <returns>删除的实体的数量</returns>
        int Delete(IList<ServerMutex> serverMutexs, int operatorid);

        #endregion
        #region 查询

        /// <summary>
        /// 根据ID查询。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="operatorid">操作者</param>
        /// <returns>返回服务器互斥信息实体对象</returns>
        ServerMutex FindByID(int id, int operatorid);

        /// <summary>
        /// 根据类型查询。
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="operatorid">操作者</param>
        /// <returns>返回服务器互斥信息实体对象</returns>
        IList<ServerMutex> FindByType(MutexType type, int operatorid);

        /// <summary>
        /// 根据用户查找服务器互斥记录。
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="operatorid">操作者ID</param>
        /// <returns>返回互斥集合</returns>
        IList<ServerMutex> FindByUser(int userid, int operatorid);

        /// <summary>
        /// 根据状态查找服务器互斥记录。
        /// </summary>
        /// <param name="disabled">是否可用</param>
        /// <param name="operatorid">操作者ID</param>
        /// <returns>返回互斥集合</returns>
        IList<ServerMutex> FindByState(bool disabled, int operatorid);

        /// <summary>
        /// 根据条件查找
        /// </summary>
        /// <param name="wheresql">查找条件，不含where关键字</param>
        /// <param name="operatorid">操作者ID</param>
        /// <returns>符合条件的实体的集合</returns>
        IList<ServerMutex> FindByWhere(string wheresql, int operatorid);

        /// <summary>
        /// 获取互斥表中所有的记录
        /// </summary>
        /// <returns>互斥列表</returns>
        IList<ServerMutex> GetAllRecods(int operatorid);
        #endregion
    }
}
