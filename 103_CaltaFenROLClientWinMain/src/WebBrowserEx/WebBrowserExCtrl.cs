/*
 * Form that fills itself with a WebBrowser and opens a page with HTTP Basic credentials attached.
 * Call Init after construction. The inner browser is exposed for later navigation.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.WebBrowserEx
{
    /// <summary>
    /// 以当前登录用户打开网页模块的浏览器窗体。
    /// </summary>
    public class WebBrowserExCtrl : UIForm
    {
        private readonly WebBrowser _webBrowser;

        public WebBrowserExCtrl()
        {
            _webBrowser = new WebBrowser();
            _webBrowser.Dock = DockStyle.Fill;
            _webBrowser.ScriptErrorsSuppressed = true;
            this.Controls.Add(_webBrowser);
            this.Name = "WebBrowserExCtrl";
        }

        /// <summary>
        /// 内部浏览器
        /// </summary>
        public WebBrowser WebBrowser
        {
            get { return _webBrowser; }
        }

        /// <summary>
        /// 以用户名、密码打开页面
        /// </summary>
        public void Init(string user, string psw, string url)
        {
            // Example: user "u" and password "p" join as "u:p", whose UTF-8 bytes encode to
            // "dTpw". The header is attached to this one navigation only.
            string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + psw));
            _webBrowser.Navigate(url, null, null, "Authorization: Basic " + token + "\r\n");
        }
    }
}
