/*
 * Shows every multi-stage deployment synchronization record in a read-only grid. The constructor
 * builds eight text columns. On Load, the records are pulled from the history manager into a list
 * and each record becomes one row. Three static helpers turn the mode, type and state enums into
 * display text, and unknown values show as empty cells.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.MultiStageDeploy
{
    /// <summary>
    /// 查看同步历史信息：列出多级部署的全部同步记录（客户端版的 SynchronizationHistoryModel），
    /// 各列文字与网页端相同。
    /// </summary>
    public class SynchronizationHistoryForm : UIControl
    {
        private readonly DataGridView _grid = new DataGridView();

        public SynchronizationHistoryForm()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // AllCells sizes each column to its widest cell, header included, so long titles or
            // server names widen the grid instead of being cut.
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            foreach (string title in new[] { "标题", "同步方式", "同步类型", "是否增量", "目标服务器", "开始时间", "结束时间", "状态" })
            {
                // Column name and header text are the same string. Row values below are added by
                // position, so this order must match the argument order of Rows.Add.
                _grid.Columns.Add(title, title);
            }
            Controls.Add(_grid);
            Size = new System.Drawing.Size(760, 420);
            Load += SynchronizationHistoryForm_Load;
        }

        private void SynchronizationHistoryForm_Load(object sender, EventArgs e)
        {
            List<SynchRecord> records = new List<SynchRecord>();
            // GetAllRecord fills the list passed in instead of returning one.
            MSDManagerFactory.GetDataManageInstance().HistoryManager.GetAllRecord(records);
            // Clearing first keeps rows from doubling if the load handler runs again.
            _grid.Rows.Clear();
            foreach (SynchRecord record in records)
            {
                // A null TargetServer shows as a blank cell instead of throwing on ToString. Both
                // times use the yyyy-MM-dd HH:mm pattern, so seconds are dropped.
                _grid.Rows.Add(record.Title,
                    ModeText(record.SynchMode),
                    TypeText(record.SynchType),
                    record.IsIncrement ? "是" : "否",
                    record.TargetServer == null ? "" : record.TargetServer.ToString(),
                    // DateTime.MinValue means "not started"; a run in progress has no end time yet.
                    record.StartTime == DateTime.MinValue ? string.Empty : record.StartTime.ToString("yyyy-MM-dd HH:mm"),
                    record.State == SynchState.Processing ? string.Empty : record.EndTime.ToString("yyyy-MM-dd HH:mm"),
                    StateText(record.State));
            }
        }

        /// <summary>
        /// Maps the two known directions to arrow text and returns an empty string for any other
        /// value; TypeText and StateText follow the same rule.
        /// </summary>
        private static string ModeText(SynchMode mode)
        {
            switch (mode)
            {
                case SynchMode.SynchOfServerToLocal:
                    return "目标—>本地";
                case SynchMode.SynchOfLocalToServer:
                    return "本地—>目标";
            }
            return "";
        }

        private static string TypeText(SynchType type)
        {
            switch (type)
            {
                case SynchType.SynchOfServerInfo:
                    return "服务器信息同步";
                case SynchType.SynchOfInfoParameter:
                    return "参数同步";
                case SynchType.SynchOfProduct:
                    return "单位同步";
                case SynchType.SynchOfData:
                    return "数据同步";
                case SynchType.SynchOfDuty:
                    return "职责同步";
                case SynchType.SynchOfEnumData:
                    return "枚举数据同步";
                case SynchType.SynchOfFormula:
                    return "公式同步";
                case SynchType.SynchOfPrint:
                    return "打印同步";
            }
            return "";
        }

        private static string StateText(SynchState state)
        {
            switch (state)
            {
                // Processing is the same state that blanks the end-time cell in the grid row.
                case SynchState.Processing:
                    return "执行中";
                case SynchState.Success:
                    return "成功";
                case SynchState.Fail:
                    return "失败";
                case SynchState.Unknow:
                    return "未知状态";
                case SynchState.ErrorSuccess:
                    return "完成但有异常";
            }
            return "";
        }
    }
}
