/*
 * View contract for manual consolidation: four events flow from the form to its subscribers, each
 * but the first with its own argument type, and one method pushes text back.
 */
using System;
using CaltaFen.ROL.Client.CFS.Presentation.CttSI;

namespace CaltaFen.ROL.Client.CFS.Presentation.View
{
    /// <summary>
    /// 手工合并界面：选规则组、选单位版本、计算/取消计算、选中单位时的事件，以及显示信息
    /// </summary>
    public interface IManualCttView
    {
        event EventHandler AllRuleGroupSelected;

        event EventHandler<CompVersionSelectedArgs> CompanyVersionChanged;

        event EventHandler<CalculateEventArgs> Calculate;

        event EventHandler<CompanyTreeNodeEventArgs> TreeNodeSelected;

        /// <summary>
        /// 在界面上显示信息，一项一行
        /// </summary>
        void SetMsgInfoToForm(params string[] msg);
    }
}
