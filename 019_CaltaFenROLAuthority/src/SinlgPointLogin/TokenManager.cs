using System.Collections.Generic;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    /// <summary>
    /// 接口类
    /// </summary>
    /// <remarks>
    /// Token接口实现接口类
    /// </remarks>
    public class TokenManager : ITokenManager
    {
        /// <summary>
        /// This manager is always bound to the SYS_SAVETOKEN table.
        /// </summary>
        private readonly SinglePointLoginDao _singlePointLoginDao;
        /// <summary>
        /// 构造，实例化存放器
        /// </summary>
        /// <remarks>
        /// 初始化
        /// </remarks>
        public TokenManager()
        {
            // The exact table name is required here, so that the token SQL targets SYS_SAVETOKEN.
            _singlePointLoginDao = new SinglePointLoginDao("SYS_SAVETOKEN");
        }
        /// <summary>
        /// 删除Token信息
        /// </summary>
        /// <param name="token">token</param>
        /// <returns></returns>
        public bool DeleteTokenInfo(string token)
        {
            // Returns true even when no row matches the token.
            return _singlePointLoginDao.DeleteTokenInfo(token);
        }
        /// <summary>
        /// 修改Token信息
        /// </summary>
        /// <param name="tokenInfoServer">Token信息Server</param>
        /// <returns></returns>
        public bool ModifyTokenInfo(TokenInfoServer tokenInfoServer)
        {
            return _singlePointLoginDao.ModifyTokenInfo(tokenInfoServer);
        }
        /// <summary>
        /// 录入Token信息
        /// </summary>
        /// <param name="tokenInfoServer">Token信息Server</param>
        public bool InsertTokenInfo(TokenInfoServer tokenInfoServer)
        {
            return _singlePointLoginDao.InsertTokenInfo(tokenInfoServer);
        }
        /// <summary>
        /// 获取Token信息
        /// </summary>
        /// <returns></returns>
        public List<TokenInfoServer> GetToken()
        {
            return _singlePointLoginDao.GetToken();
        }

        /// <summary>
        /// 检查Token值是否存在
        /// </summary>
        /// <param name="token">Token值</param>
        /// <returns></returns>
        public bool HaveToken(string token)
        {
            // Returns false both when the token is missing and when the query fails.
            return _singlePointLoginDao.HaveToken(token);
        }
    }
}
