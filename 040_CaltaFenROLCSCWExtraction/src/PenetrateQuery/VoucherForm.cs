/*
 * A user control that shows drill-through pages in a docked web browser, fetched by posting a
 * parameter to the address held in Url, so Url must be set before loading. Each finished
 * navigation is passed on to OnNavigated subscribers and then closes the loading spinner. When
 * AllowOpenNewWindow is false, pop-up requests are cancelled and the active element's href, if
 * any, becomes the new Url.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    public partial class VoucherForm : UIControl
    {
        public delegate void NavigatedEnventHalder(Object sender, WebBrowserNavigatedEventArgs e);
        public event NavigatedEnventHalder OnNavigated;
        private string _url;
        private bool _allowOpenNewWindow = true;
        public VoucherForm()
        {
            InitializeComponent();
            webBrowser.Navigated += new WebBrowserNavigatedEventHandler(webBrowser_Navigated);
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                if (OnNavigated != null)
                {
                    OnNavigated(sender, e);
                }
            }
            finally
            {

                // Being in finally, the spinner is closed even when an OnNavigated subscriber
                // throws.
                CaltaFen.CommonControl.ShowGIFProc.End();//关闭转圈logo
            }
        }

        public bool AllowOpenNewWindow
        {
            get { return _allowOpenNewWindow; }
            set { _allowOpenNewWindow = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private void webBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            // A null sender skips the block, so the new window is then allowed even when opening
            // is disabled.
            if (!AllowOpenNewWindow && sender != null)
            {
                WebBrowser wb = (WebBrowser)sender;
                if (null != wb.Document && null != wb.Document.ActiveElement && null != wb.Document.ActiveElement.GetAttribute("href"))
                {
                    // The next LoadPenetrateData call navigates to this captured link instead of
                    // the earlier Url.
                    Url = wb.Document.ActiveElement.GetAttribute("href");
                }
                e.Cancel = true;
            }
        }

        public void LoadPenetrateData(PenetrateEventArgs peneArgs)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            Byte[] postData = encoding.GetBytes("");
            // Requests Url in the same frame as a plain request with no body and no extra headers.
            webBrowser.Navigate(this.Url, "_self", null, "");
        }


        /// <summary>
        /// 加载穿透页面数据
        /// </summary>
        /// <param name="param">穿透参数</param>
        public void LoadPenetrateData(string param)
        {
            try
            {
                // A blank or whitespace-only param shows a placeholder page instead of posting.
                if (String.IsNullOrEmpty(param.Trim()))
                {
                    string text = "<html><center>没有穿透数据。</center></html>";
                    webBrowser.DocumentText = text;
                    return;
                }
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                param = com.miletra.webtree.util.Escape.escape(param);
                String strPostHeader = "Content-Type:application/x-www-form-urlencoded";
                // Clears the current page before the post is sent.
                webBrowser.Navigate("about:blank");
                // The body is the single form field paramJSON holding the escaped value, UTF-8
                // encoded to match the form-urlencoded header.
                byte[] postData = encoding.GetBytes("paramJSON=" + param);
                webBrowser.Navigate(this.Url, "_self", postData, strPostHeader);//加载数据
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
