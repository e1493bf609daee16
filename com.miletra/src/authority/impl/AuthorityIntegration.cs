namespace com.miletra.authority.impl
{
    /// <summary>
    /// 系统的权限集成：各模块在其中登记自己的资源类别（见 IResIntegrateRegist.IntegrateRegist）。
    /// </summary>
    public class AuthorityIntegration : Integration
    {
    }
}
