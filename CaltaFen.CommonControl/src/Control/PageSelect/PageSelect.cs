/*
 * Pager control laid out as a single row. Every navigation path ends in GoPage, which checks the
 * page against PageCount and lets BeforePageSelect cancel. It then stores PageIndex, refreshes the
 * row through CheckPageState and raises SelectPage. Setting PageIndex, PageCount or TotalCount
 * directly changes nothing on screen; the host calls CheckPageState afterwards, and SetTotalCount
 * for the total text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.PageSelect
{
    /// <summary>
    /// 分页控件：首页、上一页、页号输入与跳转、下一页、末页，以及总数与“第 x/y 页”的显示。
    /// PageIndex is the 1-based current page; choosing a page raises BeforePageSelect (which may
    /// cancel it), then sets PageIndex, refreshes the buttons and raises SelectPage with the page.
    /// </summary>
    public class PageSelect : UserControl
    {
        private readonly Label _lbTotal;
        private readonly Label _lbPage;
        private readonly Button _btnFirst;
        private readonly Button _btnPrev;
        private readonly Button _btnNext;
        private readonly Button _btnLast;
        private readonly TextBox _tbPage;
        private readonly Button _btnGo;

        public PageSelect()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(2)
            };
            _lbTotal = new Label { AutoSize = true, Margin = new Padding(3, 8, 12, 3) };
            _btnFirst = NewButton("首页");
            _btnPrev = NewButton("上一页");
            _lbPage = new Label { AutoSize = true, Margin = new Padding(6, 8, 6, 3) };
            _btnNext = NewButton("下一页");
            _btnLast = NewButton("末页");
            _tbPage = new TextBox { Width = 40, Margin = new Padding(12, 5, 3, 3) };
            _btnGo = NewButton("跳转");

            _btnFirst.Click += (s, e) => GoPage(1);
            // From page 1 this asks for page 0, which GoPage ignores; Next on the last page works
            // the same way.
            _btnPrev.Click += (s, e) => GoPage(PageIndex - 1);
            _btnNext.Click += (s, e) => GoPage(PageIndex + 1);
            _btnLast.Click += (s, e) => GoPage(PageCount);
            _btnGo.Click += BtnGo_Click;
            _tbPage.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Enter in the page box acts like the jump button.
                    BtnGo_Click(s, e);
                }
            };

            panel.Controls.AddRange(new System.Windows.Forms.Control[] { _lbTotal, _btnFirst, _btnPrev, _lbPage, _btnNext, _btnLast, _tbPage, _btnGo });
            Controls.Add(panel);
            Size = new Size(520, 35);
            // Runs once so a new pager shows 第0/0页 with every button disabled until the host sets
            // PageCount.
            CheckPageState();
        }

        private static Button NewButton(string text)
        {
            return new Button { Text = text, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(2, 3, 2, 3) };
        }

        /// <summary>
        /// 当前页号（从 1 开始）
        /// </summary>
        [DefaultValue(0)]
        public int PageIndex { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        [DefaultValue(0)]
        public int PageCount { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        [DefaultValue(0)]
        public int TotalCount { get; set; }

        /// <summary>
        /// 选择了某一页
        /// </summary>
        public event DelegatePageSelect SelectPage;

        /// <summary>
        /// 翻页之前发生，可取消
        /// </summary>
        public event BeforePageSelectHandler BeforePageSelect;

        /// <summary>
        /// 设置总数的显示文本，如“共12项”
        /// </summary>
        public void SetTotalCount(string text)
        {
            _lbTotal.Text = text;
        }

        /// <summary>
        /// 按当前页与总页数刷新页号显示和各按钮是否可用
        /// </summary>
        public void CheckPageState()
        {
            // Only the displayed page is clamped; PageIndex itself is untouched. With PageCount 5
            // and PageIndex 9 the row shows 第5/5页 with Next and Last disabled. With PageCount 0 it
            // shows 第0/0页 and disables everything.
            int current = PageCount <= 0 ? 0 : Math.Max(1, Math.Min(PageIndex, PageCount));
            _lbPage.Text = string.Format("第{0}/{1}页", current, Math.Max(PageCount, 0));
            _btnFirst.Enabled = _btnPrev.Enabled = current > 1;
            _btnNext.Enabled = _btnLast.Enabled = current < PageCount;
            // Jumping needs at least two pages.
            _tbPage.Enabled = _btnGo.Enabled = PageCount > 1;
        }

        private void BtnGo_Click(object sender, EventArgs e)
        {
            int page;
            // Empty, non-numeric or out-of-range input shows a warning, selects the text for
            // retyping and does not navigate.
            if (!int.TryParse(_tbPage.Text.Trim(), out page) || page < 1 || page > PageCount)
            {
                CommonMsgDlg.WarnDlg(string.Format("请输入1到{0}之间的页号", PageCount));
                _tbPage.SelectAll();
                _tbPage.Focus();
                return;
            }
            GoPage(page);
        }

        private void GoPage(int page)
        {
            // Out-of-range pages are dropped silently. The current page passes the check, so
            // choosing it again still raises both events.
            if (page < 1 || page > PageCount)
            {
                return;
            }
            if (BeforePageSelect != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                // The handler receives no page number. Setting Cancel leaves PageIndex and the
                // display as they were.
                BeforePageSelect(this, args);
                if (args.Cancel)
                {
                    return;
                }
            }
            // PageIndex and the display are updated before SelectPage, so its handler already sees
            // the new page.
            PageIndex = page;
            CheckPageState();
            if (SelectPage != null)
            {
                SelectPage(page);
            }
        }
    }
}
