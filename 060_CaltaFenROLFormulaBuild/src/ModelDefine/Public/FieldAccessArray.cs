/*
 * Property bag for a field-choice request or result. Every setting is kept in one
 * Dictionary<string, object> under the string keys declared below, so the whole object can travel
 * as that dictionary through the implicit conversions and be rebuilt from it. Setters write to the
 * dictionary directly. Getters read values back with Convert, return a default when a key is
 * absent, and several keep the converted value in a private field. Chosen items are stored under
 * FieldListName as an ArrayList of FieldAccess dictionaries and are turned back into FieldAccess
 * objects when read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using WebUI = System.Web.UI;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public {
	/// <summary>
	/// 公式字段访问数组
	/// </summary>
	public class FieldAccessArray {
		/// <summary>
		/// These constants are the dictionary keys. The stored key is the constant's string value,
		/// not its name, so changing a value stops reads from finding entries written under the old
		/// string.
		/// </summary>
		public const string FieldListName = "FieldListName";
		public const string TaskIdName = "TaskIdName";
		public const string ShowFormListName = "ShowFormList";
		public const string DefaultShowFormIdName = "DefaultShowFormId";
		public const string IdentifyFlag = "IdentifyFlag";
		public const string TaskListName = "TaskListName";
		public const string ResultIsDataLinkFieldName = "ResultIsDataLinkFieldName";
		public const string ChooseFieldTypeName = "CanChooseTypeName";
		public const string ChooseAutoCalFieldTypeName = "CanChooseAutoCalField";
		public const string ChooseAllItems = "CanChooseAllItem";
		public const string IsTryFormulaToFiledStr = "FormulToField";
		public const string FieldIsCanCommonStr = "FieldIsCanCommon";
        public const string IsEnableAddRowBtn = "IsEnableAddRowBtn";
        public const string IsEnableFormulaEditBtn = "IsEnableFormulaEditBtn";
		public const string DesignatedFieldTypeStr = "DesignatedFieldType";
		public const string NotDesignatedFieldTypeStr = "NotDesignatedFieldType";
		public const string CanntClickTreeStr = "CanntShowTree";
		
		/// <summary>
		/// These six fields copy values also held in _jsonData. Each matching getter refreshes its
		/// field from the dictionary on every read where the key exists, so the dictionary stays
		/// the source of truth.
		/// </summary>
		private int _desinatedFieldType = -1;
		private int _notDesinatedFieldType = -1;
		private FieldChooseType _chooseFieldType;
		private FieldAutoCalChooseType _fieldAutoCalChooseType;
		private bool _canntClickTree = false;
		
		private bool _resultIsDataLinkField = false;
		Dictionary<string, object> _jsonData;
		
		/// <summary>
		/// _Identify, _TaskId and _DefaultShowFormId are filled on first read and not refreshed
		/// afterwards; the constructors are the only code shown that writes their keys.
		/// </summary>
		string _Identify;
		int _TaskId = -1;
		List<int> _taskIdList;

		/// <summary>
		/// _ShowFormList and _taskIdList are rebuilt after their setters clear them, while
		/// _FieldAccesses and _AllChooseItems are built once and never cleared.
		/// </summary>
		int _DefaultShowFormId = -1;
		List<int> _ShowFormList;
		List<FieldAccess> _FieldAccesses;
		List<FieldAccess> _AllChooseItems;

		/// <summary>
		/// This constructor starts with an empty _jsonData.
		/// </summary>
		public FieldAccessArray() {
			// No keys are set, so every getter returns its default until a setter writes one.
			_jsonData = new Dictionary<string, object>();
		}

		public void SetIsTryFormulaToField(bool isTryFormulaToField) {
			_jsonData[IsTryFormulaToFiledStr] = isTryFormulaToField;
		}

		/// <summary>
		/// Reads as false when the key is absent; Convert.ToBoolean accepts both the bool the
		/// setter writes and a "True"/"False" string.
		/// </summary>
		public bool IsTryFormulaToFiled {
			get {
				object status;
				if (!_jsonData.TryGetValue(IsTryFormulaToFiledStr, out status)) {
					return false;
				}
				return Convert.ToBoolean(status);
			}
		}

		public void SetFieldIsCanCommon(bool fieldIsCanCommon) {
			_jsonData[FieldIsCanCommonStr] = fieldIsCanCommon;
		}

		/// <summary>
		/// Reads as false when the key is absent, converted in the same way as IsTryFormulaToFiled.
		/// </summary>
		public bool FieldIsCanCommon {
			get {
				object status;
				if (!_jsonData.TryGetValue(FieldIsCanCommonStr, out status)) {
					return false;
				}
				return Convert.ToBoolean(status);
			}
		}

		/// <summary>
		/// Returns FieldChooseType.None when the key is unset. The setter stores a byte, and
		/// reading through Convert.ToInt32 before the byte cast lets the enum be recovered from any
		/// numeric type the dictionary holds.
		/// </summary>
		public FieldChooseType ChooseFieldType {
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(ChooseFieldTypeName, out obj)) {
					return FieldChooseType.None;
				}
				else {
					_chooseFieldType = (FieldChooseType)(byte)Convert.ToInt32(obj);
					return _chooseFieldType;
				}
			}
		}

        /// <summary>
        ///  添加行按钮是否可设置
        /// </summary>
        /// <param name="isEnableAddRowBtn">参数值</param>
        public void SetIsEnableAddRowBtn(bool isEnableAddRowBtn) {
            _jsonData[IsEnableAddRowBtn] = isEnableAddRowBtn;
        }

        /// <summary>
        /// Defaults to true when the key is unset, unlike most flags in this class, which default
        /// to false.
        /// </summary>
        public bool GetIsEnableAddRowBtn {
            get { 
                object status;
                if (!_jsonData.TryGetValue(IsEnableAddRowBtn, out status)) {
                    return true;
                }
                return Convert.ToBoolean(status);

            }
        }

        /// <summary>
        ///  添加按钮是否可设置
        /// </summary>
        /// <param name="isEnableFromulaEditBtn">参数值</param>
        public void SetIsEnableFormulaEditBtn(bool isEnableFromulaEditBtn) {
            _jsonData[IsEnableFormulaEditBtn] = isEnableFromulaEditBtn;
        }

        /// <summary>
        /// Also defaults to true when the key is unset.
        /// </summary>
        public bool GetIsEnableFormulaEidtBtn {
            get {
                object status;
                if (!_jsonData.TryGetValue(IsEnableFormulaEditBtn, out status)) {
                    return true;
                }
                return Convert.ToBoolean(status);
            }
        }

		/// <summary>
		/// The enum is stored as a byte, and the cached field is updated in the same call.
		/// </summary>
		public void SetFieldChooseType(FieldChooseType fieldChooseType) {
				_chooseFieldType = fieldChooseType;
				_jsonData[ChooseFieldTypeName] = (byte)fieldChooseType;
		}

		/// <summary>
		/// Returns None when the key is unset; otherwise it converts the stored byte in the same
		/// way as ChooseFieldType.
		/// </summary>
		public FieldAutoCalChooseType AutoCalCellChooseType {
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(ChooseAutoCalFieldTypeName, out obj)) {
					return FieldAutoCalChooseType.None;
				}
				else {
					_fieldAutoCalChooseType = (FieldAutoCalChooseType)(byte)Convert.ToInt32(obj);
					return _fieldAutoCalChooseType;
				}
			}
		}

		/// <summary>
		/// The enum is stored as a byte, alongside the cached field.
		/// </summary>
		public void SetAutoCalCellChooseType(FieldAutoCalChooseType fieldAutoCalChooseType) {
				_fieldAutoCalChooseType = fieldAutoCalChooseType;
				_jsonData[ChooseAutoCalFieldTypeName] = (byte)fieldAutoCalChooseType;
		}

		/// <summary>
		/// Returns -1 when the key is unset; otherwise it returns the int written by
		/// SetDesignatedFieldType, which is the FieldType cast to int.
		/// </summary>
		public int DesignatedFieldType {//由各种标记组成的指定的字段类型
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(DesignatedFieldTypeStr, out obj)) {
					return -1;
				}
				else {
					_desinatedFieldType = Convert.ToInt32(obj);
					return _desinatedFieldType;
				}
			}
		}

		/// <summary>
		/// The FieldType is stored as a plain int, so the getter returns it without converting back
		/// to FieldType.
		/// </summary>
		public void SetDesignatedFieldType(FieldType designatedFieldType) {
				_desinatedFieldType = (int)designatedFieldType;
				_jsonData[DesignatedFieldTypeStr] = (int)designatedFieldType;
		}

		/// <summary>
		/// Returns -1 when the key is unset, with the same int storage as DesignatedFieldType.
		/// </summary>
		public int NotDesignatedFieldType {//不由各种标记组成的非指定的字段类型
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(NotDesignatedFieldTypeStr, out obj)) {
					return -1;
				}
				else {
					_notDesinatedFieldType = Convert.ToInt32(obj);
					return _notDesinatedFieldType;
				}
			}
		}

		public void SetNotDesignatedFieldType(FieldType notDesignatedFieldType) {
				_notDesinatedFieldType = (int)notDesignatedFieldType;
				_jsonData[NotDesignatedFieldTypeStr] = (int)notDesignatedFieldType;
		}

		/// <summary>
		/// Stored as a bool, and CanChooseAllItems reads it back as false when the key is absent.
		/// </summary>
		public void SetCanChooseAllItems(bool isChooseAllItems)
		{
			_jsonData[ChooseAllItems] = isChooseAllItems;
		}

		public bool CanChooseAllItems {
			get{
				object canClick;
				if(!_jsonData.TryGetValue(ChooseAllItems, out canClick)){
					return false;
				}
				return Convert.ToBoolean(canClick);
			}
		}

		/// <summary>
		/// The key holds the inverse of what callers set: SetCanClickTree(true) stores false. This
		/// getter therefore returns false both when nothing was set and when clicking was allowed.
		/// </summary>
		public bool CanntClickTree {
			get {
				object canntClickTree = null;
				if (!_jsonData.TryGetValue(CanntClickTreeStr, out canntClickTree)) {
					return false;
				}
				else {
					_canntClickTree = Convert.ToBoolean(canntClickTree);
					return _canntClickTree;
				}
			}			
		}

		/// <summary>
		/// The negation happens here, so the stored key always means "cannot click".
		/// </summary>
		public void SetCanClickTree(bool isCanClickTree) {				
			_canntClickTree = !isCanClickTree;
			_jsonData[CanntClickTreeStr] = !isCanClickTree;
		}

		/// <summary>
		/// Read back with Convert.ToBoolean, which parses the string form the setter writes; an
		/// absent key gives false.
		/// </summary>
		public bool ResultIsDataLinkField {
			get {
				object resultIsDataLinkField = null;
				if (!_jsonData.TryGetValue(ResultIsDataLinkFieldName, out resultIsDataLinkField)) {
					return false;
				}
				else {
					_resultIsDataLinkField =  Convert.ToBoolean(resultIsDataLinkField);
					return _resultIsDataLinkField;
				}
			}
		}
		
		/// <summary>
		/// Unlike the other flags, this one is stored as the string produced by bool.ToString
		/// ("True" or "False"), not as a bool.
		/// </summary>
		public void SetResultIsDataLinkField(bool isDataLinkField) {				
				_resultIsDataLinkField = isDataLinkField;
				_jsonData[ResultIsDataLinkFieldName] = isDataLinkField.ToString();
		}

		/// <summary>
		/// Only TaskId and Identify are written; FieldListName is absent until Add is called.
		/// </summary>
		public FieldAccessArray(int taskId, string identifyFlag) {
			_jsonData = new Dictionary<string, object>();
			_jsonData[TaskIdName] = taskId;
			_jsonData[IdentifyFlag] = identifyFlag;
		}
		
		/// <summary>
		/// A null or empty list adds nothing, so FieldListName stays absent and AllChooseItems
		/// yields an empty list. No task id is stored either, so TaskId reads -1.
		/// </summary>
		public FieldAccessArray(List<FieldAccess> fieldAccesses, string identifyFlag) {
			_jsonData = new Dictionary<string, object>();
			if (null != fieldAccesses && 0 != fieldAccesses.Count) {
				foreach (var item in fieldAccesses) {
					Add(item);
				}
			}
			_jsonData[IdentifyFlag] = identifyFlag;
		}

		/// <summary>
		/// Wraps the given dictionary without copying it. The implicit conversion uses this, so
		/// changes made through either the wrapper or the dictionary are seen by the other.
		/// </summary>
		private FieldAccessArray(Dictionary<string, object> jsonData) {
			_jsonData = jsonData;
		}

		/// <summary>
		/// Same as the list constructor, but it also stores the task id first.
		/// </summary>
		public FieldAccessArray(List<FieldAccess> fieldAccesses, int taskId, string identifyFlag) {
			_jsonData = new Dictionary<string, object>();
			_jsonData[TaskIdName] = taskId;
			if(null != fieldAccesses && 0 != fieldAccesses.Count) {
				foreach(var item in fieldAccesses) {
					Add(item);
				}
			}
			_jsonData[IdentifyFlag] = identifyFlag;
		}

		/// <summary>
		/// Adds DefaultShowFormId to the three-argument form; the entry is written even when the
		/// list is null or empty.
		/// </summary>
		public FieldAccessArray(List<FieldAccess> fieldAccesses, int taskId, int defaultShowFormId, string identifyFlag) {
			_jsonData = new Dictionary<string, object>();
			_jsonData[TaskIdName] = taskId;
			if(null != fieldAccesses && 0 != fieldAccesses.Count) {
				foreach(var item in fieldAccesses) {
					Add(item);
				}
			}
			_jsonData[DefaultShowFormIdName] = defaultShowFormId;
			_jsonData[IdentifyFlag] = identifyFlag;
		}

		/// <summary>
		/// Creates the ArrayList under FieldListName on first use, then appends the item's own
		/// dictionary through FieldAccess's implicit conversion, so the list entry is the same
		/// object the FieldAccess wraps. A null item becomes a null entry. Once AllChooseItems has
		/// been read, its cached list does not show items added later.
		/// </summary>
		public void Add(FieldAccess item) {
			object listobj;
			if(!_jsonData.TryGetValue(FieldListName, out listobj)){
				listobj = new ArrayList();
				_jsonData.Add(FieldListName, listobj);
			}
			ArrayList list = listobj as ArrayList;
			list.Add((Dictionary<string, object>)item);
		}

		/// <summary>
		/// Returns -1 when the key is unset. Otherwise the value is converted on first read and
		/// cached, with -1 serving as the not-yet-read marker, so a stored -1 is converted again on
		/// each read.
		/// </summary>
		public int TaskId {
			get {
				object obj = null;
				
				if (!_jsonData.TryGetValue(TaskIdName, out obj)) {
					return -1;
				}
				if (_TaskId==-1) {
					_TaskId = Convert.ToInt32(obj);
				}
				return _TaskId;
			}
		}
		
		/// <summary>
		/// Returns an empty string when the key is unset; otherwise it returns ToString of the
		/// stored value, cached after the first read.
		/// </summary>
		public string Identify {
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(IdentifyFlag, out obj)) {
					return "";
				}
				if (_Identify == null) {
					_Identify = obj.ToString();
				}
				return _Identify;
			}
		}

		/// <summary>
		/// When there is no TaskListName entry but TaskId is set, a fresh one-element list [TaskId]
		/// is built on every read. Otherwise the stored list is converted to ints once and cached.
		/// With neither entry present, obj is null and an empty list is cached.
		/// </summary>
		public List<int> TaskIdList {
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(TaskListName, out obj) && TaskId != -1) {
					_taskIdList = new List<int>();
					_taskIdList.Add(TaskId);
				}
				if (_taskIdList == null) {
					_taskIdList = new List<int>();
					IList taskList = ((IList)obj);
					if (taskList != null) {
						foreach (object data in taskList) {
							_taskIdList.Add(Convert.ToInt32(data));
						}
					}
				}
				return _taskIdList;
			}
			// Clears the cached list, then writes a de-duplicated ArrayList. When value is
			// non-empty and TaskId is positive, TaskId goes first. For example, TaskId 5 with
			// value [3, 5, 3] stores [5, 3]. An empty value stores an empty list even when TaskId
			// is set.
			set {
				ArrayList data = new ArrayList();
				_taskIdList = null;
			    HashSet<int> dataHash = new HashSet<int>();
				if (value.Count > 0 && TaskId > 0) {
					data.Add(TaskId);
                    dataHash.Add(TaskId);
				}
				foreach (int item in value) {
					if (!dataHash.Contains(item)) {
						data.Add(item);
                        dataHash.Add(item);
					}
				}
				_jsonData[TaskListName] = data;
			}
		}

		/// <summary>
		/// Replaces any earlier list with a new ArrayList and clears the cached copy, so the next
		/// read of ShowFormList rebuilds it from the new ids.
		/// </summary>
		public void SetShowFormList(List<int> formId) {
			_jsonData[ShowFormListName] = new ArrayList();
			_ShowFormList = null;
			foreach (int id in formId) {
				((IList)_jsonData[ShowFormListName]).Add(id);
			}
		}

		/// <summary>
		/// Returns null when the list was never set, which differs from the empty list left by
		/// SetShowFormList with no ids. Otherwise the stored values are converted to ints once and
		/// cached.
		/// </summary>
		public List<int> ShowFormList {
			get {
				object obj;
				if (!_jsonData.TryGetValue(ShowFormListName, out obj)) {
					return null;
				}
				if (_ShowFormList==null) {
					_ShowFormList = new List<int>();
					IList formId = (IList)obj;
					foreach (var item in formId) {
						_ShowFormList.Add(Convert.ToInt32(item));
					}
				}
				return _ShowFormList;
			}
		}

		/// <summary>
		/// Returns -1 when the key is unset; like TaskId, the value is converted once and cached,
		/// with -1 as the not-yet-read marker.
		/// </summary>
		public int DefaultShowFormId {
			get {
				object obj = null;
				if (!_jsonData.TryGetValue(DefaultShowFormIdName, out obj)) {
					return -1;
				}
				if (_DefaultShowFormId==-1) {
					_DefaultShowFormId = Convert.ToInt32(obj);
				}
				return _DefaultShowFormId;
			}
		}

		/// <summary>
		/// Built once from AllChooseItems, keeping only items whose type is Field or DataLink.
		/// Items of SurveyTopic or Formular type are dropped, and the filtered list is cached and
		/// never refreshed.
		/// </summary>
		[Obsolete("此属性仅支持指标和数据连接的选择，不支持题目选择，请使用AllChooseItem")]
		public List<FieldAccess> FieldAccesses {
			get {
				if(_FieldAccesses != null) {
					return _FieldAccesses;
				}
				_FieldAccesses = new List<FieldAccess>();
				foreach (var item in AllChooseItems)
				{
					if (FieldSelectType.isItemIsFieldOrDataLink(item.FieldSelectType))
					{
						_FieldAccesses.Add(item);
					}
				}
				return _FieldAccesses;
			}
		}

		/// <summary>
		/// Each stored dictionary goes back through FieldAccess's implicit operator, so a null
		/// entry stays null. If FieldListName is absent, an empty list is cached and returned.
		/// </summary>
		public List<FieldAccess> AllChooseItems {
			get {
				if (_AllChooseItems == null) {
					_AllChooseItems = new List<FieldAccess>();
					object fieldList;
					if (!_jsonData.TryGetValue(FieldListName, out fieldList)) {
						return _AllChooseItems;
					}
					IList fieldIdlist = ((IList)fieldList);                    
                    Dictionary<string, object> data;
					foreach (var item in fieldIdlist) {
                        data = item as Dictionary<string, object>;
                        _AllChooseItems.Add(data);
					}
				}
				return _AllChooseItems;
			}
		}

		/// <summary>
		/// Returns the internal dictionary itself rather than a copy, so edits to the result change
		/// this object.
		/// </summary>
		public static implicit operator Dictionary<string, object>(FieldAccessArray formData) {
			return formData._jsonData;
		}

		/// <summary>
		/// Wraps the dictionary through the private constructor; the cache fields start at their
		/// defaults, so getters read their values from the dictionary.
		/// </summary>
		public static implicit operator FieldAccessArray(Dictionary<string, object> jsonArray) {
			return new FieldAccessArray(jsonArray);
		}

		/// <summary>
		/// Builds a relative path to the field-choose control. ShareDomain is set to domainId, and
		/// IsSingleChoose is 1 for true or 0 for false; for example ("7", true) ends in
		/// ShareDomain=7&amp;IsSingleChoose=1.
		/// </summary>
		public static string GetFieldChooseUrl(string domainId, bool isSingleChoose)
		{
			return string.Format("~/Modules/Common/FieldChoose/FieldChooseCtrl.ascx?ShareDomain={0}&IsSingleChoose={1}", domainId, isSingleChoose ? 1 : 0);
		}

		/// <summary>
		/// Multiple-choice form of the method above: it passes false, so the query carries
		/// IsSingleChoose=0.
		/// </summary>
		public static string GetFieldChooseUrl(string domainId)
		{
			return GetFieldChooseUrl(domainId, false);
		}
	}
}
