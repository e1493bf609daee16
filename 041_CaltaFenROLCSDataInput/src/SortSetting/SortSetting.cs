using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.SortSetting
{
    /// <summary>
    /// 浮动区域的排序设置：用户给区域的数据链接选升序/降序和先后，确定后存为用户的排序配置
    /// （SortSetProfileProvider，形如 "表[字段]+;表[字段]-"，录入器加载数据时按它排序）。
    /// </summary>
    public class SortSetting : UIControl
    {
        private const string Ascending = "升序";
        private const string Descending = "降序";
        private const string NoSort = "不排序";

        private readonly int _formId;
        private readonly int _regionId;
        private readonly int _taskId;
        private readonly bool _useUserState;
        private readonly DataGridView _grid = new DataGridView();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        /// <param name="useUserState">true：只列出用户已保存的排序项；false：列出区域的全部数据链接</param>
        public SortSetting(int formId, int regionId, int taskId, bool useUserState)
        {
            _formId = formId;
            _regionId = regionId;
            _taskId = taskId;
            _useUserState = useUserState;

            _grid.Location = new System.Drawing.Point(12, 12);
            _grid.Size = new System.Drawing.Size(380, 260);
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.MultiSelect = false;
            DataGridViewTextBoxColumn colTitle = new DataGridViewTextBoxColumn();
            colTitle.HeaderText = "字段";
            colTitle.ReadOnly = true;
            colTitle.Width = 240;
            DataGridViewComboBoxColumn colSort = new DataGridViewComboBoxColumn();
            colSort.HeaderText = "排序方式";
            colSort.Items.AddRange(NoSort, Ascending, Descending);
            colSort.Width = 120;
            _grid.Columns.Add(colTitle);
            _grid.Columns.Add(colSort);
            Button btnUp = new Button();
            btnUp.Text = "上移";
            btnUp.Location = new System.Drawing.Point(400, 12);
            btnUp.Click += (s, e) => MoveRow(-1);
            Button btnDown = new Button();
            btnDown.Text = "下移";
            btnDown.Location = new System.Drawing.Point(400, 42);
            btnDown.Click += (s, e) => MoveRow(1);
            _btnOk.Text = "确定";
            _btnOk.Location = new System.Drawing.Point(236, 282);
            _btnOk.Click += BtnOk_Click;
            _btnCancel.Text = "取消";
            _btnCancel.Location = new System.Drawing.Point(318, 282);
            _btnCancel.Click += (s, e) => this.FormClose();
            Controls.Add(_grid);
            Controls.Add(btnUp);
            Controls.Add(btnDown);
            Controls.Add(_btnOk);
            Controls.Add(_btnCancel);
            Size = new System.Drawing.Size(488, 318);
            Load += SortSetting_Load;
        }

        private void SortSetting_Load(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _btnOk;
                ParentForm.CancelButton = _btnCancel;
            }
            // Saved items come first in their saved order and direction; the other links follow unsorted.
            List<string> added = new List<string>();
            string saved = SortSetProfileProvider.QueryProfile(CacheMgr.User.UserId, _formId, _regionId) ?? "";
            Dictionary<string, string> titles = new Dictionary<string, string>();
            IList<DataLinkDefine> links = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllLinksInRegion(_regionId);
            if (links != null)
            {
                foreach (DataLinkDefine link in links)
                {
                    if (!string.IsNullOrEmpty(link.LinkExpression) && !titles.ContainsKey(link.LinkExpression))
                    {
                        titles.Add(link.LinkExpression, string.IsNullOrEmpty(link.ObjCaption) ? link.LinkExpression : link.ObjCaption);
                    }
                }
            }
            foreach (string item in saved.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string expression = item.Substring(0, item.Length - 1);
                string title;
                AddRow(expression, titles.TryGetValue(expression, out title) ? title : expression, item.EndsWith("-") ? Descending : Ascending);
                added.Add(expression);
            }
            if (_useUserState)
            {
                return;
            }
            foreach (KeyValuePair<string, string> pair in titles)
            {
                if (!added.Contains(pair.Key))
                {
                    AddRow(pair.Key, pair.Value, NoSort);
                }
            }
        }

        private void AddRow(string expression, string title, string sort)
        {
            int index = _grid.Rows.Add(title, sort);
            _grid.Rows[index].Tag = expression;
        }

        private void MoveRow(int step)
        {
            if (_grid.CurrentRow == null)
            {
                return;
            }
            int index = _grid.CurrentRow.Index;
            int target = index + step;
            if (target < 0 || target >= _grid.Rows.Count)
            {
                return;
            }
            DataGridViewRow row = _grid.Rows[index];
            _grid.Rows.RemoveAt(index);
            _grid.Rows.Insert(target, row);
            _grid.CurrentCell = row.Cells[0];
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            List<string> items = new List<string>();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                string sort = Convert.ToString(row.Cells[1].Value);
                if (sort == Ascending || sort == Descending)
                {
                    items.Add(row.Tag + (sort == Descending ? "-" : "+"));
                }
            }
            if (items.Count > 0)
            {
                SortSetProfileProvider.SaveProfile(CacheMgr.User.UserId, _formId, _regionId, string.Join(";", items));
            }
            else
            {
                SortSetProfileProvider.DeleteProfile(CacheMgr.User.UserId, _formId, _regionId);
            }
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
        }
    }
}
