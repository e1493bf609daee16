/*
 * Hosts the period condition bar above the drill-down grid. The caller sets the Member properties
 * before the control loads. On Load they are copied into the condition bar and into a new
 * GatherEntityClass for the grid, which then initializes. Picking another period in the bar
 * rewrites the grid's period and reloads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    /// <summary>
    /// 财务数据穿透：时期条件（ConditionControl）在上，穿透明细表（PenetrateGrid）在下。
    /// 录入器给出单位、任务、时期、数据区域、表单和选中单元格的数据链接（GatherData），
    /// 换时期时按新时期重新取数。
    /// </summary>
    public class PenetrateQuery : UIControl
    {
        private readonly ConditionControl _condition = new ConditionControl();
        private readonly PenetrateGrid _grid = new PenetrateGrid();

        public PenetrateQuery()
        {
            _condition.Dock = DockStyle.Top;
            _grid.Dock = DockStyle.Fill;
            // The grid is added before the bar, so docking gives the bar its top strip first and
            // the grid fills what is left.
            Controls.Add(_grid);
            Controls.Add(_condition);
            Size = new System.Drawing.Size(900, 560);
            _condition.OnPeriodChanged += Condition_OnPeriodChanged;
            Load += PenetrateQuery_Load;
        }

        /// <summary>单位主键</summary>
        public string EntityKeyMember { get; set; }

        /// <summary>任务Id</summary>
        public int TaskIdMember { get; set; }

        /// <summary>时期</summary>
        public string PeriodMember { get; set; }

        /// <summary>数据区域编码</summary>
        public string DataAreaCodeMember { get; set; }

        /// <summary>表单Id</summary>
        public int FormIdMember { get; set; }

        /// <summary>是否由 EFDC 录入器调用</summary>
        public bool IsUsedByEFDC { get; set; }

        /// <summary>选中单元格：数据链接Id → 穿透项</summary>
        public Dictionary<string, List<ShowItem>> GatherData { get; set; }

        private void PenetrateQuery_Load(object sender, EventArgs e)
        {
            _condition.TaskIdMember = TaskIdMember;
            // The given period seeds the bar's default and, below, both the grid's period and its
            // one selected period.
            _condition.DefaultPeriodMember = PeriodMember;
            _grid.IsUsedByEFDC = IsUsedByEFDC;
            // Base and selected entity both start as the given unit.
            _grid.GatherEntityMember = new GatherEntityClass
            {
                TaskId = TaskIdMember,
                Period = PeriodMember,
                DataArea = DataAreaCodeMember,
                FormID = FormIdMember,
                BaseEntity = EntityKeyMember,
                SelectedEntity = EntityKeyMember,
                SelectedPeriod = new List<string> { PeriodMember },
                SamePeriodLinks = GatherData
            };
            _grid.Init();
        }

        private void Condition_OnPeriodChanged(object item, object sender, EventArgs e)
        {
            // The handler's first argument carries the picked index as a boxed int.
            int index = (int)item;
            var periods = _condition.PeriodMember;
            if (periods == null || index < 0)
            {
                return;
            }
            // The period code when the list gives codes, else the shown text.
            List<string> source = periods.Code != null && periods.Code.Count > index ? periods.Code : periods.Items;
            // Index 2 with three codes takes Code[2]; with Code null or shorter it takes Items[2],
            // and if that list is short too the grid is left unchanged.
            if (source == null || source.Count <= index)
            {
                return;
            }
            // Period and the single-item SelectedPeriod are both replaced before LoadData runs.
            _grid.GatherEntityMember.Period = source[index];
            _grid.GatherEntityMember.SelectedPeriod = new List<string> { source[index] };
            _grid.LoadData();
        }
    }
}
