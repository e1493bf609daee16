/*
 * Indexes every form definition from the run-time view controller, so forms and their data links
 * can be found by task and code, or parsed from a code, title or serial number. The constructor
 * builds one FormCache per form under a FormKey of task ID and code. It also builds, for each
 * task, a parse dictionary in which a null value marks an ambiguous key. FindFormByName,
 * GetFormByName and ParseGetForm fall back to task 0 when the given task has no match. Get methods
 * throw ArgumentException where the matching Find method gives null, and the Parse methods return
 * an error string, with null meaning success.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
	/// <summary>
	/// 表单任务地图对象
	/// </summary>
	public class FormKey
	{
		public readonly int TaskId;

		public readonly string FormCode;

		public FormKey(FormDefine formDefine)
		{
			TaskId = formDefine.TaskId;
			FormCode = formDefine.Code;
		}

		public FormKey(int taskId, string formCode)
		{
			TaskId = taskId;
			FormCode = formCode;
		}

		/// <summary>
		/// equal
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is FormKey)
			{
				return IsFormKeyEqual((FormKey)obj);
			}
			// Any object that is not a FormKey falls back to reference equality.
			return base.Equals(obj);
		}

		/// <summary>
		/// equal
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool IsFormKeyEqual(FormKey other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			// Codes compare with string.Equals, which is ordinal and case-sensitive, so FormKey(1,
			// "A") and FormKey(1, "a") differ. FormCode must be non-null for Equals and
			// GetHashCode to work.
			return TaskId == other.TaskId && FormCode.Equals(other.FormCode);
		}

		public override int GetHashCode()
		{
			// XOR of the task ID and the code's hash. This agrees with IsFormKeyEqual, since equal
			// keys share both parts.
			return TaskId ^ FormCode.GetHashCode();
		}
	}

	public class ViewDefinitionsCache
	{
		private Dictionary<FormKey, FormCache> _formNameSearch;
		private Dictionary<int, Dictionary<string, FormCache>> _formParseSearch;

		/// <summary>
		/// 使用一个视图间对象，构造一个视图解释器对象
		/// </summary>
		/// <param name="controller">标示系统上下文的视图控制器</param>
		public ViewDefinitionsCache(IRunTimeViewController controller)
		{
			this.ViewController = controller;
			IList<FormDefine> formDefines = controller.QueryAllFormDefines();
			_formNameSearch = new Dictionary<FormKey, FormCache>(formDefines.Count);
			_formParseSearch = new Dictionary<int, Dictionary<string, FormCache>>(20);
			// Each task keeps its own set, so a code registered under one task does not affect
			// how titles are treated in other tasks.
			Dictionary<int, HashSet<string>> processedFormCodes = new Dictionary<int, HashSet<string>>();
			foreach (FormDefine formDefine in formDefines)
			{
				FormCache formCache = new FormCache(controller, formDefine);
				FormKey key = new FormKey(formDefine);
				// Dictionary.Add throws if two forms share both task ID and code.
				_formNameSearch.Add(key, formCache);

				int taskId = formDefine.TaskId;
				if (!_formParseSearch.ContainsKey(taskId))
				{
					_formParseSearch.Add(taskId, new Dictionary<string, FormCache>(100));
				}
				HashSet<string> processedFormCode;
				if (!processedFormCodes.TryGetValue(taskId, out processedFormCode))
				{
					processedFormCode = new HashSet<string>();
					processedFormCodes.Add(taskId, processedFormCode);
				}
				// Each form's code is added before its title and serial number, and the two
				// helpers let a code outrank titles whatever the form order. If form A has the
				// title "Sales" and form B has the code "Sales", the entry ends as B whichever
				// form comes first.
				AddCodeToParseSearch(taskId, formDefine.Code, formCache, processedFormCode);
				AddTitleOrNumberToParseSearch(taskId, formDefine.Title, formCache, processedFormCode);
				AddTitleOrNumberToParseSearch(taskId, formDefine.SerialNumber, formCache, processedFormCode);
			}
			processedFormCodes.Clear();
		}

		/// <summary>
		/// 获取视图控制器
		/// </summary>
		public IRunTimeViewController ViewController
		{
			get;
			private set;
		}

		/// <summary>
		/// Live view of the per-form caches, one for each form definition.
		/// </summary>
		internal IEnumerable<FormCache> FormCaches
		{
			get
			{
				return _formNameSearch.Values;
			}
		}

		#region find and get 方法
		/// <summary>
		/// 根据id找任务
		/// </summary>
		/// <param name="taskID"></param>
		/// <returns></returns>
		public TaskDefine FindTask(int taskID)
		{
			return ViewController.QueryTaskDefine(taskID);
		}

		public TaskDefine GetTask(int taskID)
		{
			TaskDefine taskDefine = ViewController.QueryTaskDefine(taskID);
			if (taskDefine == null)
			{
				throw new ArgumentException(string.Format("任务ID{0}不存在", taskID));
			}
			return taskDefine;
		}

		/// <summary>
		/// 根据id找表格
		/// </summary>
		/// <param name="formID"></param>
		/// <returns></returns>
		public FormDefine FindForm(int formID)
		{
			return ViewController.QueryFormById(formID);
		}

		public FormDefine GetForm(int formID)
		{
			FormDefine formDefine = ViewController.QueryFormById(formID);
			if (formDefine == null)
			{
				throw new ArgumentException(string.Format("表单{0}不存在", formID));
			}
			return formDefine;
		}

		/// <summary>
		/// try to find FormCache by related taskId and form Name
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="formName"></param>
		/// <returns></returns>
		public FormCache FindFormCache(int taskId, string formName)
		{
			FormCache formCache;
			if (_formNameSearch.TryGetValue(new FormKey(taskId, formName), out formCache))
			{
				return formCache;
			}
			return null;
		}

		public FormCache FindFormCache(FormDefine formDefine)
		{
			return FindFormCache(formDefine.TaskId, formDefine.Code);
		}

		public FormDefine FindFormByName(int taskId, string formName)
		{
			FormCache formCache = FindFormCache(taskId, formName);
			// Falls back to the shared task 0 only for a non-zero task. FindFormCache itself does
			// no fallback, and neither does FindDataLinkByNum.
			if (formCache == null && taskId != 0)
				formCache = FindFormCache(0, formName);
			if (formCache == null)
				return null;
			return formCache.FormDefine;
		}

		public FormDefine GetFormByName(int taskId, string formName)
		{
			FormCache formCache = FindFormCache(taskId, formName);
			if (formCache == null && taskId != 0)
				formCache = FindFormCache(0, formName);
			if (formCache == null)
			{
				throw new ArgumentException(string.Format("表单{0}不存在", formName));
			}
			return formCache.FormDefine;
		}

		/// <summary>
		/// 根据id找
		/// </summary>
		/// <param name="dataLinkID"></param>
		/// <returns></returns>
		public DataLinkDefine FindDataLink(int dataLinkID)
		{
			return ViewController.QueryDataLinkDefine(dataLinkID);
		}

		public DataLinkDefine GetDataLink(int dataLinkID)
		{
			DataLinkDefine linkDefine = ViewController.QueryDataLinkDefine(dataLinkID);
			if (linkDefine == null)
			{
				throw new ArgumentException(string.Format("数据链接{0}不存在", dataLinkID));
			}
			return linkDefine;
		}

		/// <summary>
		/// 根据数据链接中的参数找。如果未根据name找到form,返回null
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="formName"></param>
		/// <param name="colNum"></param>
		/// <param name="rowNum"></param>
		/// <returns></returns>
		public DataLinkDefine FindDataLinkByNum(int taskId, string formName, int colNum, int rowNum)
		{
			FormCache formCache = FindFormCache(taskId, formName);
			if (formCache == null)
			{
				return null;
			}
			return formCache.Find(colNum, rowNum);
		}

		public DataLinkDefine GetDataLinkByNum(int taskId, string formName, int colNum, int rowNum)
		{
			FormCache formCache = FindFormCache(taskId, formName);
			if (formCache == null)
			{
				throw new ArgumentException(string.Format("表单{0}不存在", formName));
			}
			DataLinkDefine linkDefine = formCache.Find(colNum, rowNum);
			if (linkDefine == null)
			{
				// The message prints row before column: form F at column 3, row 7 is shown as F[7,
				// 3].
				throw new ArgumentException(string.Format("数据链接{0}[{2}, {1}]不存在", formName, colNum, rowNum));
			}
			return linkDefine;
		}
		#endregion

		/// <summary>
		/// The error-level Obsolete attribute turns any call to this method into a compile error.
		/// </summary>
		[Obsolete("请使用AddCodeToParseSearch或AddTitleOrNumberToParseSearch方法。", true)]
		private void AddToParseSearch(int taskId, string searchKey, FormCache searchValue)
		{
			if (string.IsNullOrEmpty(searchKey))
			{
				return;
			}
			Dictionary<string, FormCache> formSearch;
			if (!_formParseSearch.TryGetValue(taskId, out formSearch))
			{
				formSearch = new Dictionary<string, FormCache>(100);
				_formParseSearch.Add(taskId, formSearch);
			}
			FormCache exisits;
			if (!formSearch.TryGetValue(searchKey, out exisits))
			{
				formSearch[searchKey] = searchValue;
			}
			else if (exisits != null && !ReferenceEquals(exisits, searchValue))
			{
				formSearch[searchKey] = null;
			}
		}

		private void AddCodeToParseSearch(int taskId, string code, FormCache searchValue, HashSet<string> processedFormCode)
		{
			if (string.IsNullOrEmpty(code))
			{
				return;
			}
			// The task's dictionary must already exist; the constructor creates it before calling
			// this method.
			Dictionary<string, FormCache> formSearch = _formParseSearch[taskId];
			FormCache exisits;
			// A new code is stored and recorded as a code. If another form already holds the key
			// and it was recorded as a code, the two codes clash and the entry becomes null. If
			// the holder came from a title or number, this code takes the key over and is
			// recorded.
			if (!formSearch.TryGetValue(code, out exisits))
			{
				formSearch[code] = searchValue;
				processedFormCode.Add(code);
			}
			else if (!ReferenceEquals(exisits, searchValue))
			{
				if (processedFormCode.Contains(code))
				{
					formSearch[code] = null;
				}
				else
				{
					formSearch[code] = searchValue;
					processedFormCode.Add(code);
				}
			}
		}

		private void AddTitleOrNumberToParseSearch(int taskId, string titleOrNumber, FormCache searchValue, HashSet<string> processedFormCode)
		{
			if (string.IsNullOrEmpty(titleOrNumber))
			{
				return;
			}
			Dictionary<string, FormCache> formSearch = _formParseSearch[taskId];
			FormCache exisits;
			// A free key goes to this form. A key held by another form becomes null unless it is a
			// recorded code, which titles and numbers never displace. Keys keep their given case,
			// so lookups here are case-sensitive.
			if (!formSearch.TryGetValue(titleOrNumber, out exisits))
			{
				formSearch[titleOrNumber] = searchValue;
			}
			else if (!ReferenceEquals(exisits, searchValue) && !processedFormCode.Contains(titleOrNumber))
			{
				formSearch[titleOrNumber] = null;
			}
		}

		/// <summary>
		/// 使用表名和表标题搜索表的简化接口。此处的搜索会将表的逻辑主键和表标题全部作为关键字加入搜索，系统在构造时保证其成功。
		/// </summary>
		/// <param name="taskId">指定搜索表时的任务限定，使用此值，搜索方法在指定任务中搜索首先查找该任务是否依赖搜索关键字，如果不依赖，则继续在特殊任务0下搜索。找不到结果则返回找到结果</param>
		/// <param name="formSign">要搜索的表标题或主键，此处的搜索不区分大小写</param>
		/// <param name="formCache">出参，返回搜索到的值。</param>
		/// <returns>错误信息；如果搜索成功，且搜索结果明确，返回null</returns>
		/// <remarks>如果任务依赖搜索不到，则继续在任务0下继续搜索。如果任务0下也搜索不到，则返回任务依赖下结果为null的条件。该调用序是预期调用方式</remarks>
		public string ParseGetForm(int taskId, string formSign, out FormCache formCache)
		{
			formCache = null;
			if (string.IsNullOrEmpty(formSign))
			{
				return "表单标识不能为空";
			}
			Dictionary<string, FormCache> formSearch;
			if (!_formParseSearch.TryGetValue(taskId, out formSearch))
				formSearch = null;
			// A missing task dictionary or missing key switches to task 0. A key that exists in
			// the task with a null value does not switch: it reports ambiguity without trying task
			// 0. If task 0 has no dictionary, TryGetValue leaves formSearch null and the not-found
			// message follows.
			if (formSearch == null || !formSearch.ContainsKey(formSign))
			{
				//如果当前任务空间检索不到表单
				if (taskId != 0)
					_formParseSearch.TryGetValue(0, out formSearch); //则使用任务0继续检索
			}
			if (formSearch == null || !formSearch.TryGetValue(formSign, out formCache))
			{
				return string.Format("表单{0}不存在", formSign);
			}
			// A present null value is the ambiguity marker set during construction.
			if (formCache == null)
			{
				return string.Format("有多个表单匹配{0}，请使用没有歧义的名称", formSign);
			}
			return null;
		}

		/// <summary>
		/// 使用表名，表标题，Col和Row坐标检索某个数据链接。
		/// </summary>
		/// <param name="formSign">表单标识</param>
		/// <param name="colCoord">列坐标</param>
		/// <param name="rowCoord">行坐标</param>
		/// <param name="dataLink">出参，搜索到的数据链接定义。</param>
		/// <returns></returns>
		public string ParseSearchDataLink(int taskId, string formSign, int colCoord, int rowCoord, out DataLinkDefine dataLink)
		{
			FormCache formCache;
			string error = ParseGetForm(taskId, formSign, out formCache);
			if (error != null)
			{
				dataLink = null;
				return error;
			}
			// Coordinates are passed to Find as column then row, while the error message prints
			// them as [row,column].
			dataLink = formCache.Find(colCoord, rowCoord);
			if (dataLink == null)
			{
				return string.Format("数据链接{0}[{2},{1}]不存在", formSign, colCoord, rowCoord);
			}
			return null;
		}
	}
}
