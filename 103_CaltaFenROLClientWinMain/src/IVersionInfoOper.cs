namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 版本信息读取接口
    /// </summary>
    public interface IVersionInfoOper
    {
        /// <summary>
        /// 取得版本号信息
        /// </summary>
        string GetVersionStr();

        /// <summary>
        /// 编译时间信息
        /// </summary>
        string GetCompileTime();

        /// <summary>
        /// 版权信息
        /// </summary>
        string GetCopyrightStr();

        /// <summary>
        /// 技术支持电话
        /// </summary>
        string GetTechnicalSupportTelStr();

        /// <summary>
        /// 公司网址
        /// </summary>
        string GetCompanyUrl();

        /// <summary>
        /// 电子邮箱
        /// </summary>
        string GetEmail();

        /// <summary>
        /// 公司地址
        /// </summary>
        string GetAddress();

        /// <summary>
        /// 可不可以看以前报表
        /// </summary>
        bool GetOldEnable();
    }
}
