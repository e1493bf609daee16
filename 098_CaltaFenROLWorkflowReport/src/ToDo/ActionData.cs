/*
 * Serializable pair of an action id and whether that action is usable.
 */
using System;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
	/// <summary>
	/// 操作
	/// </summary>
	[Serializable]
	public class ActionData
	{
		public int ActionId { get; set; }
		public bool Usable { get; set; }

		public ActionData()
		{
		}

		public ActionData(int actionId, bool usable)
		{
			this.ActionId = actionId;
			this.Usable = usable;
		}


	}
}
