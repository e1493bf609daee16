/*
 * Gives runtime callers the login template operations by forwarding each call unchanged to one
 * LoginTemplateDao built for the Ini parameter type and returning its results as they are.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public class LoginTemplateRunTimeController : ILoginTemplateRunTimeController
    {
        /// <summary>
        /// 登录界面数据访问接口
        /// </summary>
        private ILoginTemplateDao _loginTemplateDao;

        /// <summary>
        /// 构造器
        /// </summary>
        public LoginTemplateRunTimeController()
        {
            // The DAO is created once per controller and fixed to ParamType.Ini, so every call
            // through this instance reads and writes the table that type selects.
            _loginTemplateDao = new LoginTemplateDao(ParamType.Ini);
        }

        /// <summary>
        /// 插入一条登录界面数据
        /// </summary>
        /// <param name="template">登录界面对象</param>
        public int Insert(LoginTemplate template)
        {
            // When template.Id is zero or less, Insert fills it in from the sequence, so the
            // caller's object carries the new id afterwards.
            return _loginTemplateDao.Insert(template);
        }

        /// <summary>
        /// 更新一条登录界面数据
        /// </summary>
        /// <param name="template">登录界面对象</param>
        public int Update(LoginTemplate template)
        {
            return _loginTemplateDao.Update(template);
        }

        /// <summary>
        /// 删除一条登录界面数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        public int Delete(int id)
        {
            return _loginTemplateDao.Delete(id);
        }

        /// <summary>
        /// 查询全部登录界面数据
        /// </summary>
        /// <returns>全部登录界面数据列表</returns>
        public IList<LoginTemplate> QueryAllTemplates()
        {
            return _loginTemplateDao.QueryAllTemplates();
        }

        /// <summary>
        /// 根据登录界面ID查询登录界面数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        /// <returns>登录界面对象</returns>
        public LoginTemplate GetTemplateById(int id)
        {
            // Returns null when no row has this id.
            return _loginTemplateDao.GetTemplateById(id);
        }

        /// <summary>
        /// 获取登录界面文件的二进制数据
        /// </summary>
        /// <param name="id">登录界面ID</param>
        /// <returns>登录界面文件的二进制数据</returns>
        public byte[] GetTemplateData(int id)
        {
            return _loginTemplateDao.GetTemplateData(id);
        }
        /// <summary>
        /// 查询所有登录界面的文件与其对应的版本
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, IDictionary<string, LoginTemplate>> QueryTemplatesVersion()
        {
            // Results are keyed by directory, then by name, and carry no binary data;
            // GetTemplateData fetches the bytes for one id.
            return _loginTemplateDao.QueryTemplatesVersion();
        }
    }
}
