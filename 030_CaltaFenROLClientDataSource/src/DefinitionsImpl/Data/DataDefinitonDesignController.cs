/*
 * Forwards table-definition, field-definition, field-group and enum-table operations to a
 * ParamModelCaller by method name, so each public method is a thin proxy. A method packs its
 * arguments into a List<object> in parameter order, sets MethodName and ParameterList on one
 * shared caller, and runs Call(). Methods with a return value then read the object stored under
 * "Result" in Provider and cast it to the declared type. The caller is built lazily on first
 * access to ModelCaller, taking FactoryDesc and a cached ControllerDesc at that moment, so
 * FactoryDesc must be assigned before the first operation. Because every call rewrites state on
 * that single caller, calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.JoinEAP.Common;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data {
	/// <summary>
	/// DataDefinitonDesignController 的样式类型。
	/// </summary>
	/// <remarks>
	/// 对应“[DataDefinitonDesignController]Controller”的样式类型。
	/// </remarks>
	public class DataDefinitonDesignController : IDataDefinitionsDesignController
	{
        /// <summary>
        /// 访问参数订制模型的对象。
        /// </summary>
        private ParamModelCaller _modelCaller;

        /// <summary>
        /// Must be assigned before the first operation, because InitCaller copies this reference
        /// into the caller only once and replacing it later does not reach a caller already built.
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

        #region 表结构定义

        /// <summary>
        /// Only the method name is set before Call; no argument list is built for this call.
        /// </summary>
        public TableDefine CreateTableDefine()
        {
            ModelCaller.MethodName = "CreateTableDefine";
            ModelCaller.Call();

            // The as cast yields null rather than throwing when Result is missing or holds another
            // type.
            return ModelCaller.Provider["Result"] as TableDefine;
        }

        /// <summary>
        /// Sends the definition object as the only argument and returns the integer stored in
        /// Result.
        /// </summary>
        public int InsertTableDefine(TableDefine tableDefine)
        {
            List<Object> list = new List<object>();
            list.Add(tableDefine);
            ModelCaller.ParameterList = list;
            ModelCaller.MethodName = "InsertTableDefine";
            ModelCaller.Call();

            // The (int) cast unboxes Result, so it must hold exactly a boxed int: a null Result
            // throws NullReferenceException and a boxed long or a string throws
            // InvalidCastException.
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the definition as the only argument; no Result is read.
        /// </summary>
        public void UpdateTableDefine(TableDefine tableDefine)
        {
            List<Object> list = new List<object>();
            list.Add(tableDefine);
            ModelCaller.ParameterList = list;
            ModelCaller.MethodName = "UpdateTableDefine";
            ModelCaller.Call();
        }

        /// <summary>
        /// Arguments go in the order tableId, then delLinkedEntities; nothing is read back.
        /// </summary>
        public void DeleteTableDefine(int tableId, bool delLinkedEntities)
        {
            List<Object> list = new List<object>();
            list.Add(tableId);
            list.Add(delLinkedEntities);
            ModelCaller.ParameterList = list;
            ModelCaller.MethodName = "DeleteTableDefine";
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends the task id as the only argument; no Result is read.
        /// </summary>
        public void DeleteTableDefineByTask(int taskId)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);
            ModelCaller.ParameterList = list;
            ModelCaller.MethodName = "DeleteTableDefineByTask";
            ModelCaller.Call();
        }

        /// <summary>
        /// Returns null, not an exception, when Result is null or not a TableDefine.
        /// </summary>
        public TableDefine QueryTableDefine(int tableId)
        {
            List<Object> list = new List<object>();
            list.Add(tableId);

            ModelCaller.MethodName = "QueryTableDefine";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as TableDefine;
        }
        /// <summary>
        /// Two arguments in the order taskId, then tableCode; the as cast yields null for a missing
        /// or mistyped Result.
        /// </summary>
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);
            list.Add(tableCode);

            ModelCaller.MethodName = "QueryTableDefineByCodeInTask";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as TableDefine;
        }

        /// <summary>
        /// The code is the single argument, and one TableDefine comes back.
        /// </summary>
        public TableDefine QueryTableDefinesByCode(string tableCode)
        {
            List<Object> list = new List<object>();
            list.Add(tableCode);

            ModelCaller.MethodName = "QueryTableDefinesByCode";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // Unlike QueryTableDefine, this uses a direct cast, so a Result of another type throws
            // InvalidCastException, while a null Result still returns null.
            return (TableDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the group id and expects a list back.
        /// </summary>
        public List<TableDefine> QueryTableDefineByGroupId(int groupId)
        {
            List<Object> list = new List<object>();
            list.Add(groupId);

            ModelCaller.MethodName = "QueryTableDefineByGroupId";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // The direct cast needs Result to be a List<TableDefine> itself or null; any other
            // collection type throws InvalidCastException.
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the task id and returns the list stored in Result, cast directly.
        /// </summary>
        public List<TableDefine> QueryAllTableDefineByTask(int taskId)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);

            ModelCaller.MethodName = "QueryAllTableDefineByTask";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary> 获取系统中的所有表定义 </summary>
        /// <remarks> 根据表定义需求, 返回所有的表定义 </remarks>
        /// <returns> 类TableDefine的列表 </returns>
        public List<TableDefine> GetAllTableDefine()
        {
            // No argument list is built; only the method name is set before Call.
            ModelCaller.MethodName = "GetAllTableDefine";
            ModelCaller.Call();

            // Direct cast: a null Result returns null, another type throws InvalidCastException.
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 在表结构定义中继续添加扩展列，如果该列已经存在，则不添加
        /// </summary>
        public void AddExtColumnForEnum(int tableDefineId, FieldDefine[] extFieldList)
        {
            List<Object> list = new List<object>();
            list.Add(tableDefineId);
            // The array is added as one element, so the argument list holds two items, the id and
            // the whole array, not one item per field.
            list.Add(extFieldList);

            ModelCaller.MethodName = "AddExtColumnForEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// 创建业务表。如指标计算、指标数据等表,（模块字典表也调用该方法）
        /// </summary>
        public TableDefine CreateTaskPeriodEnum(int taskId, EnumDefineInfo enumDefineInfo)
        {
            // Arguments go in the order taskId, then enumDefineInfo.
            List<Object> list = new List<object>();
            list.Add(taskId);
            list.Add(enumDefineInfo);

            ModelCaller.MethodName = "CreateTaskPeriodEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // Direct cast, so a Result of another type throws instead of returning null.
            return (TableDefine)ModelCaller.Provider["Result"];
        }
        #endregion 表结构定义
        #region 枚举

        /// <summary>
        /// 创建枚举型表
        /// </summary>
        public TableDefine CreateTableDefineForEnum(EnumDefineInfo enumDefineInfo)
        {
            // The enum definition is the only argument.
            List<Object> list = new List<object>();
            list.Add(enumDefineInfo);

            ModelCaller.MethodName = "CreateTableDefineForEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return (TableDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// 修改枚举型的表结构定义
        /// </summary>
        /// <param name="tableId">表定义Id</param>
        /// <param name="enumDefineInfo">表单定义</param>
        /// <param name="unDelFieldCodes">保留列, 以逗号隔开列编码</param>
        public void UpdateTableStructureForEnum(int tableId, EnumDefineInfo enumDefineInfo, string unDelFieldCodes)
        {
            // Three arguments in the order tableId, enumDefineInfo, unDelFieldCodes; the codes
            // string is passed through unchanged.
            List<Object> list = new List<object>();
            list.Add(tableId);
            list.Add(enumDefineInfo);
            list.Add(unDelFieldCodes);

            ModelCaller.MethodName = "UpdateTableStructureForEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// 清掉枚举型表的数据
        /// </summary>
        public void ClearTableDataForEnum(int tableDefineId)
		{
            // Sends the table definition id as the only argument; no Result is read.
            List<Object> list = new List<object>();
            list.Add(tableDefineId);

            ModelCaller.MethodName = "ClearTableDataForEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
		}

        /// <summary>
        /// 更新枚举型的表结构数据（包括增、删、改）。
        /// </summary>
        public void UpdateTableDataForEnum(int tableDefineId, string dataStr)
        {
            // Sends the id and the data string, in that order, with the string passed unchanged.
            List<Object> list = new List<object>();
            list.Add(tableDefineId);
            list.Add(dataStr);

            ModelCaller.MethodName = "UpdateTableDataForEnum";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// 查询枚举型的表结构数据，返回以Xml的格式返回。 
        /// 关键字段说明
        /// <Root> 
        ///     <Data>
        ///         <Code></Code> 
        ///         <CodeName></CodeName>
        ///         <Desc1>
        ///         <Desc2>
        ///         .....
        ///     </Data>
        /// </root>
        /// </summary>
        public string GetEnumData(int tableDefineId)
        {
            // Sends the table definition id and returns the text stored in Result.
            List<Object> list = new List<object>();
            list.Add(tableDefineId);

            ModelCaller.MethodName = "GetEnumData";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // ToString() on a null Result throws NullReferenceException; a string Result comes
            // back as the same text.
            return ModelCaller.Provider["Result"].ToString();
        }
        #endregion 枚举定义

        #region 列属性管理
        /// <summary> 创建FieldDefine组件对象 </summary>
        /// <remarks> 只创建对象，不提交数据库 </remarks>
        /// <returns> 类FieldDefine的对象 </returns>
        /// <seealso> InsertFieldDefine </seealso>
        public FieldDefine CreateFieldDefine()
        {
            // Only the method name is set; no argument list is built before Call.
            ModelCaller.MethodName = "CreateFieldDefine";
            ModelCaller.Call();

            // The as cast returns null when Result is null or not a FieldDefine.
            return ModelCaller.Provider["Result"] as FieldDefine;
        }

        /// <summary> 保存FieldDefine对象到数据库 </summary>
        /// <param name="fieldDefine"> 类FieldDefine的对象 </param>
        /// <remarks> 保存到数据库. 必须保证域的数据库属性是一致的 </remarks>
        public int InsertFieldDefine(FieldDefine fieldDefine)
        {
            // Sends the field definition as the only argument.
            List<Object> list = new List<object>();
            list.Add(fieldDefine);

            ModelCaller.MethodName = "InsertFieldDefine";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // Parsing the text form accepts Result as a boxed int, a long or a numeric string, so
            // a long 42 becomes "42" and then 42; a null Result throws NullReferenceException,
            // non-numeric text throws FormatException, and a value beyond Int32 range throws
            // OverflowException.
            return int.Parse(ModelCaller.Provider["Result"].ToString());
        }

        /// <summary> 更新FieldDefine的修改 </summary>
        /// <param name="fieldDefine"> 类FieldDefine的对象 </param>
        public void UpdateFieldDefine(FieldDefine fieldDefine)
        {
            // Sends the field definition as the only argument; no Result is read.
            List<Object> list = new List<object>();
            list.Add(fieldDefine);

            ModelCaller.MethodName = "UpdateFieldDefine";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary> 删除FieldDefine </summary>
        /// <param name="fieldId"> 列定义ID </param>
        public void DeleteFieldDefine(int fieldId)
        {
            // Sends the field id as the only argument; no Result is read.
            List<Object> list = new List<object>();
            list.Add(fieldId);

            ModelCaller.MethodName = "DeleteFieldDefine";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary> 查询FieldDefine未删除且可用的FieldDefine </summary>
        /// <param name="fieldId"> 列定义ID </param>
        /// <returns> 类FieldDefine的对象 </returns>
        public FieldDefine QueryFieldDefine(int fieldId)
        {
            // Returns null when Result is null or of another type, because of the as cast.
            List<Object> list = new List<object>();
            list.Add(fieldId);

            ModelCaller.MethodName = "QueryFieldDefine";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldDefine;
        }

        /// <summary> 根据FieldDefine编码查询FieldDefine </summary>
        /// <param name="fieldDefineCode"> FieldDefine编码 </param>
        /// <returns> 类FieldDefine的对象 </returns>
        public FieldDefine QueryFieldDefineByCode(string fieldDefineCode)
        {
            // Sends the code string as the only argument.
            List<Object> list = new List<object>();
            list.Add(fieldDefineCode);

            ModelCaller.MethodName = "QueryFieldDefineByCode";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldDefine;
        }

        /// <summary> 根据FieldDefine编码查询FieldDefine </summary>
        /// <param name="fieldDefineCode"> FieldDefine编码 </param>
        /// <param name="tableId"> 表ID </param>
        /// <returns> 类FieldDefine的对象 </returns>
        public FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId)
        {
            // Arguments go code first, then tableId, the reverse of QueryTableDefineByCodeInTask,
            // which puts the id first.
            List<Object> list = new List<object>();
            list.Add(fieldDefineCode);
            list.Add(tableId);

            ModelCaller.MethodName = "QueryFieldDefineByCodeInTable";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldDefine;
        }
        /// <param name="tableId"> 表ID </param>
        public List<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            // Sends the table id; the result is a List<FieldDefine>.
            List<Object> list = new List<object>();
            list.Add(tableId);

            ModelCaller.MethodName = "GetAllFieldsInTable";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // The as cast gives null both for a missing result and for a collection that is not a
            // List<FieldDefine>.
            return ModelCaller.Provider["Result"] as List<FieldDefine>;
        }

        /// <summary> 创建排序列定义 </summary>
        public FieldDefine CreateOrderField(int tableId)
        {
            // Sends the table id and returns the FieldDefine stored in Result, or null if Result
            // is not one.
            List<Object> list = new List<object>();
            list.Add(tableId);

            ModelCaller.MethodName = "CreateOrderField";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldDefine;
        }

        public List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            List<Object> list = new List<object>();
            // The enum value is boxed as FieldValueType, so it keeps its enum type inside the
            // argument list.
            list.Add(valueType);

            ModelCaller.MethodName = "GetFieldsByFieldValueType";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldDefine>;
        }
        #endregion 列属性管理

        #region 列分组管理
        /// <summary>
        /// Only the method name is set; no argument list is built before Call.
        /// </summary>
        public FieldGroup CreateFieldGroup()
        {
            ModelCaller.MethodName = "CreateFieldGroup";
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldGroup;
        }

        /// <summary>
        /// Sends the group as the only argument.
        /// </summary>
        public int InsertFieldGroup(FieldGroup fieldGroup)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroup);

            ModelCaller.MethodName = "InsertFieldGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // Same parse rule as InsertFieldDefine: Result may be a boxed int, long or numeric
            // string; null throws NullReferenceException and non-numeric text throws
            // FormatException.
            return int.Parse(ModelCaller.Provider["Result"].ToString());
        }

        public void UpdateFieldGroup(FieldGroup fieldGroup)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroup);

            ModelCaller.MethodName = "UpdateFieldGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// Arguments go in the order fieldGroupId, then delLinkedEntities; nothing is read back.
        /// </summary>
        public void DeleteFieldGroup(int fieldGroupId, bool delLinkedEntities)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroupId);
            list.Add(delLinkedEntities);

            ModelCaller.MethodName = "DeleteFieldGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends the task id as the only argument; no Result is read.
        /// </summary>
        public void DeleteFieldGroupByTask(int taskId)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);

            ModelCaller.MethodName = "DeleteFieldGroupByTask";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// The as cast returns null for a missing or mistyped Result.
        /// </summary>
        public FieldGroup QueryFieldGroup(int fieldGroupId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroupId);

            ModelCaller.MethodName = "QueryFieldGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as FieldGroup;
        }

        /// <summary>
        /// Arguments go taskId first, then the title string; a list comes back, or null if Result
        /// is not a List&lt;FieldGroup&gt;.
        /// </summary>
        public List<FieldGroup> QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);
            list.Add(fieldGroupTitle);

            ModelCaller.MethodName = "QueryFieldGroupByTitleInTask";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }

        /// <summary>
        /// Sends the task id; the as cast gives null rather than throwing on a mismatched Result.
        /// </summary>
        public List<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);

            ModelCaller.MethodName = "QueryAllRootFieldGroupsInTask";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }

        /// <summary>
        /// Only the method name is set; no argument list is built before Call.
        /// </summary>
        public List<FieldGroup> QueryAllRootFieldGroups()
        {
            ModelCaller.MethodName = "QueryAllRootFieldGroups";
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }

        /// <summary>
        /// Sends the parent group id; a list comes back, or null if Result is not a
        /// List&lt;FieldGroup&gt;.
        /// </summary>
        public List<FieldGroup> GetChildFieldGroups(int fieldGroupId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroupId);

            ModelCaller.MethodName = "GetChildFieldGroups";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }

        /// <summary>
        /// Arguments go taskId first, then tableId; a list comes back, or null if Result is not a
        /// List&lt;FieldDefine&gt;.
        /// </summary>
        public List<FieldDefine> GetFloatCodeFields(int taskId, int tableId)
        {
            List<Object> list = new List<object>();
            list.Add(taskId);
            list.Add(tableId);
            ModelCaller.MethodName = "GetFloatCodeFields";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldDefine>;
        }

        #endregion 列分组管理

        #region 组与列关系维护

        /// <summary>
        /// Arguments go field id first, then group id; RemoveFieldFromGroup below uses the same
        /// order.
        /// </summary>
        public void AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldId);
            list.Add(fieldGroupId);

            ModelCaller.MethodName = "AddFieldToGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }
        /// <summary>
        /// Same argument order as AddFieldToGroup, with fieldId first; nothing is read back.
        /// </summary>
        public void RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldId);
            list.Add(fieldGroupId);

            ModelCaller.MethodName = "RemoveFieldFromGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends the group id; a list comes back, or null if Result is not a
        /// List&lt;FieldDefine&gt;.
        /// </summary>
        public List<FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldGroupId);

            ModelCaller.MethodName = "GetAllFieldsInGroup";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldDefine>;
        }

        /// <summary>
        /// Sends the field id; a list comes back, or null if Result is not a
        /// List&lt;FieldGroup&gt;.
        /// </summary>
        public List<FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
        {
            List<Object> list = new List<object>();
            list.Add(fieldId);

            ModelCaller.MethodName = "GetAllFieldGroupByFieldId";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }

        /// <summary>
        /// Sends the field code string; a list comes back, or null if Result is not a
        /// List&lt;FieldGroup&gt;.
        /// </summary>
        public List<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
        {
            List<Object> list = new List<object>();
            list.Add(fieldCode);

            ModelCaller.MethodName = "GetAllFieldGroupByFieldCode";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<FieldGroup>;
        }
        #endregion 组与列关系维护

        /// <summary> 
        /// 访问参数订制模型的对象。
        /// <remarks>
        /// 会自动检测是否初始化。
        /// </remarks>
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                // Calling InitCaller on every get means whichever method runs first builds the
                // caller; after that the IsInited check makes the call do nothing.
                this.InitCaller();
                return this._modelCaller;
            }
            set
            {
                // A value stored here before the first get is replaced by InitCaller, because
                // IsInited is still false; after that, the stored value is returned as is.
                this._modelCaller = value;
            }
        }

        /// <summary> 订制模型调用工具类对象是否初始化了。 </summary>
        private Boolean IsInited { get; set; }

        /// <summary>
        /// 对订制模型调用工具的对象进行初始化设定。
        /// </summary>
        private void InitCaller()
        {
            // Guarded by IsInited rather than a null check, so once built, whatever the setter
            // stores, even null, is what ModelCaller returns.
            if (!this.IsInited)
            {
                this._modelCaller = new ParamModelCaller();
                // The FactoryDesc reference is copied now, so a later assignment to FactoryDesc
                // does not reach this caller.
                this._modelCaller.FactoryDescribe = this.FactoryDesc;
                // Reading ControllerDesc here builds and caches the descriptor on first use.
                this._modelCaller.CallControllerDescribe = this.ControllerDesc;
                this._modelCaller.InstanceTime = InstanceTime.ByFactory;
                // Set only after every assignment has run, so if construction or a setter throws,
                // the next access tries again from scratch.
                this.IsInited = true;
            }
        }

        /// <summary>
        /// DataDefinitonDesignController 的样式类型。
        /// <remarks>
        /// 对应“[DataDefinitonDesignController]Controller”的样式类型。
        /// </remarks>
        /// </summary>
        private ControllerDesc _controllerDesc;
        private ControllerDesc ControllerDesc
        {
            get
            {
                // Built once and cached; later gets return the same descriptor even if FactoryDesc
                // changes afterward.
                if (this._controllerDesc == null)
                {
                    this._controllerDesc = new ControllerDesc();
                    this._controllerDesc.ControllerName = "DataDefinitonDesignController";
                    this._controllerDesc.ControllerTime = InstanceTime.ByFactory;
                    this._controllerDesc.ControllerType = typeof(IDataDefinitionsDesignController);
                    try
                    {
                        // Any exception from this assignment is swallowed, so the descriptor is
                        // still cached and returned, with its Factory left unset.
                        this._controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch { }
                }

                return this._controllerDesc;
            }
        }
	

        /// <summary>
        /// Sends the form id and casts Result directly to List&lt;TableDefine&gt;; another type
        /// throws InvalidCastException.
        /// </summary>
        public List<TableDefine> QueryTableDefineByForm(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "QueryTableDefineByForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The field object itself, not its id, is the single argument.
        /// </summary>
        public List<TableDefine> GetRefrencedTableByField(FieldDefine field)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(field);
            ModelCaller.MethodName = "GetRefrencedTableByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        public List<int> InsertTableDefines(TableDefine[] tableDefines)
        {
            List<object> parameterList = new List<object>();
            // The whole array is one list element, so the caller receives a single argument.
            parameterList.Add(tableDefines);
            ModelCaller.MethodName = "InsertTableDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Result must be a List<int> or null; an int[] would throw InvalidCastException.
            return (List<int>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The array is passed as one element; no Result is read.
        /// </summary>
        public void UpdateTableDefines(TableDefine[] tableDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableDefines);
            ModelCaller.MethodName = "UpdateTableDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Arguments go in the order id array, then flag; the array stays one element.
        /// </summary>
        public void DeleteTableDefines(int[] tableIds, bool delFieldDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableIds);
            parameterList.Add(delFieldDefine);
            ModelCaller.MethodName = "DeleteTableDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends the count as a boxed int; a direct cast reads the list back.
        /// </summary>
        public List<TableDefine> CreateTableDefines(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "CreateTableDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The id array is a single element; the direct cast throws if Result is not a
        /// List&lt;TableDefine&gt;.
        /// </summary>
        public List<TableDefine> QueryTableDefines(int[] tableIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableIds);
            ModelCaller.MethodName = "QueryTableDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Arguments go in the order id array, then tableKind.
        /// </summary>
        public List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableIds);
            parameterList.Add(tableKind);
            ModelCaller.MethodName = "QueryTableDefinesByTableKind";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the kind as the only argument; a direct cast reads the list back.
        /// </summary>
        public List<TableDefine> GetAllTableDefinesByTableKind(int tableKind)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableKind);
            ModelCaller.MethodName = "GetAllTableDefinesByTableKind";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        public ICollection<FieldDefine> QueryFieldDefinesByCode(string fieldDefineCode)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldDefineCode);
            ModelCaller.MethodName = "QueryFieldDefinesByCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Result may be any object implementing ICollection<FieldDefine>, such as a List or an
            // array.
            return (ICollection<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the title string; same ICollection cast as QueryFieldDefinesByCode.
        /// </summary>
        public ICollection<FieldDefine> QueryFieldDefinesByTitle(string fieldDefineTitle)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldDefineTitle);
            ModelCaller.MethodName = "QueryFieldDefinesByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (ICollection<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Arguments go in the order tableId, then fieldType.
        /// </summary>
        public List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableId);
            parameterList.Add(fieldType);
            ModelCaller.MethodName = "GetAllFieldsInTableByFieldType";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the form id; a direct cast reads the list back.
        /// </summary>
        public List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "GetAllFieldsInForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The field object itself is the single argument.
        /// </summary>
        public List<FieldDefine> GetRefrencedFieldByField(FieldDefine field)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(field);
            ModelCaller.MethodName = "GetRefrencedFieldByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        public List<int> InsertFieldDefines(FieldDefine[] fieldDefines)
        {
            List<object> parameterList = new List<object>();
            // The array is one element; Result must be a List<int> or null.
            parameterList.Add(fieldDefines);
            ModelCaller.MethodName = "InsertFieldDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<int>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The array is passed as one element; no Result is read.
        /// </summary>
        public void UpdateFieldDefines(FieldDefine[] fieldDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldDefines);
            ModelCaller.MethodName = "UpdateFieldDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The id array is one element; no Result is read.
        /// </summary>
        public void DeleteFieldDefines(int[] fieldIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldIds);
            ModelCaller.MethodName = "DeleteFieldDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends the count as a boxed int; a direct cast reads the list back.
        /// </summary>
        public List<FieldDefine> CreateFieldDefines(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "CreateFieldDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The id array is one element; a direct cast reads the list back.
        /// </summary>
        public List<FieldDefine> QueryFieldDefines(int[] fieldIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldIds);
            ModelCaller.MethodName = "QueryFieldDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The table id array is one element; a direct cast reads the list back.
        /// </summary>
        public List<FieldDefine> QueryFieldDefinesByTables(int[] tableIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableIds);
            ModelCaller.MethodName = "QueryFieldDefinesByTables";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        public List<FieldDefine> GetAllFields()
        {
            // An empty list is passed explicitly, so the call carries zero arguments.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFields";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }

        public List<string> GetAllFieldCodes()
        {
            // Empty argument list; Result must be a List<string> or null.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFieldCodes";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<string>)ModelCaller.Provider["Result"];
        }

        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableId);
            ModelCaller.MethodName = "GetFilterUserDataFieldInDictionaryTable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Direct cast: a null Result returns null, another type throws InvalidCastException.
            return (FieldDefine)ModelCaller.Provider["Result"];
        }

        public List<FieldGroup> GetAllFieldGroups()
        {
            // Empty argument list, so the call carries zero arguments.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFieldGroups";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldGroup>)ModelCaller.Provider["Result"];
        }

        public List<GroupDefine> GetAllFieldGroupLink()
        {
            // Empty argument list; the direct cast expects a List<GroupDefine>.
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFieldGroupLink";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<GroupDefine>)ModelCaller.Provider["Result"];
        }
}
}
