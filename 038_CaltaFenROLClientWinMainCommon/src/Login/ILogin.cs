/*
 * Defines the login view contract: the host assigns the login, forgotten-password, registration
 * and server-link callbacks, then calls Init with default and selectable user names and URLs, and
 * InitStyle with the top and background images.
 */
using System.Drawing;

namespace CaltaFen.ROL.Client.WinMain.Common.Login
{
    public interface ILogin
    {
        OnLogin OnLogin { get; set; }

        OnForgetPwd OnForgetPwd { get; set; }

        OnRegUser OnRegUser { get; set; }

        OnServerLinkClick OnServerLinkClick { get; set; }

        void Init(string defUserName, string defPwd,string defUrl,string[] userNames,string[] urls, bool isRelogin);

        void InitStyle(Image loginTop, Image loginBg);
    }

    public delegate bool OnLogin(string usrName, string pwd,string url, out string errStr);

    public delegate void OnForgetPwd(string url);

    public delegate void OnRegUser();

    /// <summary>
    /// Because url is an out parameter, every handler must assign it, even when returning false.
    /// </summary>
    public delegate bool OnServerLinkClick(string userName,string pwd , out string url);
}
