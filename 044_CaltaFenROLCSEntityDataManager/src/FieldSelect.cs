/*
 * A user control that shows a storage table's fields as a checked list and reports the IDs of the
 * checked ones. The constructor builds the list and a "select all" box, binds this control's
 * TableId and FieldItems properties to model items through a ProviderSource, and registers the
 * model definition. On Load the control clears FieldItems and runs the model's init action. It
 * then fills the list from whatever FieldItems holds afterwards. FieldIds is read later and
 * reflects the check state at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.UI.EntityTree.CS.EntityManage;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    /// <summary>
    /// 选择存储表的属性（字段）：列出服务器字段选择模型（ModelNFieldSelect）给出的表字段（表类型的字段除外），
    /// 勾选的字段的ID由 FieldIds 读出。
    /// </summary>
    public class FieldSelect : UIControl
    {
        /// <summary>
        /// 字段选择模型（ModelTFieldSelect）的数据项：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            public int TableId { get; set; }
            public List<FieldSelectItem> FieldItems { get; set; }
        }

        private readonly CheckedListBox _lstFields;
        private readonly CheckBox _chkAll;

        public FieldSelect()
        {
            _lstFields = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false, Name = "lstFields" };
            _chkAll = new CheckBox { Text = "全选", Dock = DockStyle.Top, Name = "chkAll" };
            Controls.Add(_lstFields);
            // WinForms docks controls from the last added backwards, so _chkAll, added last, takes
            // the top strip first and _lstFields fills what remains.
            Controls.Add(_chkAll);
            // Toggling "select all" forces every listed item to its state, but checking items one
            // by one never updates this box.
            _chkAll.CheckedChanged += (s, e) =>
            {
                for (int i = 0; i < _lstFields.Items.Count; i++)
                {
                    _lstFields.SetItemChecked(i, _chkAll.Checked);
                }
            };
            Load += FieldSelect_Load;

            var provider = new ProviderSource();
            // Each binding pairs a model item name with a property of this control by its member
            // name, so "TableId" and "FieldItems" must match the property names declared below.
            AddBinding(provider, EntityManageConst.FieldSelectConst.TableId, "TableId");
            AddBinding(provider, EntityManageConst.FieldSelectConst.FieldItems, "FieldItems");
            var modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine.Name = EntityManageConst.FieldSelectConst.ModelName;
            modelDefine.ModelType = EntityManageConst.FieldSelectConst.ModelType;
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.Provider = provider;
            modelDefine.IsPostBack = false;
            Models.Add(modelDefine);
        }

        /// <summary>
        /// All bindings target this control; the name is the model's item and the member is the
        /// property read or written.
        /// </summary>
        private void AddBinding(ProviderSource provider, string name, string member)
        {
            var binding = new PropertyBinding();
            binding.Control = this;
            binding.Member = member;
            binding.Name = name;
            provider.Bindings.Add(binding);
        }

        /// <summary>
        /// 存储表ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 模型给出的字段
        /// </summary>
        [Browsable(false)]
        public List<FieldSelectItem> FieldItems { get; set; }

        /// <summary>
        /// 勾选的字段的ID
        /// </summary>
        [Browsable(false)]
        public List<int> FieldIds
        {
            get
            {
                List<int> ids = new List<int>();
                // Walks the checked items in list order and converts each item's Gid to int. With
                // nothing checked, it returns an empty list.
                foreach (FieldSelectItem item in _lstFields.CheckedItems)
                {
                    ids.Add(Convert.ToInt32(item.Gid));
                }
                return ids;
            }
        }

        private void FieldSelect_Load(object sender, EventArgs e)
        {
            // Cleared before the init action, so a list from an earlier load is not shown again
            // when the action leaves FieldItems unset.
            FieldItems = null;
            Action(EntityManageConst.FieldSelectConst.ModelName + "." + EntityManageConst.FieldSelectConst.ActionInit);
            // The list is emptied first; if FieldItems is still null after the action, the control
            // shows no fields.
            _lstFields.Items.Clear();
            if (FieldItems != null)
            {
                foreach (FieldSelectItem item in FieldItems)
                {
                    _lstFields.Items.Add(item);
                }
            }
        }
    }
}
