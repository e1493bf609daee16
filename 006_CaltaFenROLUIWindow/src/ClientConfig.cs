/*
 * Lets the user choose a transport channel and a server address, derives six service URLs from
 * them, restores saved choices from a settings file when the control loads, and turns the current
 * state into configuration text. Changing a radio button or the server box rebuilds every URL
 * through ResetUrls, so edits made in the advanced group are replaced whenever either one changes.
 * ConfigFile must be set before Load runs to have any effect.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Configure;
using Resource = CaltaFen.ROL.Client.WinMain.Resource;

namespace CaltaFen.ROL.UI.Window
{
    /// <summary>
    /// UC，基于SOAP的客户端连接对话框配置项。
    /// </summary>
    public partial class ClientConfig : UserControl
    {
        /// <summary>构造 ClientConfig</summary>
        public ClientConfig()
        {
            InitializeComponent();
        }
        /// <summary>应用配置文件路径。</summary>
        public string ConfigFile { get; set; }

        private void ClientConfig_Load(object sender, EventArgs e)
        {
            // With no file path the designer defaults stay in place.
            if (!String.IsNullOrEmpty(ConfigFile))
            {
                var setting = new AppSettings(ConfigFile);
                // A missing key falls back to rtcp. Each comparison below is an exact,
                // case-sensitive match against a radio's Tag, so a value such as "TCP" matches
                // nothing and the current selection stays.
                var channel = setting["UI.Channel"] ?? "rtcp";
                if (channel.Equals(rabHttpClient.Tag))
                {
                    // Checking a radio raises CheckedChanged, which rebuilds all URLs from the
                    // server box's current text. The saved URLs are assigned only further down so
                    // that this rebuild does not overwrite them.
                    rabHttpClient.Checked = true;
                }
                else if (channel.Equals(rabTcp.Tag))
                {
                    rabTcp.Checked = true;
                }
                else if (channel.Equals(rabHttp.Tag))
                {
                    rabHttp.Checked = true;
                }
                else if (channel.Equals(rabPipe.Tag))
                {
                    rabPipe.Checked = true;
                }
                else if (channel.Equals(rabRtcp.Tag))
                {
                    rabRtcp.Checked = true;
                }

                // Assigning a different server text fires TextChanged and rebuilds the URLs once
                // more, so the six saved-URL assignments must stay after this line.
                txtServerUrl.Text = setting["UI.Server"] ?? txtServerUrl.Text;
                txtAppServerUrl.Text = setting["UI.AppServerUrl"] ?? txtAppServerUrl.Text;
                txtSessionServerUrl.Text = setting["UI.SessionServerUrl"] ?? txtSessionServerUrl.Text;
                txtDefineServerUrl.Text = setting["UI.DefineServerUrl"] ?? txtDefineServerUrl.Text;
                txtEntityServerUrl.Text = setting["UI.EntityServerUrl"] ?? txtEntityServerUrl.Text;
                txtAuthServerUrl.Text = setting["UI.AuthServerUrl"] ?? txtAuthServerUrl.Text;
                txtEngineServerUrl.Text = setting["UI.EngineServerUrl"] ?? txtEngineServerUrl.Text;
            }
        }

        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both for the button being cleared and for the one being
            // checked, so ResetUrls can run twice per switch. Both runs produce the same result.
            ResetUrls();
        }

        private void ResetUrls()
        {
            var prex = (rabHttpClient.Checked || rabHttp.Checked) ? "http://" : rabTcp.Checked ? "tcp://" : rabRtcp.Checked ? "rtcp://" : "pipe://";
            txtAppServerUrl.Text = prex + txtServerUrl.Text + "/AppServer.rem";
            txtSessionServerUrl.Text = prex + txtServerUrl.Text + "/SessionServer.rem";
            txtDefineServerUrl.Text = prex + txtServerUrl.Text + "/DefineServer.rem";
            txtEntityServerUrl.Text = prex + txtServerUrl.Text + "/EntityServer.rem";
            txtAuthServerUrl.Text = prex + txtServerUrl.Text + "/AuthServer.rem";
            txtEngineServerUrl.Text = prex + txtServerUrl.Text + "/EngineServer.rem";
        }

        /// <summary>配置文件的配置内容。</summary>
        public string ConfigContent
        {
            get
            {
                string channel;
                string channel_ex;
                // http and tcp add port="0" to the reference. rtcp and pipe leave a trailing space
                // instead, and pipe is chosen whenever no other button is checked.
                if (rabHttpClient.Checked)
                {
                    channel = (string)rabHttpClient.Tag;
                    channel_ex = String.Format("ref=\"{0}\"", channel);
                }
                else if (rabHttp.Checked)
                {
                    channel = (string)rabHttp.Tag;
                    channel_ex = String.Format("ref=\"{0}\" port=\"0\"", channel);
                }
                else if (rabTcp.Checked)
                {
                    channel = (string)rabTcp.Tag;
                    channel_ex = String.Format("ref=\"{0}\" port=\"0\"", channel);
                }
                else if (rabRtcp.Checked)
                {
                    channel = (string)rabRtcp.Tag;
                    channel_ex = String.Format("ref=\"{0}\" ", channel);
                }
                else
                {
                    channel = (string)rabPipe.Tag;
                    channel_ex = String.Format("ref=\"{0}\" ", channel);
                }

                // Resource.ClientConfig is a format string whose placeholders 0 to 8 receive the
                // values in the order marked below.
                return String.Format(Resource.ClientConfig
                    , txtAppServerUrl.Text // 0
                    , txtSessionServerUrl.Text // 1
                    , txtDefineServerUrl.Text// 2
                    , txtEntityServerUrl.Text// 3
                    , txtAuthServerUrl.Text// 4
                    , txtServerUrl.Text// 5
                    , channel// 6
                    , channel_ex //7
                    , txtEngineServerUrl.Text //8
                    );
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The URL group can be edited only while the advanced box is ticked.
            groupConfig.Enabled = checkBox1.Checked;
        }

        private void txtServerUrl_TextChanged(object sender, EventArgs e)
        {
            ResetUrls();
        }
    }
}
