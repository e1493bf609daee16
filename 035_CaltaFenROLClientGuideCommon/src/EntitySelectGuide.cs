/*
 * Wraps a single EntitySelect that fills the step and exposes its task, period, organisation code
 * and entity view as plain properties. Each property reads and writes straight through to the
 * control's members. Callers set those properties and then call Reload, which first drops any
 * previous selection. This keeps entities chosen under old settings from carrying over into the
 * new list.
 */
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    /// 向导中选择实体的一步：任务、期间、组织机构（或实体视图）的实体选择。
    /// 选中的实体由 entitySelect 的 SelectedEntityKeyDatasMember 读出。
    /// </summary>
    public class EntitySelectGuide : UIControl
    {
        /// <summary>
        /// 实体选择
        /// </summary>
        public readonly EntitySelect entitySelect;

        public EntitySelectGuide()
        {
            entitySelect = new EntitySelect { Dock = DockStyle.Fill, Name = "entitySelect" };
            Controls.Add(entitySelect);
            entitySelect.SetParentWindow(this);
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId
        {
            get { return entitySelect.TaskIdMember; }
            set { entitySelect.TaskIdMember = value; }
        }

        /// <summary>
        /// 期间
        /// </summary>
        public string PeriodStr
        {
            get { return entitySelect.PeriodStrMember; }
            set { entitySelect.PeriodStrMember = value; }
        }

        /// <summary>
        /// 组织机构编码
        /// </summary>
        public string DataArea
        {
            get { return entitySelect.DataAreaCodeMember; }
            set { entitySelect.DataAreaCodeMember = value; }
        }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public int EntityViewId
        {
            get { return entitySelect.EntityViewIdMember; }
            set { entitySelect.EntityViewIdMember = value; }
        }

        /// <summary>
        /// 按当前的任务、期间、组织机构重新加载实体选择
        /// </summary>
        public void Reload()
        {
            // Because this is cleared before Reload, SelectedEntityKeyDatasMember reads null until
            // the user picks again.
            entitySelect.SelectedEntityKeyDatasMember = null;
            entitySelect.Reload();
        }
    }
}
