/*
 * Hosts the ClientConfig control in a fixed dialog with OK and Cancel buttons and passes
 * ConfigFile and ConfigContent through to it. ConfigFile has to be set before the dialog is shown
 * so that the control's Load can see it.
 */
using System.Windows.Forms;

namespace CaltaFen.ROL.UI.Window
{
    /// <summary>
    /// 基于SOAP的客户端连接对话框。
    /// </summary>
    public partial class ClientConfigDialog : Form
    {
        /// <summary>构造 ClientConfigDialog</summary>
        public ClientConfigDialog()
        {
            InitializeComponent();
        }
        /// <summary>配置文件路径。</summary>
        public string ConfigFile
        {
            get { return clientConfig1.ConfigFile; }
            set { clientConfig1.ConfigFile = value; }
        }
        /// <summary>配置文件的配置内容。</summary>
        public string ConfigContent
        {
            get { return clientConfig1.ConfigContent; }
        }
    }
}
