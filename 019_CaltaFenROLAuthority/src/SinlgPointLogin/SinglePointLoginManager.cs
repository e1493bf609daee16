using System.Collections.Generic;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    /// <summary>
    /// 接口类
    /// </summary>
    /// <remarks>
    /// 单点登陆用户数据接口实现接口类
    /// </remarks>
    public class SinglePointLoginManager
        : ISinglePointLoginManage
    {
        /// <summary>
        /// This manager is always bound to the SYS_SINGLEPOINTLOGIN table.
        /// </summary>
        private readonly SinglePointLoginDao _singlePointLoginDao;
        /// <summary>
        /// 构造，实例化存放器
        /// </summary>
        /// <remarks>
        /// 初始化
        /// </remarks>
        public SinglePointLoginManager()
        {
            // The name must match the DAO's exact string check. A different spelling leaves the
            // DAO with no table, so reads return empty results and checks pass.
            _singlePointLoginDao = new SinglePointLoginDao("SYS_SINGLEPOINTLOGIN");
        }
        /// <summary>
        /// 添加用户管理表信息信息
        /// </summary>
        /// <param name="singlePointLoginServer">用户管理表信息实体</param>
        /// <returns>成功与否</returns>
        public bool InsertUsersAssociationInfo(SinglePointLoginServer singlePointLoginServer)
        {
            return _singlePointLoginDao.InsertUsersAssociationInfo(singlePointLoginServer);
        }
        /// <summary>
        /// 修改用户管理表信息信息
        /// </summary>
        /// <param name="singlePointLoginServer">用户管理表信息实体</param>
        /// <returns>成功与否</returns>
        public bool ModifyUsersAssociationInfo(SinglePointLoginServer singlePointLoginServer)
        {
            return _singlePointLoginDao.ModifyUsersAssociationInfo(singlePointLoginServer);
        }
        /// <summary>
        /// 删除用户管理表信息信息
        /// </summary>
        /// <param name="id">用户管理表信息ID</param>
        /// <returns></returns>
        public bool DeleteUsersAssociationInfo(string id)
        {
            // The DAO returns false on any database error, and true even when no row was deleted.
            return _singlePointLoginDao.DeleteUsersAssociationInfo(id);
        }
        /// <summary>
        /// 查询用户管理表信息
        /// </summary>
        /// <returns>用户管理表信息信息(List)</returns>
        public List<SinglePointLoginServer> GetUserAssociationInfo()
        {
            return _singlePointLoginDao.GetUserAssociationInfo();
        }
        /// <summary>
        /// 检查录入或修改的用户名ID是否在数据库中已经存在
        /// </summary>
        /// <param name="Yh_Id">用户名ID</param>
        /// <param name="act">要录入或修改ID操作</param>
        /// <param name="id">原用户名ID</param>
        /// <returns>Bool 是否合法</returns>
        public bool CheckUserInfo(string Yh_Id, string act, string id)
        {
            // act should be "append" or "update". Any other value is treated as valid.
            return _singlePointLoginDao.CheckUserInfo(Yh_Id, act, id);
        }
        /// <summary>
        /// 检查录入或修改的用户关联ID是否在数据库中已经存在
        /// </summary>
        /// <param name="Glyh_Id">用户关联ID</param>
        /// <param name="act">要录入或修改ID操作</param>
        /// <param name="id">原用户关联ID</param>
        /// <returns>Bool 是否合法</returns>
        public bool CheckGlyh_IdInfo(string Glyh_Id, string act, string id)
        {
            // The capitalisation of this method name differs from the DAO method it forwards to.
            return _singlePointLoginDao.CheckGLYH_IDInfo(Glyh_Id, act, id);
        }
        /// <summary>
        /// 根据用户姓名ID获取用户关联ID
        /// </summary>
        /// <param name="id">用户姓名ID</param>
        /// <returns></returns>
        public string GetGLYH_ID(string id)
        {
            // Returns null when no association exists for the user.
            return _singlePointLoginDao.GetGLYH_ID(id);
        }
    }
}
