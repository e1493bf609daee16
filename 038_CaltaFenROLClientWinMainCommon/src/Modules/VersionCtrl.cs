using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Common.Modules
{
    /// <summary>
    /// “关于”窗口：版本号、编译时间、版权与联系方式。A click anywhere or leaving the window closes
    /// it.
    /// </summary>
    public class VersionCtrl : Form
    {
        public VersionCtrl()
        {
            ShowInTaskbar = false;
            ClientSize = new Size(380, 210);
            BackColor = Color.White;
            // The 1-pixel padding keeps the docked label off the grey frame drawn in OnPaint.
            Padding = new Padding(1);

            VersionInfoFactory info = new VersionInfoFactory();
            Label lbInfo = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(20, 16, 20, 8),
                Text = string.Join(Environment.NewLine, new[]
                {
                    "版本号：" + info.GetVersionStr(),
                    "编译时间：" + info.GetCompileTime(),
                    info.GetCopyrightStr(),
                    "技术支持：" + info.GetTechnicalSupportTelStr(),
                    "网址：" + info.GetCompanyUrl(),
                    "电子邮箱：" + SafeGet(info.GetEmail),
                    "地址：" + SafeGet(info.GetCompanyAddress),
                    string.Empty,
                    "（单击关闭）"
                })
            };
            // The label fills the form, so it needs its own Click handler; the form's Click only
            // fires on the uncovered padding.
            lbInfo.Click += (s, e) => Close();
            Controls.Add(lbInfo);
            Click += (s, e) => Close();
            // Closing on Deactivate means switching to another window dismisses the box.
            Deactivate += (s, e) => Close();
        }

        // GetEmail and GetCompanyAddress have no fallback of their own.
        private static string SafeGet(Func<string> getter)
        {
            try
            {
                return getter();
            }
            catch (Exception)
            {
                // Any exception from the getter yields an empty value, so that line shows only its
                // caption.
                return string.Empty;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Gray, ButtonBorderStyle.Solid);
        }
    }
}
