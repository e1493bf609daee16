using System;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// 简单字符拦截替换工具
    /// </summary>
    public interface IEscapeStrConfig
    {
        /// <summary>
        /// 是否需要替换成ccsm
        /// </summary>
        Boolean IsReplaceCcsm { get; }
        /// <summary>
        /// 重新打开拦截替换配置文件
        /// </summary>
        void ReOpenIniFile();
        /// <summary>
        /// 使用拦截替换工具，进行替换
        /// </summary>
        /// <param name="oldStr">原本字符串</param>
        /// <returns>替换过后的字符串</returns>
        String ReturnEscapeStr(String oldStr);
        /// <summary>
        /// 还原拦截字符，使用\t替换
        /// </summary>
        /// <param name="oldStr">旧字符串</param>
        /// <returns>替替换过的字符串</returns>
        String ReturnReEscapeStrWithTab(String oldStr);
        /// <summary>
        /// 还原拦截字符，使用\s替换
        /// </summary>
        /// <param name="oldStr">旧字符串</param>
        /// <returns>替替换过的字符串</returns>
        String ReturnReEscapeStrWithoutTab(String oldStr);

        /// <summary>
        /// Third way of restoring intercepted characters, alongside the tab and space versions,
        /// going by its name using an empty string.
        /// </summary>
        String ReturnReEscapeStrUseEmpty(String oldStr);
    }

 
}
