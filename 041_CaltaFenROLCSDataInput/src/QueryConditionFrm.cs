using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 查询条件：在任务、时期、数据分区的实体树上选单位，确定后 EntityKeyValue 为所选单位（主键 - 名称）。
    /// </summary>
    public class QueryConditionFrm : UIControl
    {
        private readonly EntitySelect entitySelect;

        /// <summary>选中的单位：主键 - 名称；未确定时为 null</summary>
        public Dictionary<string, string> EntityKeyValue { get; private set; }

        public QueryConditionFrm(int taskId, string period, string dataAreaCode)
        {
            entitySelect = new EntitySelect
            {
                Dock = DockStyle.Fill,
                Name = "entitySelect",
                TaskIdMember = taskId,
                PeriodStrMember = period,
                DataAreaCodeMember = dataAreaCode
            };
            entitySelect.SetParentWindow(this);
            Button btnOK = new Button { Text = "确定" };
            Button btnCancel = new Button { Text = "取消" };
            btnOK.Click += (sender, e) =>
            {
                EntityKeyValue = entitySelect.SelectedEntities;
                FormClose(DialogResult.OK);
            };
            btnCancel.Click += (sender, e) => FormClose(DialogResult.Cancel);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(entitySelect);
            Controls.Add(buttons);
            Size = new System.Drawing.Size(560, 400);
        }
    }
}
