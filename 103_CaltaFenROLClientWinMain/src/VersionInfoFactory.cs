using System;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// IVersionInfoOper实例化工厂
    /// </summary>
    public class VersionInfoFactory
    {
        /// <summary>
        /// Null when XmlVersionInfo's type initialization failed; the guarded getters rely on a
        /// NullReferenceException to reach their fallbacks.
        /// </summary>
        private IVersionInfoOper _versionOper;

        /// <summary>
        /// 构造函数
        /// </summary>
        public VersionInfoFactory()
        {
            // Constructing XmlVersionInfo runs its static constructor. If that fails, _versionOper
            // stays null, and the catch blocks below turn each later use into a built-in default.
            try
            {
                _versionOper = new XmlVersionInfo();
            }
            catch (System.TypeInitializationException)
            {
                _versionOper = null;
            }
        }

        /// <summary>
        /// 取得版本号信息
        /// </summary>
        /// <returns></returns>
        public string GetVersionStr()
        {
            try
            {
                // Does not use _versionOper; the value comes from version.xml, which is re-read on
                // every call.
                return DefaultVersionInfo.CreateInstance().GetVersionStr();
            }
            catch (System.Exception ex)
            {
                return DefaultVersionInfo.CreateInstance().GetVersionStr();
            }

        }

        /// <summary>
        /// 编译时间信息
        /// </summary>
        /// <returns></returns>
        public string GetCompileTime()
        {
            try
            {
                return DefaultVersionInfo.CreateInstance().GetCompileTime();
            }
            catch (System.Exception ex)
            {
                return DefaultVersionInfo.CreateInstance().GetCompileTime();
            }
        }

        /// <summary>
        /// 版权信息
        /// </summary>
        /// <returns></returns>
        public string GetCopyrightStr()
        {
            try
            {
                return _versionOper.GetCopyrightStr();
            }
            catch (System.Exception ex)
            {
                return DefaultVersionInfo.CreateInstance().GetCopyrightStr();
            }
        }

        /// <summary>
        /// 技术支持电话
        /// </summary>
        /// <returns></returns>
        public string GetTechnicalSupportTelStr()
        {
            try
            {
                return _versionOper.GetTechnicalSupportTelStr();
            }
            catch (System.Exception ex)
            {
                return DefaultVersionInfo.CreateInstance().GetTechnicalSupportTelStr();
            }

        }

        /// <summary>
        /// 公司网址
        /// </summary>
        /// <returns></returns>
        public string GetCompanyUrl()
        {
            try
            {
                return _versionOper.GetCompanyUrl();
            }
            catch (System.Exception ex)
            {
                return DefaultVersionInfo.CreateInstance().GetCompanyUrl();
            }
        }

        public string GetEmail()
        {
            // Unguarded: with a null _versionOper the NullReferenceException reaches the caller.
            return _versionOper.GetEmail();
        }

        public string GetCompanyAddress()
        {
            // Maps to GetAddress on the interface; also unguarded against a null _versionOper.
            return _versionOper.GetAddress();
        }
    }

}
