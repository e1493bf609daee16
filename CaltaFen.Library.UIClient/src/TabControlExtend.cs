/*
 * Puts a WinForms TabControl next to a right-docked strip of three buttons: jump to the first
 * page, raise GroupButtonClicked, and jump to the last page. The inner TabControl's Selecting and
 * Selected events are re-raised as BeforeSelected and AfterSelected, with this control as the
 * sender. TabHeight and ContentPanelVisible both run LayoutContent, which either fills the control
 * with the tab control or cuts it down to the header strip. The image properties swap each button
 * between an image and its default caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient
{
    /// <summary>
    /// 扩展页签：一条页签（MyControl，页签即 TabItems）加右侧的按钮组。按钮组的三个按钮依次为
    /// 首页签、分组（引发 GroupButtonClicked，由使用者弹出选择）与末页签。页签切换前后引发
    /// BeforeSelected（可取消）与 AfterSelected。ContentPanelVisible 为假时只显示页签条。
    /// </summary>
    public class TabControlExtend : UserControl
    {
        private readonly TabControl _tabControl;
        private readonly FlowLayoutPanel _panelGroupButton;
        private readonly Button _btnFirst;
        private readonly Button _btnMiddle;
        private readonly Button _btnLast;
        /// <summary>
        /// Starts true, so the tab control fills the control until this is turned off.
        /// </summary>
        private bool _contentPanelVisible = true;

        /// <summary>
        /// 页签切换前（可取消）
        /// </summary>
        public event TabControlCancelEventHandler BeforeSelected;

        /// <summary>
        /// 页签切换后
        /// </summary>
        public event TabControlEventHandler AfterSelected;

        /// <summary>
        /// 按钮组的分组按钮被按下
        /// </summary>
        public event EventHandler GroupButtonClicked;

        public TabControlExtend()
        {
            _tabControl = new TabControl { Dock = DockStyle.Fill };
            // The cancel arguments are passed through unchanged, so a BeforeSelected handler that
            // sets Cancel stops the page switch. Handlers see this control as sender, not the
            // inner TabControl.
            _tabControl.Selecting += (s, e) => { if (BeforeSelected != null) BeforeSelected(this, e); };
            _tabControl.Selected += (s, e) => { if (AfterSelected != null) AfterSelected(this, e); };

            _btnFirst = NewButton("|<");
            _btnMiddle = NewButton("...");
            _btnLast = NewButton(">|");
            _btnFirst.Click += (s, e) => SetSelectedIndex(0);
            // With no pages this asks for index -1, which SetSelectedIndex ignores.
            _btnLast.Click += (s, e) => SetSelectedIndex(_tabControl.TabPages.Count - 1);
            _btnMiddle.Click += (s, e) => { if (GroupButtonClicked != null) GroupButtonClicked(this, EventArgs.Empty); };

            // Auto-sizes to the buttons, and wrapping is off, so the three buttons always stay on
            // one row at the right edge.
            _panelGroupButton = new FlowLayoutPanel
            {
                Dock = DockStyle.Right,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                Padding = new Padding(0),
                Margin = new Padding(0)
            };
            _panelGroupButton.Controls.Add(_btnFirst);
            _panelGroupButton.Controls.Add(_btnMiddle);
            _panelGroupButton.Controls.Add(_btnLast);

            // WinForms docks the last-added control first, so the right-docked button panel claims
            // its edge before the fill-docked tab control takes the remaining space.
            Controls.Add(_tabControl);
            Controls.Add(_panelGroupButton);
        }

        private static Button NewButton(string text)
        {
            return new Button { Text = text, Width = 24, Height = 22, Margin = new Padding(0), FlatStyle = FlatStyle.Standard };
        }

        /// <summary>
        /// 页签控件
        /// </summary>
        [Browsable(false)]
        public TabControl MyControl
        {
            get { return _tabControl; }
        }

        /// <summary>
        /// 页签
        /// </summary>
        [Browsable(false)]
        public TabControl.TabPageCollection TabItems
        {
            get { return _tabControl.TabPages; }
        }

        /// <summary>
        /// 页签高度
        /// </summary>
        public int TabHeight
        {
            get { return _tabControl.ItemSize.Height; }
            set
            {
                // Only the header height changes; the buttons take the same height so they line up
                // with the strip. LayoutContent runs again because the collapsed height is derived
                // from ItemSize.Height.
                _tabControl.ItemSize = new Size(_tabControl.ItemSize.Width, value);
                _btnFirst.Height = _btnMiddle.Height = _btnLast.Height = value;
                LayoutContent();
            }
        }

        /// <summary>
        /// 是否显示页签内容区；为假时只显示页签条
        /// </summary>
        public bool ContentPanelVisible
        {
            get { return _contentPanelVisible; }
            set
            {
                _contentPanelVisible = value;
                LayoutContent();
            }
        }

        /// <summary>
        /// 是否显示按钮组
        /// </summary>
        public bool PanelGroupButtonVisible
        {
            get { return _panelGroupButton.Visible; }
            set { _panelGroupButton.Visible = value; }
        }

        /// <summary>
        /// 按钮组按钮的样式
        /// </summary>
        public FlatStyle ButtonGroupFlatStyle
        {
            get { return _btnMiddle.FlatStyle; }
            set { _btnFirst.FlatStyle = _btnMiddle.FlatStyle = _btnLast.FlatStyle = value; }
        }

        /// <summary>
        /// 首页签按钮的图片；为空时显示文字
        /// </summary>
        public Image ImageFirstButton
        {
            get { return _btnFirst.Image; }
            set { SetButtonImage(_btnFirst, value, "|<"); }
        }

        /// <summary>
        /// 分组按钮的图片；为空时显示文字
        /// </summary>
        public Image ImageMiddleButton
        {
            get { return _btnMiddle.Image; }
            set { SetButtonImage(_btnMiddle, value, "..."); }
        }

        /// <summary>
        /// 末页签按钮的图片；为空时显示文字
        /// </summary>
        public Image ImageLastButton
        {
            get { return _btnLast.Image; }
            set { SetButtonImage(_btnLast, value, ">|"); }
        }

        private static void SetButtonImage(Button button, Image image, string text)
        {
            button.Image = image;
            // A button shows either its image or its caption, never both; passing null restores
            // the default caption.
            button.Text = image == null ? text : string.Empty;
        }

        /// <summary>
        /// 选中页签；超出范围时不变
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            // Any index outside 0..Count-1, including -1 on an empty control, leaves the selection
            // unchanged.
            if (index >= 0 && index < _tabControl.TabPages.Count)
            {
                _tabControl.SelectedIndex = index;
            }
        }

        /// <summary>
        /// 添加页签
        /// </summary>
        public void AddTabPage(TabPage tabPage)
        {
            _tabControl.TabPages.Add(tabPage);
        }

        private void LayoutContent()
        {
            if (_contentPanelVisible)
            {
                // Fill overrides the explicit height set in the collapsed branch, so the full page
                // area comes back.
                _tabControl.Dock = DockStyle.Fill;
            }
            else
            {
                // Only the strip: the tab control is cut to its header height.
                _tabControl.Dock = DockStyle.Top;
                // An ItemSize.Height of 22 gives a control 24 high, which leaves the page area
                // below out of view.
                _tabControl.Height = _tabControl.ItemSize.Height + 2;
            }
        }
    }
}
