/*
 * Supplies the lazily loaded tree of form groups for a form-selection control. Each request for a
 * node yields tree items for that node's child groups, followed by a DataItem.ON_SUCCESS marker. A
 * MsgInitFormTree message stores the task id, the domain id and the external-source settings in
 * Domain.UserState, then asks the client to reload, so every later request takes its settings from
 * that shared state. Groups come from DataCheckRunTimeAuthority or, when the external flag is set,
 * from the implementation FormChooseService returns for the stored module title. That
 * implementation receives this object as its parameter source.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
	/// <summary>
	/// 系统运行窗体树数据集
	/// </summary>
	[ModelAttribute()]
	public class FormTreeDataSet : WebTreeDataSet, IFormChooseParam
	{
		#region 常量

		/// <summary>
		/// 任务Id
		/// </summary>
		public const string TaskIdString = "FormChooseTaskId";

		/// <summary>
		/// 域Id
		/// </summary>
		public const string DomainIdString = "DomainId";

        /// <summary>
        /// 通过外部方法获取相关窗体信息
        /// </summary>
        public const string IsGetFormDefinesByOut = "IsGetFormDefinesByOut";

        /// <summary>
        /// 访问窗体选择控件模块名
        /// </summary>
        public const string CallFormChooseModuleTitle = "CallFormChooseTitle";

		#endregion

		/// <summary>
		/// 系统运行窗体树数据集构造函数
		/// </summary>
		public FormTreeDataSet(string name, ScopeCode scope)
			: base(name, scope)
		{
		}

		/// <summary>
		/// 根据窗体组得到节点
		/// </summary>
		protected TreeItem GetTreeItemByFormGroup(FormGroup formGroup, bool IsOpen)
		{
			if (formGroup == null)
			{
				return null;
			}

			// The group ID as text becomes the node key; child requests convert ParentId back with
			// Convert.ToInt32, so keys are expected to be numeric.
			TreeItem item = new TreeItem(formGroup.ID.ToString(),
										 formGroup.Title,
										 false);

			item.Tag = formGroup.Title;

			item.ToolTip = formGroup.Title;

			// The expander flag is decided by fetching the children now, so each built item costs
			// one extra child-group lookup, using the same external or internal source as the
			// listing.
			IList<FormGroup> childFormGroups = GetChildFormGroup(formGroup.ID);

			if (childFormGroups == null || childFormGroups.Count == 0)
			{
				item.HasChildren = false;
			}
			else
			{
				item.HasChildren = true;
			}

			return item;
		}

        /// <summary>
        /// True only when both the flag key and the module-title key are in UserState and the flag
        /// converts to true; a true flag with no title gives false.
        /// </summary>
        bool IsGetFormDataByOut
        {
            get
            {
                object getFormDataByoutValue = null;

                if (Domain.UserState.TryGetValue(IsGetFormDefinesByOut, out getFormDataByoutValue))
                {
                    if (Domain.UserState.ContainsKey(CallFormChooseModuleTitle))
                    {
                        return Convert.ToBoolean(getFormDataByoutValue);
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }

		/// <summary>
		/// 得到分组信息
		/// </summary>
		/// <param name="groupId"></param>
		/// <returns></returns>
		private IList<FormGroup> GetChildFormGroup(int groupId)
		{
			//说明是通过外部接口获取窗体信息
			if (IsGetFormDataByOut)
			{
                // IsGetFormDataByOut has already confirmed the title key exists, so this lookup
                // follows from that check.
                string formChooseTitle = Domain.UserState[CallFormChooseModuleTitle].ToString();

                // A negative id asks for the task's top-level groups by TaskId instead of a
                // group's children; for example, -7 returns the root groups of the stored task,
                // not the children of group 7.
                if (groupId < 0)
                {
                    groupId = -groupId;
                    return FormChooseService.GetFormChooseImpl(formChooseTitle, this).GetAllRootFormGroupInTask(TaskId);
                }

                return FormChooseService.GetFormChooseImpl(formChooseTitle, this).GetFormGroupByGroup(groupId);
			}

            if (groupId < 0)
            {
                groupId = -groupId;
                // The internal source needs DomainIdString in UserState, which OnInitFormTree
                // stores.
                return DataCheckRunTimeAuthority.GetAllRootFormGroupByTask(TaskId, Context, Domain.UserState[DomainIdString].ToString());
            }

            return DataCheckRunTimeAuthority.GetChildFormGroupInGroup(groupId,
                                                                       Context, Domain.UserState[DomainIdString].ToString());
		}

        private IEnumerable<ResultData> BuildTreeByOut(string parentId)
        {
            // As an iterator, this yields nothing at all when external mode is off.
            if (!IsGetFormDataByOut)
            {
                yield break;
            }

            string formChooseTitle = Domain.UserState[CallFormChooseModuleTitle].ToString();

            // An empty parent is the root request: the task's own group becomes the single top
            // node, or only ON_SUCCESS is yielded when the implementation returns none.
            if (string.IsNullOrEmpty(parentId))
            {
                FormGroup group = FormChooseService.GetFormChooseImpl(formChooseTitle, this).GetFormTaskGroup();

                if (group == null)
                {
                    yield return DataItem.ON_SUCCESS;
                    yield break;
                }

                TreeItem treeItem = GetTreeItemByFormGroup(group, false);
                yield return treeItem;
                yield break;
            }
            
            // Convert.ToInt32 throws FormatException for non-numeric parent text.
            int id = Convert.ToInt32(parentId);
            IList<FormGroup> list = null;
            if (id < 0)
            {
                id = -id;
                list = FormChooseService.GetFormChooseImpl(formChooseTitle, this).GetAllRootFormGroupInTask(TaskId);
            }
            else
            {
                list = FormChooseService.GetFormChooseImpl(formChooseTitle, this).GetFormGroupByGroup(id);
            }

            if (list == null || list.Count == 0)
            {
                yield return DataItem.ON_SUCCESS;
                yield break;
            }

            foreach (FormGroup formGroup in list)
            {
                TreeItem treeItem = GetTreeItemByFormGroup(formGroup, false);
                yield return treeItem;
            }
        }

		/// <summary>
		/// 初始化
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<ResultData> GetScriptObjects()
		{
            if (IsGetFormDataByOut)
            {
                string parentId = ParentId;
                IEnumerable<ResultData> enumGetTreeViewFormData = BuildTreeByOut(parentId);

                if (enumGetTreeViewFormData == null)
                {
                    yield return DataItem.ON_SUCCESS;
                }
                else
                {
                    foreach (ResultData resultData in enumGetTreeViewFormData)
                    {
                        yield return resultData;
                    }
                }

                // The marker is appended after the delegated items; the empty-result branches of
                // BuildTreeByOut already yield one, so the client can receive it twice.
                yield return DataItem.ON_SUCCESS;
                
                yield break;
            }

			object taskId = null;
			object domainId = null;

			// In internal mode the task group is emitted only when both TaskId and DomainId are in
			// UserState; if either is missing, a root request yields just ON_SUCCESS.
			if (string.IsNullOrEmpty(ParentId)
				&& Domain.UserState.TryGetValue(TaskIdString, out taskId)
                && Domain.UserState.TryGetValue(DomainIdString, out domainId))
			{
				FormGroup formTaskGroup = DataCheckRunTimeAuthority.GetFormTaskGroup(Convert.ToInt32(taskId), Context,
																						 domainId.ToString());

				if (formTaskGroup == null)
				{
					yield return DataItem.ON_SUCCESS;
					yield break;
				}

				TreeItem treeItem = GetTreeItemByFormGroup(formTaskGroup, false);

				yield return treeItem;
			}

			// Root requests stop here, so a root listing is at most the task group plus the
			// marker.
			if (string.IsNullOrEmpty(ParentId))
			{
				yield return DataItem.ON_SUCCESS;

				yield break;
			}

			IList<FormGroup> formGroup = GetChildFormGroup(Convert.ToInt32(ParentId));

			if (formGroup == null || formGroup.Count == 0)
			{
				yield return DataItem.ON_SUCCESS;

				yield break;
			}

			foreach (FormGroup group in formGroup)
			{
				TreeItem treeItem = GetTreeItemByFormGroup(group, false);

				yield return treeItem;
			}

			yield return DataItem.ON_SUCCESS;
		}

		/// <summary>
		/// 加载
		/// </summary>
		/// <param name="context"></param>
		public override void OnLoad(System.Web.HttpContext context)
		{
			// Registering here lets OnInitFormTree run whenever the client sends MsgInitFormTree.
			Register<MsgInitFormTree>(OnInitFormTree);
		}

		/// <summary>
		/// 初始化窗体Tree
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="msg"></param>
		protected void OnInitFormTree(object sender, MsgInitFormTree msg)
		{
            // State is written before the Reload script is set, so the requests triggered by the
            // reload see the new task and flags.
            Domain.UserState[IsGetFormDefinesByOut] = msg.IsGetFormDefineByOut;
            Domain.UserState[CallFormChooseModuleTitle] = msg.CallFormChooseModuleTitle;
			Domain.UserState[TaskIdString] = msg.TaskId;
			// The domain id is this model's own Domain.Id, not a value from the message.
			Domain.UserState[DomainIdString] = Domain.Id;

			Provider.EvalScript = new CaltaFen.ROL.UI.Controls.Data.WebDataSet.Reload();
		}

		/// <summary>
		/// 窗体选择控件域
		/// </summary>
		public ModelDomain FormChooseDomain
		{
			get
			{
				// Together with RolContext and TaskId, this exposes the model's state to the
				// external implementation, because GetFormChooseImpl receives this object.
				return Domain;
			}
		}

		/// <summary>
		/// 上下文，用于数据访问
		/// </summary>
		public IContext RolContext
		{
			get
			{
				return Context;
			}
		}

		/// <summary>
		/// 任务Id
		/// </summary>
		public int TaskId
		{
			get
			{
				// The value is read from UserState on every call; for example, a stored "12" or 12
				// gives 12.
				return Convert.ToInt32(Domain.UserState[TaskIdString]);
			}
		}
	}
}
