/*
 * Supports the formula-builder pages. One form turns the fields of a selected field-tree node into
 * option strings. The main builder form sets itself up from parameters already in the domain's
 * UserState, checks the edited formula and returns the whole formula list. The forms never call
 * each other: they register listeners in OnLoad and publish MsgInitFormula, MsgFormTreeSelect and
 * MsgFormulaResultReturn with SendMessage, sharing state through Domain.UserState keys such as
 * FormulaTaskId and FormulaFmlFormId. The builder's first, non-postback load must run before OK,
 * because VerifyFormula reads the keys that load writes, and ReleaseResource removes several of
 * them when the window closes.
 */
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Functions.Complex;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Collections.Generic;
using CaltaFen.Nep;
using System.Linq;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
	[ModelAttribute]
	public class MultiSelectWebForm : WebForm<IMultiSelectFormProvider>
	{
		public MultiSelectWebForm(string name, ScopeCode scope) : base(name, scope)
		{
		}

		/// <summary>
		/// Registers on every load, postbacks included, so a field-tree selection message always
		/// reaches OnRefresh.
		/// </summary>
		public override void OnLoad(HttpContext context)
		{
			base.Register<MsgFormulaFieldTreeSelect>(new MessageListener<MsgFormulaFieldTreeSelect>(this.OnRefresh));
		}

		/// <summary>
		/// All work happens in the message handler, so no command is handled here.
		/// </summary>
		public override void Command()
		{
		}

		protected void OnRefresh(object sender, MsgFormulaFieldTreeSelect msg)
		{
			IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(base.Domain), base.Context);
			// The selected tree key id packs both a tree id and a node kind, and PublicFieldParam
			// splits them. "FG" nodes are read with GetAllField and "TD" nodes with
			// GetAllFieldInTable; any other kind throws. Both lists pass through
			// FilterFieldTimeStamp before use.
			int id = Convert.ToInt32(PublicFieldParam.GetFieldTreeID(msg.SelectedTreeKey.Id));
			string fieldType = PublicFieldParam.GetFieldType(msg.SelectedTreeKey.Id);
			List<FieldDefine> list = null;
			string text = fieldType;
			if (text == "FG")
			{
				list = dataOperation.GetAllField(id);
				list = dataOperation.FilterFieldTimeStamp(list);
			}
			else if (text == "TD")
			{
				list = dataOperation.GetAllFieldInTable(id);
				list = dataOperation.FilterFieldTimeStamp(list);
			}
			else
			{
				throw new Exception("指标读取错误，即不在指标分组中，也不在表格中");
			}
			TableDefine tableDefine = null;
			// An empty field list leaves Provider.addItems as it was. Otherwise the owner table of
			// the first field supplies the table code for every option, and the display mode comes
			// from the sibling form registered in Domain as "FieldShowDesForm".
			if (list.Count != 0)
			{
				tableDefine = dataOperation.GetTable(list[0].OwnerTableID);
				if (tableDefine == null)
				{
					throw new ROLDataException(string.Format("存储表{0}不存在", list[0].OwnerTableID));
				}
				base.Provider.addItems = MultiSelectWebForm.GetFieldSelectHtml(((FieldTableShowForm)base.Domain["FieldShowDesForm"]).Provider.selDesStyle, list, tableDefine.Code);
				return;
			}
		}

		/// <summary>
		/// Builds one option string per field and concatenates them in list order. Only the visible
		/// label depends on desMode: "DesByNumber" gives "[code]title" (Code "A1", Title "Sales"
		/// gives "[A1]Sales"), "DesByCode" gives the code and "DesByCHN" gives the title. Any other
		/// mode throws. The option value is the field id, and the tag is the FieldTagInfo JSON.
		/// </summary>
		internal static string GetFieldSelectHtml(string desMode, List<FieldDefine> fieldDefines, string tableCode)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			StringBuilder stringBuilder3 = new StringBuilder();
			string text = desMode;
			if (text == "DesByNumber")
			{
				foreach (FieldDefine f in fieldDefines)
				{
					stringBuilder.Append(new FieldTagInfo(f.Title, f.Code, f.ID, tableCode, f.Type, f.Calculation));
					stringBuilder2.Append("[").Append(f.Code).Append("]").Append(f.Title);
					stringBuilder3.Append(PublicFieldParam.GetOptionString(stringBuilder.ToString(), f.ID.ToString(), stringBuilder2.ToString(), f.Calculation));
					// Both scratch builders are cleared each pass; without this, every later
					// option would carry the tags and labels of the fields before it.
					stringBuilder.Length = 0;
					stringBuilder2.Length = 0;
				}
			}
			else if (text == "DesByCode")
			{
				foreach (FieldDefine f in fieldDefines)
				{
					stringBuilder.Append(new FieldTagInfo(f.Title, f.Code, f.ID, tableCode, f.Type, f.Calculation));
					stringBuilder3.Append(PublicFieldParam.GetOptionString(stringBuilder.ToString(), f.ID.ToString(), f.Code, f.Calculation));
					stringBuilder.Length = 0;
				}
			}
			else if (text == "DesByCHN")
			{
				foreach (FieldDefine fd in fieldDefines)
				{
					stringBuilder.Append(new FieldTagInfo(fd, tableCode));
					stringBuilder3.Append(PublicFieldParam.GetOptionString(stringBuilder.ToString(), fd.ID.ToString(), fd.Title, fd.Calculation));
					stringBuilder.Length = 0;
				}
			}
			else
			{
				throw new Exception("描述方式选择出错");
			}
			return stringBuilder3.ToString();
		}
	}

	/// <summary>
	/// Registers no listeners and handles no load work; all behaviour comes from WebTree.
	/// </summary>
	[ModelAttribute]
	public class OperationWebTree : WebTree
	{
		public OperationWebTree(string name, ScopeCode scope) : base(name, scope)
		{
		}

		public override void OnLoad(HttpContext context)
		{
		}
	}

	/// <summary>
	/// Field descriptor whose ToString is its JSON, so appending an instance to a StringBuilder
	/// writes that JSON. Several properties share a backing field: Id and FieldId both use
	/// _fieldId, Code and FieldCode both use _fieldCode, and ParentCode and TableCode both use
	/// _tableCode. Setting either one of a pair changes both.
	/// </summary>
	internal class FieldTagInfo : ChooseItem, IFieldItem, IChooseItem
	{
		public string FieldTitle
		{
			get
			{
				return this._fieldTitle;
			}
			set
			{
				this._fieldTitle = value;
			}
		}

		public string FieldCode
		{
			get
			{
				return this._fieldCode;
			}
			set
			{
				this._fieldCode = value;
			}
		}

		public int FieldId
		{
			get
			{
				return this._fieldId;
			}
			set
			{
				this._fieldId = value;
			}
		}

		public int FieldType
		{
			get
			{
				return this._fieldType;
			}
			set
			{
				this._fieldType = value;
			}
		}

		public string TableCode
		{
			get
			{
				return this._tableCode;
			}
			set
			{
				this._tableCode = value;
			}
		}

		public string Calculation
		{
			get
			{
				return this._calculation;
			}
			set
			{
				this._calculation = value;
			}
		}

		public bool IsAutoCalCell
		{
			get
			{
				return this._isAutoCalCell;
			}
			set
			{
				this._isAutoCalCell = value;
			}
		}

		public int ChooseType
		{
			get
			{
				return this._chooseType;
			}
			set
			{
				this._chooseType = value;
			}
		}

		public override string Id
		{
			get
			{
				return this._fieldId.ToString();
			}
			set
			{
				// Convert.ToInt32 throws on a non-numeric id string.
				this._fieldId = Convert.ToInt32(value);
			}
		}

		public string Code
		{
			get
			{
				return this._fieldCode;
			}
			set
			{
				this._fieldCode = value;
			}
		}

		public string Title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		public string ParentCode
		{
			get
			{
				return this._tableCode;
			}
			set
			{
				this._tableCode = value;
			}
		}

		public bool IsCal
		{
			get
			{
				return this._isCal;
			}
			set
			{
				this._isCal = value;
			}
		}

		/// <summary>
		/// IsCal is true only when calculation is non-empty. IsAutoCalCell starts false and
		/// ChooseType starts at 0, and Title starts equal to FieldTitle.
		/// </summary>
		public FieldTagInfo(string fieldTitle, string fieldCode, int fieldId, string tableCode, CaltaFen.ROL.Definitions.FieldType fieldType, string calculation)
		{
			this._tableCode = tableCode;
			this._fieldType = (int)fieldType;
			this._calculation = calculation;
			this._isAutoCalCell = false;
			this._chooseType = 0;
			this._fieldTitle = fieldTitle;
			this._fieldCode = fieldCode;
			this._fieldId = fieldId;
			this._isCal = (!string.IsNullOrEmpty(calculation));
			this._title = fieldTitle;
		}

		public FieldTagInfo(FieldDefine fd, string tableCode) : this(fd.Title, fd.Code, fd.ID, tableCode, fd.Type, fd.Calculation)
		{
		}

		/// <summary>
		/// Rebuilds an instance from a deserialized JSON object whose keys are the property names
		/// that ToString emits; a missing key throws KeyNotFoundException.
		/// </summary>
		public FieldTagInfo(Dictionary<string, object> jsonObj)
		{
			this._chooseType = Convert.ToInt32(jsonObj["ChooseType"]);
			this._isAutoCalCell = Convert.ToBoolean(jsonObj["IsAutoCalCell"]);
			this._isCal = Convert.ToBoolean(jsonObj["IsCal"]);
			this._fieldCode = jsonObj["FieldCode"].ToString();
			this._fieldTitle = jsonObj["FieldTitle"].ToString();
			this._fieldId = Convert.ToInt32(jsonObj["FieldId"]);
			this._tableCode = jsonObj["TableCode"].ToString();
			this._calculation = jsonObj["Calculation"].ToString();
			this._fieldType = Convert.ToInt32(jsonObj["FieldType"]);
			this._title = jsonObj["Title"].ToString();
		}

		public FieldTagInfo()
		{
		}

		/// <summary>
		/// JavaScriptSerializer writes the public readable properties, so paired properties such as
		/// Id and FieldId both appear. The result is also kept in _jsonStr.
		/// </summary>
		public override string ToString()
		{
			JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
			this._jsonStr = javaScriptSerializer.Serialize(this);
			return this._jsonStr;
		}

		public string GetJsonStr()
		{
			return this.ToString();
		}

		private string _fieldTitle;

		private string _fieldCode;

		private int _fieldId;

		private int _fieldType;

		private string _tableCode;

		private string _calculation;

		private bool _isAutoCalCell;

		private int _chooseType;

		private string _jsonStr;

		private string _title;

		private bool _isCal;
	}

	/// <summary>
	/// Values exchanged with the builder page. FormulaErrorMsg, FormulaSceneDataMsg, GetAllExprType
	/// and FormulaTaskId are read by the same index as FormulaExprArray, and CurrentFmlIndex marks
	/// the entry being edited.
	/// </summary>
	public class FormulaBuildProvider : WebFromProvider, IFormulaBuildProvider, IWebFormProvider
	{
		public string alertWarning { get; set; }

		public string modifyFormTabSelect { get; set; }

		public string identifyFlag { get; set; }

		public int taskId { get; set; }

		public string[] FormulaExprArray { get; set; }

		public bool CloseFormulaWindow { get; set; }

		public string CurrentFormulaExpr { get; set; }

		public int CurrentGroupExprType { get; set; }

		/// <summary>
		/// Holds an integer as text that VerifyFormula converts and narrows to a byte ExprType.
		/// </summary>
		public string GetCurrentExprType { get; set; }

		public string[] GetAllExprType { get; set; }

		public int CurrentFmlIndex { get; set; }

		public string[] FormulaErrorMsg { get; set; }

		public string[] FormulaSceneDataMsg { get; set; }

		public string[] FormulaTaskId { get; set; }

		public string txtErrorMsg { get; set; }

		public string txtFieldData { get; set; }

		public bool cbVerifyRight { get; set; }

		public string setFormTabIndex { get; set; }

		public int hideOrShowFieldTree { get; set; }

		public bool IsRunTime { get; set; }

		public FormulaBuildProvider()
		{
		}
	}

	[ModelAttribute]
	public class FormulaBuildWebForm : WebForm<IFormulaBuildProvider>
	{
		public FormulaBuildWebForm(string name, ScopeCode scope) : base(name, scope)
		{
		}

		/// <summary>
		/// Only tab changes that do not come from a click are copied back to the page.
		/// </summary>
		private void onSetFormTab(object sender, MsgFormTabChange msg)
		{
			if (!msg._isClick)
			{
				base.Provider.setFormTabIndex = msg.formTabIndex.ToString();
			}
		}

		/// <summary>
		/// The listeners are registered on every request, but the UserState setup below runs only
		/// on the first load.
		/// </summary>
		public override void OnLoad(HttpContext context)
		{
			base.Register<MsgFormTabChange>(new MessageListener<MsgFormTabChange>(this.onSetFormTab));
			base.Register<MsgTaskChange>(new MessageListener<MsgTaskChange>(this.OnTaskChange));
			if (!base.IsPostBack)
			{
				base.Domain.UserState["IsRunTime"] = base.Provider.IsRunTime;
				object obj;
				// When no input parameter exists, the form still sends a placeholder
				// MsgInitFormula, with identify flag "aa" and a null list, so that listeners
				// receive an initial message, and it sets a warning.
				if (!base.Domain.UserState.TryGetValue("FormulaInputParam", out obj))
				{
					base.Provider.alertWarning = "没有传入参数";
					FormulaAccessList formulaAccessList = new FormulaAccessList(null, -1, false, true, -1, ExprType.DATE);
					formulaAccessList.SetIdentify("aa");
					base.SendMessage(new MsgInitFormula(formulaAccessList));
					return;
				}
				// The UserState entry is replaced with the result of
				// ReturnFormulaAccessWithAllTask. The local FormulaAccessList, however, comes from
				// an explicit conversion of the original dictionary, not of that result.
				base.Domain.UserState["FormulaInputParam"] = DataRunOperation.ReturnFormulaAccessWithAllTask((Dictionary<string, object>)obj, base.Context);
				FormulaAccessList formulaAccessList2 = (FormulaAccessList)((Dictionary<string, object>)obj);
				base.Domain.UserState["FormulaTaskId"] = formulaAccessList2.TaskId;
				List<int> showFormList = formulaAccessList2.ShowFormList;
				if (showFormList != null)
				{
					// Form ids are stored as string keys and values; a duplicate id in
					// ShowFormList makes Dictionary.Add throw ArgumentException.
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					List<int> list = showFormList;
					foreach (int num in list)
					{
						dictionary.Add(num.ToString(), num.ToString());
					}
					base.Domain.UserState["Formula_ShowFormIds"] = dictionary;
				}
				// CurrentFmlTaskId is written only for positive task ids.
				if (formulaAccessList2.TaskId > 0)
				{
					base.Domain.UserState["CurrentFmlTaskId"] = formulaAccessList2.TaskId;
				}
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(formulaAccessList2.IdentifyFlag).Append(" 调用公式生成器");
				this.WriteLog(LogKind.公式生成器, stringBuilder.ToString(), "", FormulaBuildWebForm.GetUserId(base.Context), "公式生成器");
				this.SetFmlFormId(formulaAccessList2.FmlFormId);
				base.Provider.taskId = formulaAccessList2.TaskId;
				if (formulaAccessList2.DefaultShowFormId != -1)
				{
					base.Domain.UserState["Formula_DefaultFormId"] = formulaAccessList2.DefaultShowFormId;
				}
				base.Provider.identifyFlag = formulaAccessList2.IdentifyFlag;
				base.Domain.UserState["CreateNewFormula"] = formulaAccessList2.NeedCreateNewFormula;
				if (formulaAccessList2.HasFmlSchemeId)
				{
					base.Domain.UserState["FmlSchemeIdNameInFml"] = formulaAccessList2.FmlSchemeId;
				}
				base.SendMessage(new MsgInitFormula(formulaAccessList2));
				this.SetHideOrShowFieldTree(formulaAccessList2.TaskId);
			}
		}

		/// <summary>
		/// Does nothing for task ids of 0 or below. Otherwise it sets 2 when the task has no root
		/// field groups or its DataOptions turn off ShowFormTreeInSelectFields, and 1 when both are
		/// present.
		/// </summary>
		private void SetHideOrShowFieldTree(int taskId)
		{
			if (taskId > 0)
			{
				IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(base.Domain), base.Context);
				List<FieldGroup> rootFieldGroup = dataOperation.GetRootFieldGroup(taskId);
				DataOptions dataOptions = new DataOptions(taskId);
				if (rootFieldGroup == null || rootFieldGroup.Count == 0 || !dataOptions.ShowFormTreeInSelectFields)
				{
					base.Provider.hideOrShowFieldTree = 2;
					return;
				}
				base.Provider.hideOrShowFieldTree = 1;
			}
		}

		private void OnTaskChange(object sender, MsgTaskChange msg)
		{
			this.SetHideOrShowFieldTree(msg.TaskId);
		}

		/// <summary>
		/// The command checks are independent ifs; only one can match a given CommandName. Both
		/// OnOK and OnCancel can close the window, but OnOK does so only when verification passes.
		/// </summary>
		public override void Command()
		{
			if (base.Provider.CommandName == "onFormTreeSelect")
			{
				base.SendMessage(new MsgFormTreeSelect(base.Provider.CommandArgs));
			}
			if (base.Provider.CommandName == "OnOK")
			{
				this.VerifyFormula();
			}
			if (base.Provider.CommandName == "OnCancel")
			{
				base.Provider.CloseFormulaWindow = true;
				this.ReleaseResource();
			}
		}

		private static int GetUserId(IContext context)
		{
			ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
			return rolContext.UserID;
		}

		private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
		{
			base.Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
		}

		/// <summary>
		/// Removes the builder's working keys and logs the close together with the identify flag.
		/// The keys IsRunTime, FormulaTaskId, CurrentFmlTaskId, CreateNewFormula and
		/// Formula_DefaultFormId are not removed here.
		/// </summary>
		private void ReleaseResource()
		{
			base.Domain.UserState.Remove("FormulaFmlFormId");
			base.Domain.UserState.Remove("_TableGroupIndex");
			base.Domain.UserState.Remove("_TableItemFormName");
			base.Domain.UserState.Remove("FormTreeTaskId");
			base.Domain.UserState.Remove("FormTreeFormDefineList");
			base.Domain.UserState.Remove("Formula_ShowFormIds");
			base.Domain.UserState.Remove("FormulaInputParam");
			base.Domain.UserState.Remove("FmlSchemeIdNameInFml");
			StringBuilder stringBuilder = new StringBuilder("关闭公式生成器，返回");
			stringBuilder.Append(base.Provider.identifyFlag);
			this.WriteLog(LogKind.公式生成器, stringBuilder.ToString(), "", FormulaBuildWebForm.GetUserId(base.Context), "公式生成器");
		}

		private void SetFmlFormId(int value)
		{
			base.Domain.UserState["FormulaFmlFormId"] = value;
		}

		/// <summary>
		/// Returns 0 when no form id was stored.
		/// </summary>
		private int GetFmlFormId()
		{
			object obj;
			if (!base.Domain.UserState.TryGetValue("FormulaFmlFormId", out obj))
			{
				return 0;
			}
			return Convert.ToInt32(obj);
		}

		/// <summary>
		/// Verification runs only when cbVerifyRight is set, and it needs FormulaTaskId. If the
		/// single-formula check reports a ComplexDefinitionNotFoundException, the whole array is
		/// checked again with the stored formula scheme id, and a missing scheme id throws. Any
		/// non-empty message becomes the alert and stops the save.
		/// </summary>
		private void VerifyFormula()
		{
			string text = null;
			if (base.Provider.cbVerifyRight)
			{
				int num = 0;
				object obj;
				if (base.Domain.UserState.TryGetValue("FormulaTaskId", out obj))
				{
					num = Convert.ToInt32(obj);
					Exception ex = null;
					text = PublicFormulaParam.VerifyFormula(base.Provider.CurrentFormulaExpr, num, this.GetFmlFormId(), base.Context, (ExprType)((byte)Convert.ToInt32(base.Provider.GetCurrentExprType)), base.Provider.txtFieldData, out ex);
					if (ex != null && ex is ComplexDefinitionNotFoundException)
					{
						if (!base.Domain.UserState.ContainsKey("FmlSchemeIdNameInFml"))
						{
							throw new InvalidOperationException("无法对DataQuery和FloatCopy等公式进行检查，请传入公式方案ID。");
						}
						text = PublicFormulaParam.VerifyComplexFormula(base.Provider.FormulaExprArray, num, this.GetFmlFormId(), Convert.ToInt32(base.Domain.UserState["FmlSchemeIdNameInFml"]), base.Context, PublicFormulaParam.GetExprType(base.Provider.GetAllExprType), base.Provider.FormulaSceneDataMsg, base.Provider.CurrentFmlIndex, ex);
					}
				}
				else
				{
					text = "无法进行公式校验，没有任务ID！";
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				base.Provider.alertWarning = text;
				return;
			}
			List<FormulaAccess> list = new List<FormulaAccess>();
			// Only the BOOL, DOUBLE, DATE, STRING and LONG group types build a result; any other
			// value only sets a warning.
			ExprType exprType = (ExprType)((byte)base.Provider.CurrentGroupExprType);
			switch (exprType)
			{
			case ExprType.BOOL:
			case ExprType.DOUBLE:
			case ExprType.DATE:
			case ExprType.STRING:
			case ExprType.LONG:
			{
				int num2 = 0;
				// Rebuilds the list in page order and puts a null placeholder at CurrentFmlIndex,
				// which the current editor values then fill. With three entries and
				// CurrentFmlIndex 1, the list is [entry0, null, entry2], and slot 1 then receives
				// the current formula. The parallel arrays must be at least as long as
				// FormulaExprArray, and CurrentFmlIndex must fall inside the list.
				foreach (string value in base.Provider.FormulaExprArray)
				{
					if (num2 == base.Provider.CurrentFmlIndex)
					{
						list.Add(null);
						num2++;
					}
					else
					{
						// Entries arrive HTML-encoded from the page; decodeString turns &amp; back
						// last so a literal "&amp;lt;" comes out as "&lt;" and not as "<".
						string text2 = parseHtmlString.decodeString(value);
						list.Add(new FormulaAccess(text2, base.Provider.FormulaErrorMsg[num2], base.Provider.FormulaSceneDataMsg[num2], (ExprType)((byte)Convert.ToInt32(base.Provider.GetAllExprType[num2])), Convert.ToInt32(base.Provider.FormulaTaskId[num2])));
						num2++;
					}
				}
				// The current entry takes its task id from FormulaTaskId, while the other entries
				// use their own FormulaTaskId array values.
				FormulaAccess value2 = new FormulaAccess(parseHtmlString.decodeString(base.Provider.CurrentFormulaExpr), base.Provider.txtErrorMsg, base.Provider.txtFieldData, (ExprType)((byte)Convert.ToInt32(base.Provider.GetCurrentExprType)), Convert.ToInt32(base.Domain.UserState["FormulaTaskId"]));
				list[base.Provider.CurrentFmlIndex] = value2;
				break;
			}
			default:
				base.Provider.alertWarning = "公式类型错误";
				return;
			}
			// CurrentFmlTaskId is only stored when the incoming task id is positive; if absent,
			// the task id passed in on first load is used.
			object currentFmlTaskId;
			int fmlTaskId = base.Domain.UserState.TryGetValue("CurrentFmlTaskId", out currentFmlTaskId) ? Convert.ToInt32(currentFmlTaskId) : Convert.ToInt32(base.Domain.UserState["FormulaTaskId"]);
			FormulaAccessList formulaAccessList = new FormulaAccessList(list, fmlTaskId, true, Convert.ToBoolean(base.Domain.UserState["CreateNewFormula"]), -1, ExprType.BOOL);
			formulaAccessList.SetIdentify(base.Provider.identifyFlag);
			base.SendMessage(new MsgFormulaResultReturn(formulaAccessList));
			base.Provider.CloseFormulaWindow = true;
			this.ReleaseResource();
		}

		private const string IsRunTime = "IsRunTime";

		internal const string FmlSchemeIdName = "FmlSchemeIdNameInFml";

		public const string _FormulaFmlFormId = "FormulaFmlFormId";
	}

	/// <summary>
	/// Entity encoding and decoding built from plain substring replacement.
	/// </summary>
	public class parseHtmlString
	{
		/// <summary>
		/// Despite the parameter name, the pattern is matched as literal text, not as a regular
		/// expression. Each match is replaced from left to right, and replaced text is not searched
		/// again. For example, ("a&amp;b&amp;c", "&amp;", "&amp;amp;") gives
		/// "a&amp;amp;b&amp;amp;c". A null input returns null, and input with no match is returned
		/// unchanged.
		/// </summary>
		public static string replaceString(string strData, string regex, string replacement)
		{
			if (strData == null)
			{
				return null;
			}
			int num = strData.IndexOf(regex);
			string text = "";
			if (num >= 0)
			{
				while (num >= 0)
				{
					text = text + strData.Substring(0, num) + replacement;
					strData = strData.Substring(num + regex.Length);
					num = strData.IndexOf(regex);
				}
				text += strData;
				return text;
			}
			return strData;
		}

		/// <summary>
		/// "&amp;" is escaped first so that the ampersands inside the entities added later are not
		/// escaped a second time. A null input gives an empty string.
		/// </summary>
		public static string encodeString(string strData)
		{
			if (strData == null)
			{
				return "";
			}
			strData = parseHtmlString.replaceString(strData, "&", "&amp;");
			strData = parseHtmlString.replaceString(strData, "<", "&lt;");
			strData = parseHtmlString.replaceString(strData, ">", "&gt;");
			strData = parseHtmlString.replaceString(strData, "&apos;", "&apos;");
			strData = parseHtmlString.replaceString(strData, "\"", "&quot;");
			return strData;
		}

		/// <summary>
		/// Null or empty input gives an empty string.
		/// </summary>
		public static string decodeString(string strData)
		{
			if (string.IsNullOrEmpty(strData))
			{
				return "";
			}
			strData = parseHtmlString.replaceString(strData, "&lt;", "<");
			strData = parseHtmlString.replaceString(strData, "&gt;", ">");
			strData = parseHtmlString.replaceString(strData, "&apos;", "&apos;");
			strData = parseHtmlString.replaceString(strData, "&quot;", "\"");
			strData = parseHtmlString.replaceString(strData, "&amp;", "&");
			return strData;
		}
	}

	/// <summary>
	/// Value bag for the display-style form. A property with the same name, selDesStyle, on
	/// FieldTableShowForm's provider supplies the mode that GetFieldSelectHtml checks.
	/// </summary>
	public class ShowStyleFormProvider : WebFromProvider, IShowStyleFormProvider, IWebFormProvider
	{
		public string selShowContext { get; set; }

		public string selDesStyle { get; set; }

		public string selTask { get; set; }

		public string SelTaskInit { get; set; }

		public int SetSelectTask { get; set; }

		public int ShowTaskSelect { get; set; }
	}
}
