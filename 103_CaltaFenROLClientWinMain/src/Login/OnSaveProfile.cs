using CaltaFen.ROL.Client.Webservice.CommonService;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 保存用户信息。Returns false to reject it, with the reason in errStr.
    /// </summary>
    public delegate bool OnSaveProfile(UserProfileClass userProfile, out string errStr);
}
