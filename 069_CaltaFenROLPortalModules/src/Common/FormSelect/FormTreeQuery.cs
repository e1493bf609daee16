/*
 * Builds the nodes of a multi-choice form-selection tree from run-time view definitions, in one of
 * two modes read from Domain.UserState: a preset list of form IDs, or a task ID whose form groups
 * define the tree. Group nodes are keyed by the negated group ID and form nodes by the positive
 * form ID, so the sign of a key tells the two apart. GetDirChilds does the lookup for one level;
 * GetAllChilds, GetDirChildsKey and GetAllNodes are built on it, while GetSingleNode and the key
 * methods resolve nodes and keys on their own. SelectedNodes is shared state that decides which
 * nodes are given State 2, and GetMatchPath switches titles to search mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
	/// <summary>
	/// 从任务和表单定义的关系获取表单树节点的数据
	/// </summary>
	public class FormTreeQuery : ITreeDBQuery
	{
		/// <summary>
		/// Set by GetMatchPath and never cleared, so once a search has run, every later MTreeItems
		/// call builds titles with GetFormTitleBySearch.
		/// </summary>
		protected bool IsSearche = false;

		/// <summary>
		/// Its UserState supplies the task ID and the preset form-ID string that every query method
		/// here reads to choose its mode.
		/// </summary>
		protected readonly ModelDomain Domain;

		protected readonly IContext Context;

		/// <summary>
		/// 需要过滤掉的表单类型
		/// </summary>
		protected virtual IList<FormType> FilterFormType
		{
			get
			{
				// A new empty list is returned on each read, so the base class filters out no form
				// type; subclasses override this to exclude types.
				return new List<FormType>();
			}
		}

		/// <summary>
		/// A null defSelectNodes is replaced by an empty set, so SelectedNodes is never null after
		/// construction.
		/// </summary>
		public FormTreeQuery(IContext context, ModelDomain domain,
			HashSet<string> defSelectNodes)
		{
			this.Context = context;
			this.Domain = domain;

			this.SelectedNodes = defSelectNodes ?? new HashSet<string>();

		}

		#region ITreeDBQuery 成员

		/// <summary>
		/// Form IDs as strings; a form whose ID is in this set is given State 2, and a group is
		/// given State 2 when all of its counted forms are in it.
		/// </summary>
		public HashSet<string> SelectedNodes
		{
			get;
			set;
		}

		#region 查询

		/// <summary>
		/// Returns the direct children of a node. An empty parentKey means the root; otherwise
		/// parentKey is a group key, for example "-5" for group 5.
		/// </summary>
		public virtual ICollection<MTreeItem> GetDirChilds(string parentKey)
		{
            // Without a task ID entry the tree is a single item with no key and no children;
            // GetDirChildsKey and GetAllChilds skip such keyless items.
            if (!Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeTaskId))
            {
                return new List<MTreeItem>() { new MTreeItem() { HasChildren = false } };
            }

			IRunTimeViewController rvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            if (string.IsNullOrEmpty(parentKey))
            {
				// With a non-empty preset list, the root shows the groups that hold the preset
				// forms, not the task's root groups.
				if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) 
					&&  Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null 
					&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
				{	//根目录且存在初始化选择的表单
					return this.ShowFormGroupByInitForms(rvc, FormTreeWithSearchService.GetFormIds(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()));
				}
				int taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
				// A task ID of 0 falls through to the placeholder item returned at the end.
				if (taskId != 0)
				{	//获取根目录下的表单分组	需要根据任务id进行查询
					IList<FormGroup> rootGroup = rvc.QueryRootGroupsByTask(taskId);
                    return ShowFormGroupByTask(rootGroup, rvc);
                }
            }
            else
            {	//获取子目录
                // Group keys are negated IDs, so "-5" gives pid 5.
                int pid = -Convert.ToInt32(parentKey);
				if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) 
					&&  Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null 
					&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
				{	//存在初始化选择的表单			下级目录中获取到的都是需要展示的内容
					// In preset mode a group's children are only its forms, filtered to the preset
					// list; subgroups are not shown.
					return this.MTreeItems(rvc, pid, true);
				}

                IList<FormGroup> childGroups = rvc.GetChildFormGroups(pid);
                // A group with subgroups shows them, along with any forms placed directly in it
                // (see ShowFormGroupByTask); a group with no subgroups shows its forms.
                if (childGroups.Count > 0)
                {	//仍然有子级分组
                    return ShowFormGroupByTask(childGroups, rvc);
                }
                else
                {	//显示表单
                    return this.MTreeItems(rvc, pid, false);
                }
            }

			return new List<MTreeItem>() { new MTreeItem() { HasChildren = false } };
		}

		/// <summary>
		/// 转义初始化表单组下的表单查询数据
		/// </summary>
		/// <param name="formIdInts">初始化表单组</param>
		/// <returns></returns>
		protected virtual ICollection<MTreeItem> ShowFormGroupByInitForms(IRunTimeViewController controller, List<int> formIdInts)
		{
			// Keyed by group ID, so forms that share a parent group yield one group node.
			Dictionary<int, FormGroup> dicGroup = new Dictionary<int, FormGroup>();
			foreach (var formId in formIdInts)
			{
				FormDefine fd = controller.QueryFormById(formId);
				if (fd == null)
				{
					// Every preset ID must name an existing form that belongs to at least one
					// group; otherwise the whole lookup throws.
					throw new ArgumentException(string.Format("表单【{0}】不存在！", formId));
				}
				IList<FormGroup> formGroups = controller.GetFormGroupsByFormId(formId);
				if (formGroups == null || formGroups.Count == 0)
				{
					throw new ROLDataException(string.Format("表单【{0}】不在任何表单分组下", formId));
				}
				//获取当前表单的最近的父表单分组
				int pos = 0;
				// Takes the group with the largest ID among the form's groups; on equal IDs the
				// first one wins. For groups with IDs 3, 8 and 5, pos ends at 1 and group 8 is
				// used.
				int maxId = formGroups[0].ID;
				int tempPos = 0;
				foreach (var tempFormGroup in formGroups)
				{
					if (tempFormGroup.ID > maxId)
					{
						maxId = tempFormGroup.ID;
						pos = tempPos;
					}
					tempPos++;
				}
				FormGroup parentFormGroup = formGroups[pos];
				if (!dicGroup.ContainsKey(parentFormGroup.ID))
				{
					dicGroup[parentFormGroup.ID] = parentFormGroup;
				}
			}
			// All preset IDs are passed, so each group's state counts only those preset forms that
			// it contains.
			return this.GetFormGroupSelectState(controller, dicGroup, formIdInts);
		}

        /// <summary>
        /// 通过任务获取的初始化表单组数据
        /// </summary>
        /// <param name="formGroups"></param>
        /// <returns></returns>
		private ICollection<MTreeItem> ShowFormGroupByTask(IList<FormGroup> formGroups, IRunTimeViewController controller)
        {
			// Groups with no forms, or with only forms of filtered types, are dropped; the forms
			// of the kept groups become the set used to compute each group's state.
			Dictionary<int, FormGroup> dicGroup = new Dictionary<int, FormGroup>();
			List<int> initForms = new List<int>();
			foreach (FormGroup fg in formGroups)
			{
				IList<FormDefine> formDefines = controller.GetAllFormsInGroup(fg.ID, true);
				if (formDefines.Count == 0)
				{	//表单组下没有表单
					continue;
				}
				formDefines = FilterFormByType(formDefines);
				if (formDefines.Count == 0)
				{
					continue;
				}
				foreach (var fd in formDefines)
				{
					initForms.Add(fd.ID);
				}
				dicGroup.Add(fg.ID, fg);
			}
			
            ICollection<MTreeItem> treeItems = this.GetFormGroupSelectState(controller, dicGroup, initForms);
            IList<FormDefine> tempForms = new List<FormDefine>();
			//可能是由于子集没有表单，但是存在临时表单
			if (formGroups.Count > 0 && formGroups[0].ParentID != 0)
			{
				tempForms = controller.GetAllFormsInGroup(formGroups[0].ParentID);
			}
			if (tempForms.Count == 0)
			{
				return treeItems;
			}
			else
			{
				ICollection<MTreeItem> list = new List<MTreeItem>();
				foreach (var tempFormDefine in tempForms)
				{
					// Only forms already in SelectedNodes get State 2; all others get 0.
					var state = 0;
					if (SelectedNodes.Contains(tempFormDefine.ID.ToString()))
					{
						state = 2;
					}
					list.Add(new MTreeItem(tempFormDefine.ID.ToString(), tempFormDefine.Title, false)
					{
						State = state
					});
				}
				foreach (var treeItem in treeItems)
				{
					list.Add(treeItem);
				}
				return list;
			}
        }

		protected IList<FormDefine> FilterFormByType(IList<FormDefine> formDefines)
		{
			// An empty FilterFormType returns the input list itself, not a copy.
			if (FilterFormType.Count == 0)
			{
				return formDefines;
			}
			IList<FormDefine> itr = new List<FormDefine>();
			foreach (var formDefine in formDefines)
			{
				bool isFilter = false;
				// The loop does not stop at the first match; any matching type excludes the form.
				foreach (var formType in FilterFormType)
				{
					if (formDefine.FormType == formType)
					{
						isFilter = true;
					}
				}
				if (!isFilter)
				{
					itr.Add(formDefine);
				}
			}
			return itr;
		}

		
		private ICollection<MTreeItem> GetFormGroupSelectState(IRunTimeViewController controller, Dictionary<int, FormGroup> dicGroup, 
			IEnumerable<int> initForms)
		{
			// Both arguments must be non-null; empty collections are allowed and give an empty
			// result or groups with no counted forms.
			if (dicGroup == null)
			{
				throw new ArgumentNullException("dicGroup", "获取表单分组显示状态时，传入的表达分组为null！");
			}
			if (initForms == null)
			{
				throw new ArgumentNullException("initForms", "获取表单分组显示状态时，传入的初始化表单为null！");
			}
			ICollection<MTreeItem> treeItems = new List<MTreeItem>();
			HashSet<int> hsInitFormIds = new HashSet<int>(initForms);
			foreach (var kv in dicGroup)
			{
				// For each group only the forms that are also in initForms count. A group with
				// none of them has count 0 equal to a list size of 0, so it still gets State 2.
				IList<FormDefine> formDefines = controller.GetAllFormsInGroup(kv.Value.ID, true);
                List<int> initFormIds = new List<int>();
				foreach (var formDefine in formDefines)
				{
					if (hsInitFormIds.Contains(formDefine.ID))
					{
						initFormIds.Add(formDefine.ID);
					}
				}
                int state = 0;
				int count = 0;
				foreach (var formId in initFormIds)
				{
					if (SelectedNodes.Contains(formId.ToString()))
					{
						count++;
					}
				}
				// Example: group forms 1, 2 and 3, all in initForms, with SelectedNodes {"1","2"}
				// gives count 2 of 3, so State stays 0; adding "3" makes it 2.
				if (count == initFormIds.Count)
				{
					state = 2;
				}

                // Group nodes are keyed by the negated ID and always flagged as having children.
                treeItems.Add(new MTreeItem((-kv.Value.ID).ToString(), kv.Value.Title, true)
                {
					State = state,
                });
			}
			return treeItems;
		}

        /// <summary>
        /// 显示某一个分组下的表单
        /// </summary>
        /// <param name="groupid">分组</param>
        /// <param name="isInitForms">是否只显示初始化选择的表单</param>
        /// <returns></returns>
        private ICollection<MTreeItem> MTreeItems(IRunTimeViewController controller, int groupid, bool isInitForms)
        {
            // This overload is called without the extra flag used elsewhere; in preset mode its
            // result is further narrowed to the preset IDs.
            IList<FormDefine> formDefines = controller.GetAllFormsInGroup(groupid);
			if (isInitForms)
			{
				List<int> ids = FormTreeWithSearchService.GetFormIds(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
				HashSet<int> hashIds = new HashSet<int>(ids);
				List<FormDefine> defines = new List<FormDefine>(ids.Count);
				foreach (var define in formDefines)
				{
					if (hashIds.Contains(define.ID))
					{
						defines.Add(define);
					}
				}
				formDefines = defines;
			}
            ICollection<MTreeItem> treeItems = new List<MTreeItem>();
            foreach (var define in formDefines)
            {
				// When nothing is selected the State property is left at the MTreeItem default;
				// otherwise it is set to 0 or 2.
				if (this.SelectedNodes.Count != 0)
				{
					int state = 0;
					if (this.SelectedNodes.Contains(define.ID.ToString()))
					{
						state = 2;
					}

					string title = IsSearche ? this.GetFormTitleBySearch(define) : define.Title;
					treeItems.Add(new MTreeItem(define.ID.ToString(), title, false)
					{
						State = state,
					});
				}
				else
					{
						string title = IsSearche ? this.GetFormTitleBySearch(define) : define.Title;
						treeItems.Add(new MTreeItem(define.ID.ToString(), title, false));
					}
            }
            return treeItems;
        }

		/// <summary>
		/// Builds one node from its key, including its ParentId where a parent exists. A negative
		/// key is a group and a positive key is a form; Convert.ToInt32 throws on text that is not
		/// a number.
		/// </summary>
		public virtual MTreeItem GetSingleNode(string key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			IRunTimeViewController rvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            int intKey = Convert.ToInt32(key);
			string title;
			if (intKey < 0)
			{	//表单分组
				FormGroup fg = rvc.QueryFormGroup(-intKey);
				title = fg.Title;
				// With a preset form list the groups sit at the root of the tree, so they have no parent.
                if (fg.ParentID != 0 && !(Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds)
					&& Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null
					&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString())))
                {
					// A group's parent is given as a group key, for example ParentID 4 becomes
					// "-4".
					return new MTreeItem(key, title, true) { ParentId = (-fg.ParentID).ToString() };
                }
                else
                {
					return new MTreeItem(key, title, true);
                }
			}
			else
			{
				int fid = 0;
				if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) 
					&&  Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null 
					&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
				{	//存在初始化选择的表单		获取到的要么是表单分组		要么是表单
					// In preset mode a form outside the preset list yields an item with a null key
					// and title.
					if (!this.IsConatainInitForm(Convert.ToInt32(key)))
					{
						return new MTreeItem(null, null, false);
					}
					title = rvc.QueryFormById(intKey).Title;

					IList<FormGroup> formGroups = rvc.GetFormGroupsByFormId(intKey);
					if (formGroups == null || formGroups.Count == 0)
					{
						throw new ROLDataException(string.Format("表单【{0}】不在任何表单分组下", intKey));
					}
					//获取当前表单的最近的父表单分组
					int pos = 0;
					int maxId = formGroups[0].ID;
					int tempPos = 0;
					foreach (var tempFormGroup in formGroups)
					{
						if (tempFormGroup.ID > maxId)
						{
							maxId = tempFormGroup.ID;
							pos = tempPos;
						}
						tempPos++;
					}
					fid = formGroups[pos].ID;
				}
				else
				{
					title = rvc.QueryFormById(intKey).Title;
					// In task mode the parent is found by searching down from the task's root
					// groups; a form that is not found under them yields an item with a null key.
					IList<FormGroup> rootGroup = rvc.QueryRootGroupsByTask(Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]));
					if (!this.GetFormGroupByForm(rvc, rootGroup, intKey, out fid))
					{
						return new MTreeItem(null, null, false);
					}
				}
				// The parent group ID is negated to form its group key.
				return new MTreeItem(key, title, false) { ParentId = (-fid).ToString() };
			}
		}

		/// <summary>
		/// 通过搜索时使用的标题
		/// </summary>
		/// <param name="formDefine"></param>
		/// <returns></returns>
		protected virtual string GetFormTitleBySearch(FormDefine formDefine)
		{
			// Appends Code, SubTitle, SerialNumber and Title in that order with no separator,
			// skipping null or empty parts; a null form gives an empty string.
			if (formDefine == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrEmpty(formDefine.Code))
			{
				sb.Append(formDefine.Code);
			}
			if (!string.IsNullOrEmpty(formDefine.SubTitle))
			{
				sb.Append(formDefine.SubTitle);
			}
			if (!string.IsNullOrEmpty(formDefine.SerialNumber))
			{
				sb.Append(formDefine.SerialNumber);
			}
			if (!string.IsNullOrEmpty(formDefine.Title))
			{
				sb.Append(formDefine.Title);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Depth-first search: a group's own forms are checked before its subgroups, and the first
		/// group whose forms include formId is returned through groupId; groupId is 0 when nothing
		/// matches.
		/// </summary>
		protected virtual bool GetFormGroupByForm(IRunTimeViewController controller, IEnumerable<FormGroup> formGroups, 
			int formId, out int groupId)
		{
			foreach (var fg in formGroups)
			{
				IList<FormDefine> formDefines = controller.GetAllFormsInGroup(fg.ID);
				foreach (var fd in formDefines)
				{
					if (formId == fd.ID)
					{
						groupId = fg.ID;
						return true;
					}
				}
				IList<FormGroup> childFormGroups = controller.GetChildFormGroups(fg.ID);
				if (childFormGroups.Count > 0)
				{
					if (this.GetFormGroupByForm(controller, childFormGroups, formId, out groupId))
					{
						return true;
					}
				}
			}
			groupId = 0;
			return false;
		}

		/// <summary>
		/// Returns true when there is no preset list, so callers then accept every form.
		/// </summary>
		protected bool IsConatainInitForm(int formId)
		{
			if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds)
				&& Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null
				&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
			{
				HashSet<int> initFormIds = FormTreeWithSearchService.GetFormIdsHashSet(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
				if (initFormIds.Contains(formId))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 无tsdv模式下获取根表单组下的所有表单的key
		/// </summary>
		/// <param name="parentKey"></param>
		/// <returns></returns>
		public virtual HashSet<string> GetAllChildsKey(string parentKey)
		{
			/**对于根分组调用此方法：
			 * 如果存在初始化选择下的表单则获取
			 * 如果存在任务，获取任务关联的表单
			 */
			IRunTimeViewController rvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			// parentKey must be a group key; "-12" reads group 12. Type filtering applies only
			// when a task ID is set.
			int taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
			IList<FormDefine> formDefines = null;
			if (taskId != 0)
			{
				formDefines = rvc.GetAllFormsInGroup(-Convert.ToInt32(parentKey), true);
			}
			else
			{
				formDefines = rvc.GetAllFormsInGroup(-Convert.ToInt32(parentKey));
			}
			HashSet<string> hsFormIds = new HashSet<string>();
			foreach (var formDefine in formDefines)
			{
				if (!this.IsConatainInitForm(formDefine.ID))
				{
					continue;
				}
				if (taskId != 0)
				{
					//过滤 正常
					bool canSelect = true;
					foreach (var formType in FilterFormType)
					{
						if (formType == formDefine.FormType)
						{
							canSelect = false;
							break;
						}
					}
					if (canSelect)
					{
						hsFormIds.Add(formDefine.ID.ToString());
					}
				}
				else
				{
					hsFormIds.Add(formDefine.ID.ToString());
				}
			}
			return hsFormIds;
		}

		/// <summary>
		/// 无tsdv模式获取
		/// </summary>
		/// <returns></returns>
		public virtual HashSet<string> GetAllNodesKey()
		{
			// Keys of every selectable form in the tree: the preset IDs in preset mode, the task's
			// forms minus filtered types in task mode, and an empty set when neither is set.
			IRunTimeViewController rvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds)
				&& Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null
				&& !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
			{
				// The preset IDs are returned as strings without checking that the forms exist or
				// which groups they are in.
				HashSet<int> intInitForms = FormTreeWithSearchService.GetFormIdsHashSet(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
				HashSet<string> hsKey = new HashSet<string>();
				foreach (var formId in intInitForms)
				{
					if (!hsKey.Contains(formId.ToString()))
					{
						if (intInitForms.Contains(formId))
						{
							hsKey.Add(formId.ToString());
						}
					}

				}
				return hsKey;
			}

			// Task mode lists the task's forms directly instead of walking the tree.
			int taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
			HashSet<string> hs = new HashSet<string>();
			IList<FormDefine> formDefines;
			if (taskId != 0)
			{
				formDefines = rvc.QueryAllFormDefinesByTask(taskId);
				foreach (FormDefine fd in formDefines)
				{
					if (!hs.Contains(fd.ID.ToString()))
					{
						//过滤 正常
						bool canSelect = true;
						foreach (var formType in FilterFormType)
						{
							if (formType == fd.FormType)
							{
								canSelect = false;
								break;
							}
						}
						if (canSelect)
						{
							hs.Add(fd.ID.ToString());
						}
					}
				}
			}
			return hs;
		}

		/// <summary>
		/// Keys of the direct children; the empty leaf shown without a task has no key.
		/// </summary>
		public virtual HashSet<string> GetDirChildsKey(string parentKey)
		{
			// Keys come from GetDirChilds, so they follow the same mode rules and group-key sign
			// convention.
			HashSet<string> keys = new HashSet<string>();
			foreach (var item in GetDirChilds(parentKey))
			{
				if (item.Key != null)
				{
					keys.Add(item.Key);
				}
			}
			return keys;
		}

		/// <summary>
		/// All nodes under parentKey, each followed by its own children, with ParentId set.
		/// </summary>
		public virtual ICollection<MTreeItem> GetAllChilds(string parentKey)
		{
			// Pre-order traversal that calls GetDirChilds once per node with children; the
			// recursion ends at nodes whose HasChildren is false.
			List<MTreeItem> items = new List<MTreeItem>();
			foreach (var item in GetDirChilds(parentKey))
			{
				if (item.Key == null)
				{
					continue;
				}
				// A ParentId that is already set is kept; root items are left with no ParentId.
				if (item.ParentId == null && !string.IsNullOrEmpty(parentKey))
				{
					item.ParentId = parentKey;
				}
				items.Add(item);
				if (item.HasChildren)
				{
					items.AddRange(GetAllChilds(item.Key));
				}
			}
			return items;
		}

		public virtual ICollection<MTreeItem> GetAllNodes()
		{
			// A null key is handled as the root by GetDirChilds.
			return GetAllChilds(null);
		}

   		#endregion

		#endregion

		public virtual string GetMatchPath(string matchStr, int searchIndex, object selfSeter)
		{
			// The flag is set before the helper walks the tree through this instance, so the nodes
			// it builds get search titles.
			IsSearche = true;
			return MTreeHelper.GetMatchPath(this, matchStr, searchIndex);
		}
	}
}
