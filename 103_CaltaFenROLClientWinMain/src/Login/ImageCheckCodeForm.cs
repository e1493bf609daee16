/*
 * Shows a check-code image at login and closes with OK only when the typed code matches. The image
 * and expected code come from the constructor, or from the form's model action, which fills
 * CheckImages and CheckCode through the property bindings set up for this form. An empty or wrong
 * entry shows a warning, clears the text box and loads a new image.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.WinMain.Login {
    public partial class ImageCheckCodeForm : CaltaFen.ROL.UI.Window.UIForm {

        public byte[] CheckImages { get; set; }
        public string CheckCode { get; set; }

        public ImageCheckCodeForm(byte[] imageBytes, string checkCode) {
            InitializeComponent();
            CheckCode = checkCode;
            // A missing or empty image makes the form fetch its own image and code, which then
            // replace the checkCode passed in.
            if (imageBytes != null && imageBytes.Length > 0) {
                SetImageToUI(imageBytes);
            } else {
                LoadImage();
            }
        }

        /// <summary>
        /// 设置图片到界面
        /// </summary>
        /// <param name="imageBytes"></param>
        private void SetImageToUI(byte[] imageBytes) {
            try {
                using (MemoryStream ms = new MemoryStream(imageBytes)) {
                    Image image = Image.FromStream(ms);
                    pictureBox.Size = new Size(image.Width, image.Height);
                    pictureBox.Image = image;
                    // Puts the refresh link 15 pixels right of the image with bottoms aligned; an
                    // image at (32, 52) sized 97 x 35 with a link 12 high gives (144, 75).
                    linkGetImage.Location = new Point(pictureBox.Location.X + pictureBox.Width + 15, pictureBox.Location.Y + pictureBox.Height - linkGetImage.Height);
                }
            } catch (Exception) {
                // Bytes that don't decode as an image trigger a fresh fetch instead.
                LoadImage();
            }
        }

        /// <summary>
        /// 装载图片
        /// </summary>
        private void LoadImage() {
            // Both values are cleared before the action, so a fetch that fills nothing fails the
            // check below instead of keeping an old image and code.
            CheckCode = string.Empty;
            CheckImages = new byte[0];
            Action("ModelNImageCheckCode.GetImage");
            if (CheckImages == null || CheckImages.Length == 0 || string.IsNullOrEmpty(CheckCode)) {
                CommonMsgDlg.WarnDlg("获取验证码失败，请重新尝试。");
                return;
            }
            SetImageToUI(CheckImages);
        }

        /// <summary>
        /// 更改验证码
        /// </summary>
        /// <param name="errorMsg"></param>
        private void ChangeCheckCode(string errorMsg) {
            CommonMsgDlg.WarnDlg(errorMsg);
            txtCheckCode.Text = string.Empty;
            LoadImage();
            txtCheckCode.Focus();
        }

        private void btnSubmit_Click(object sender, EventArgs e) {
            // Input is trimmed and upper-cased before hashing, so " ab1c " is compared as "AB1C";
            // CheckCode must hold GetMd5Code of the upper-case answer.
            string checkCode = txtCheckCode.Text.Trim().ToUpper();
            if (string.IsNullOrEmpty(checkCode)) {
                ChangeCheckCode("请输入验证码。");
                return;
            }
            var userCheck = LoginUtil.GetMd5Code(checkCode);
            if (userCheck.Equals(CheckCode)) {
                DialogResult = DialogResult.OK;
                Close();
            } else {
                ChangeCheckCode("验证码输入错误。");
            }
        }

        private void btnCancle_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void linkGetImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            LoadImage();
        }
    }
}
