/*
 * Server-side model that answers two actions by reading and writing Provider entries. Both actions
 * compare the form IDs of the task in CurTaskId with the form IDs stored in the CFS table list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.Gather.CS
{
	/// <summary>
	/// 节点汇总窗口（046 NodeGatherCtrl 的 NodeGatherHelperNModel）的服务端模型。合并基础表是 027 合并体系的
	/// 可合并表（CFS_CldTableList）所列的表单：CheckCFSTable 看任务 CurTaskId 的表单中有没有，有时窗口显示
	/// "汇总合并基础表"；不汇总它们时，GetCFSFormList 从 GatherFormIdList（以 ; 分隔，空为任务的全部表单）中去掉它们。
	/// </summary>
	public class NodeGatherHelperModel : Model
	{
		public override void Action(string name)
		{
			switch (name)
			{
				case "CheckCFSTable":
					List<int> cfsForms = CfsForms();
					// True when any of the task's forms appears in that list.
					Provider["ShowGatherCfsTable"] = TaskForms().Any(cfsForms.Contains);
					break;
				case "GetCFSFormList":
					List<int> excluded = CfsForms();
					string list = (string)Provider["GatherFormIdList"];
					IEnumerable<int> forms = string.IsNullOrEmpty(list) ? TaskForms()
						: list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
					// Example: "3;5;7" with 5 in the list becomes "3;7". An empty setting becomes
					// every task form except the listed ones.
					Provider["GatherFormIdList"] = string.Join(";", forms.Where(f => !excluded.Contains(f)));
					break;
			}
		}

		private IEnumerable<int> TaskForms()
		{
			return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
				.QueryAllFormDefinesByTask(Convert.ToInt32(Provider["CurTaskId"])).Select(f => f.ID);
		}

		private static List<int> CfsForms()
		{
			// Reads every row of the table list, so the result holds all listed form IDs, not only
			// those of the current task.
			return DaoQuery.Query("select " + CfsTableFieldConst.CTL_FM_ID + " from " + CfsTableFieldConst.CldTableListTableName,
				r => DaoQuery.Int(r, CfsTableFieldConst.CTL_FM_ID));
		}
	}
}
