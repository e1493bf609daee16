/*
 * Shows a clickable shortcut tile: an image above a bold caption and a description. Hovering swaps
 * the image to a focused picture and leaving swaps it back. Each picture comes from a supplied
 * Image or is loaded once from its URL, then cached. Pressing the mouse gives the image a sunken
 * border, and releasing it raises OnClicked, which the host assigns directly. Image sources should
 * be set before the first hover or RefreshImg, because the URLs are not read again after that.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.WinMain.Common.Portal
{
    public partial class ShortCutBtn : UserControl, IShortCutItem
    {
        private string _urlDefaultImg;
        private string _urlFocusedImg;
        private Image _defaultImg;
        private Image _focusImg;
        /// <summary>
        /// Shared by every instance. The first button constructed stores its designer image here,
        /// and later buttons fall back to it when no default image can be loaded.
        /// </summary>
        public static Image DefaultImg;
        /// <summary>
        /// Once set, later calls only reassign the cached image and never reload the URL.
        /// </summary>
        private bool _defImgInited;
        private bool _focusImgInited;

        public ShortCutBtn()
        {
            InitializeComponent();
            pbImg.SizeMode = PictureBoxSizeMode.StretchImage;
            if (DefaultImg == null)
            {
                DefaultImg = pbImg.Image;
            }
        }

        /// <summary>
        /// A non-null map takes precedence, and the URL is loaded only when map is null on first
        /// use.
        /// </summary>
        public void SetFocusedImg(string url,Image map)
        {
            _urlFocusedImg = url;
            _focusImg = map;
        }

        public void SetDefaultImg(string url, Image map)
        {
            _urlDefaultImg = url;
            _defaultImg = map;
        }
        
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return lbCaption.Text; }
            set
            {
                lbCaption.Text = value;
            }
        }
        /// <summary>
        /// 入口ID
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return lbDesc.Text;  }
            set { lbDesc.Text = value; }
        }

        /// <summary>
        /// 点击处理
        /// </summary>
        public EventHandler<ParamsEventArgs> OnClicked { get; set; }

        public void RefreshImg()
        {
            InitDefImg();
        }

        /// <summary>
        /// Resolves the default image once, trying the supplied Image first, then the picture
        /// loaded from _urlDefaultImg, then the shared DefaultImg when the URL is empty or loading
        /// throws. Every call also resets the box to 89×89, which undoes the hover enlargement.
        /// </summary>
        private void InitDefImg()
        {
            if (_defImgInited)
            {
                pbImg.Image = _defaultImg;
                this.pbImg.Size = new Size(89, 89);
                return;
            }
            if (this._defaultImg == null)
            {
                if (!string.IsNullOrEmpty(this._urlDefaultImg))
                {
                    try
                    {
                        pbImg.Load(this._urlDefaultImg);
                        _defaultImg = pbImg.Image;
                    }
                    catch
                    {
                        _defaultImg = DefaultImg;
                    }
                }
                else
                {
                    _defaultImg = DefaultImg;
                }
            }
            pbImg.Image = _defaultImg;
            this.pbImg.Size = new Size(89, 89);
            _defImgInited = true;
        }
        /// <summary>
        /// Resolves the focused image the same way. If nothing is supplied or loads, it reuses the
        /// default image through InitDefImg, so hovering still shows a picture. The box grows to
        /// 91×91, two pixels larger than normal, and the size is set again at the end because
        /// InitDefImg shrinks it back.
        /// </summary>
        private void InitFocusImg()
        {
            if (_focusImgInited)
            {
                this.pbImg.Image = this._focusImg;
                this.pbImg.Size = new Size(91, 91);
                return;
            }
            if (_focusImg == null)
            {
                if (!string.IsNullOrEmpty(_urlFocusedImg))
                {
                    try
                    {
                        pbImg.Load(_urlFocusedImg);
                        pbImg.Size = new Size(91, 91);
                        _focusImg = pbImg.Image;
                    }
                    catch
                    {
                    }
                }
                if (_focusImg == null)
                {
                    InitDefImg();
                    _focusImg = pbImg.Image;
                }
            }
            this.pbImg.Size = new Size(91, 91);
            this.pbImg.Image = this._focusImg;
            _focusImgInited = true;

        }

        private void pbImg_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void pbImg_MouseEnter(object sender, EventArgs e)
        {
            InitFocusImg();
            
        }

        private void pbImg_MouseLeave(object sender, EventArgs e)
        {
            InitDefImg();
            if (sender != null && sender.GetType() == typeof(PictureBox))
            {
                if (((PictureBox)sender).BorderStyle == BorderStyle.Fixed3D)
                {
                    ((PictureBox)sender).BorderStyle = BorderStyle.None;
                }
            }
           
        }

        /// <summary>
        /// The Fixed3D border is the pressed look, and MouseUp or MouseLeave removes it.
        /// </summary>
        private void pbImg_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender != null && sender.GetType() == typeof(PictureBox))
            {
                ((PictureBox)sender).BorderStyle = BorderStyle.Fixed3D;
            }
        }

        private void pbImg_MouseUp(object sender, MouseEventArgs e)
        {

            if (sender != null && sender.GetType() == typeof(PictureBox))
            {
                if (((PictureBox) sender).BorderStyle == BorderStyle.Fixed3D)
                {
                    ((PictureBox)sender).BorderStyle = BorderStyle.None;
                }
            }
            
            // Handlers receive the button as sender and an empty argument object, so any tag
            // stored by the panel has to be read from the sender.
            ParamsEventArgs ex = new ParamsEventArgs();
            if (OnClicked != null)
            {
                OnClicked(this, ex);
            }
        }

        #region IShortCutItem 成员


        /// <summary>
        /// Forwards to Control.Tag, so the tag ShortCutPanel stores on the control is the same
        /// value seen through IShortCutItem.
        /// </summary>
        object IShortCutItem.Tag
        {
            get
            {
                return this.Tag;
            }
            set
            {
                this.Tag = value;
            }
        }

        #endregion
    }
}
