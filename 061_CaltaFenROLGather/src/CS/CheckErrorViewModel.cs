/*
 * Serves one page of the check errors recorded for a gather task. On the GetCheckError action it
 * reads the task id and a PageInfo object from Provider and fetches every error item for the task
 * through GatherMgr. It then updates PageInfo.PageCount in place and writes the current page's
 * slice back to Provider under CheckErrors. Provider must already hold GatherTaskId and a PageInfo
 * with a positive PageSize before Action is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.UIHelper.ReportViewInstance;

namespace CaltaFen.ROL.Gather.CS
{
	public class CheckErrorViewModel : Model
	{
		[Serializable]
		public class PageInfo
		{
			public Int32 CurPage;
			public Int32 PageCount;
			public Int32 PageSize;
		}

		public class ModelConst
		{
			public const String ModelName = "CheckErrorViewNModel";
			public const String ModelType = "CheckErrorViewTModel";
			public const String ActionShowError = "ActionShowError";
			public const String ActionCheck = "Check";
			public const String ActionGetCheckError = "GetCheckError";
			public const String ActionCheckUpload = "CheckTargetUploaded";
		}
		public class ProviderConst
		{
			public const String GatherTaskId = "GatherTaskId";
			public const String CheckErrors = "CheckErrors";
			public const String PageInfo = "PageInfo";
			public const String ActionResult = "ActionResult";
		}

		/// <summary>
		/// Any other action name falls through and leaves Provider unchanged.
		/// </summary>
		public override void Action(String name)
		{
			switch (name)
			{
				case ModelConst.ActionGetCheckError:
					ShowCheckError();
					break;
			}
		}

		private void ShowCheckError() 
		{
			PageInfo pageInfo = (PageInfo)this.Provider[ProviderConst.PageInfo];
			Int32 taskId = Int32.Parse(Provider[ProviderConst.GatherTaskId].ToString());
			List<CheckErrorItem> datas = GatherMgr.GetErrorItem(Context, taskId);
			List<CheckErrorItem> newDatas = new List<CheckErrorItem>();
			// PageCount is never below 1, and a partial last page counts. For example, 45 errors with
			// a page size of 20 give 3 pages.
			pageInfo.PageCount = Math.Max(1, (datas.Count + pageInfo.PageSize - 1) / pageInfo.PageSize);
			// With more errors than fit on one page, page CurPage is cut out, and a CurPage of
			// zero or less starts at the first item. For example, CurPage 3 with PageSize 20 over
			// 45 errors gives begin 40 and copies items 40 to 44. With no errors neither branch
			// runs, and an empty list is stored.
			if (datas.Count > 0 && datas.Count > pageInfo.PageSize)
			{
				int begin = 0;
				if (pageInfo.CurPage > 0) { begin = (pageInfo.CurPage - 1) * pageInfo.PageSize; }
				for (int i = begin; i < datas.Count && i < begin + pageInfo.PageSize; i++)
				{
					newDatas.Add(datas[i]);
				}
			}
			else if (datas.Count > 0 && datas.Count <= pageInfo.PageSize)
			{
				for (int i = 0; i < datas.Count; i++)
				{
					newDatas.Add(datas[i]);
				}
			}
			this.Provider[ProviderConst.CheckErrors] = newDatas;
		}
	}
}
