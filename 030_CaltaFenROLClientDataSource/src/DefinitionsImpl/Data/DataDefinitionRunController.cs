/*
 * Forwards every query about table, field and field-group definitions to a remote model through
 * one shared ParamModelCaller. Each public method packs its arguments into an object list in
 * declaration order, sets the caller's MethodName to the matching name and its ParameterList,
 * invokes Call, then casts the caller's Provider["Result"] to the declared return type. The caller
 * is built lazily on first use from FactoryDesc and a lazily cached ControllerDesc, so FactoryDesc
 * has to be assigned before the first query. Every call overwrites the method name and parameter
 * list left by the previous one on the same caller.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    partial class DataDefinitionRunController : IDataDefinitionsRuntimeController
    {
        /// <summary>
        /// Shared caller reused by every query; stays null until the ModelCaller getter first runs
        /// InitCaller.
        /// </summary>
        private ParamModelCaller _modelCaller = null;
        /// <summary>
        /// Cached controller descriptor, filled once by the ControllerDesc getter and returned on
        /// every later read.
        /// </summary>
        private ControllerDesc _controllerDesc;
        #region 表相关
        /// <summary>
        /// Sends tableId as the only parameter; a null Result comes back as null, while a Result of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        public TableDefine QueryTableDefine(int tableId)
        {
            List<object> pm = new List<object>();
            pm.Add(tableId);
            this.ModelCaller.MethodName = "QueryTableDefine";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (TableDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The list carries taskId first and tableCode second, the same order as this method's
        /// arguments.
        /// </summary>
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            List<object> pm = new List<object>();
            pm.Add(taskId);
            pm.Add(tableCode);
            this.ModelCaller.MethodName = "QueryTableDefineByCodeInTask";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (TableDefine)this.ModelCaller.Provider["Result"];
        }

        public TableDefine QueryTableDefineByCode(string tableDefineCode)
        {
            List<object> pm = new List<object>();
            pm.Add(tableDefineCode);
            this.ModelCaller.MethodName = "QueryTableDefineByCode";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (TableDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Casts to the concrete List&lt;TableDefine&gt;, so a Result that is some other
        /// ICollection&lt;TableDefine&gt; throws InvalidCastException here, unlike the ICollection
        /// casts used by most sibling methods.
        /// </summary>
        public ICollection<TableDefine> QueryAllTableDefineByTask(int taskId)
        {
            List<object> pm = new List<object>();
            pm.Add(taskId);
            this.ModelCaller.MethodName = "QueryAllTableDefineByTask";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (List<TableDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// An empty list is still assigned so the shared caller does not carry over the parameters
        /// from whichever query ran before.
        /// </summary>
        public ICollection<TableDefine> GetAllTableDefine()
        {
            List<object> pm = new List<object>();
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.MethodName = "GetAllTableDefine";
            this.ModelCaller.Call();
            return (ICollection<TableDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Both overloads send the same remote method name, so only the parameter list tells them
        /// apart: here a single int, in the next overload an int followed by a bool.
        /// </summary>
        public ICollection<TableDefine> QueryTableDefineByGroupId(int groupId)
        {
            List<object> pm = new List<object>();
            pm.Add(groupId);
            this.ModelCaller.MethodName = "QueryTableDefineByGroupId";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<TableDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends fieldGroup then isRecursive, two entries, under the same name as the one-argument
        /// overload above.
        /// </summary>
        public ICollection<TableDefine> QueryTableDefineByGroupId(int fieldGroup, bool isRecursive)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldGroup);
            pm.Add(isRecursive);
            this.ModelCaller.MethodName = "QueryTableDefineByGroupId";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<TableDefine>)this.ModelCaller.Provider["Result"];
        }

        #endregion
        #region 字段相关接口

        /// <summary>
        /// Looks up one field by id, following the same pack, call and cast sequence as the table
        /// queries.
        /// </summary>
        public FieldDefine QueryFieldDefine(int fieldId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldId);
            this.ModelCaller.MethodName = "QueryFieldDefine";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (FieldDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The order here is code first, then table id, the reverse of
        /// QueryTableDefineByCodeInTask, which puts the id first.
        /// </summary>
        public FieldDefine QueryFieldByCodeInTable(string fieldCode, int tableId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldCode);
            pm.Add(tableId);
            this.ModelCaller.MethodName = "QueryFieldByCodeInTable";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (FieldDefine)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Unlike FindFieldDefine and QueryFieldByCodeInTable, a code lookup here returns a
        /// collection, so several fields may share one code.
        /// </summary>
        public ICollection<FieldDefine> QueryFieldByCode(string fieldCode)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldCode);
            this.ModelCaller.MethodName = "QueryFieldByCode";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<FieldDefine>)this.ModelCaller.Provider["Result"];
        }

        public FieldDefine FindFieldDefine(string fieldDefineCode)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldDefineCode);
            this.ModelCaller.MethodName = "FindFieldDefine";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (FieldDefine)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            List<object> pm = new List<object>();
            pm.Add(tableId);
            this.ModelCaller.MethodName = "GetAllFieldsInTable";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            // Copies the returned collection into a new List, so the caller gets a list it owns; a
            // null Result makes the List constructor throw ArgumentNullException.
            List<FieldDefine> c = new List<FieldDefine>((ICollection<FieldDefine>)this.ModelCaller.Provider["Result"]);
            return c;
        }

        public List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            List<object> pm = new List<object>();
            pm.Add(formId);
            this.ModelCaller.MethodName = "GetAllFieldsInForm";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            // Direct cast to List<FieldDefine>, so the list object held in Provider is returned as
            // is, not copied.
            return (List<FieldDefine>)this.ModelCaller.Provider["Result"];
        }

        public List<FieldDefine> GetFloatCodeFields(int taskId, int tableId)
        {
            List<object> pm = new List<object>();
            pm.Add(taskId);
            pm.Add(tableId);
            this.ModelCaller.MethodName = "GetFloatCodeFields";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (List<FieldDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The enum value is boxed into the object list unchanged.
        /// </summary>
        public ICollection<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            List<object> pm = new List<object>();
            pm.Add(valueType);
            this.ModelCaller.MethodName = "GetFieldsByFieldValueType";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<FieldDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Unboxing cast to bool: a null Result throws NullReferenceException and a non-bool throws
        /// InvalidCastException, so the remote side must always store a bool.
        /// </summary>
        public bool HasOrderField(int tableId)
        {
            List<object> pm = new List<object>();
            pm.Add(tableId);
            this.ModelCaller.MethodName = "HasOrderField";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (bool)this.ModelCaller.Provider["Result"];
        }

        #endregion
        #region 字段分组相关接口
        public FieldGroup QueryFieldGroup(int fieldGroupId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldGroupId);
            this.ModelCaller.MethodName = "QueryFieldGroup";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (FieldGroup)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
        {
            List<object> pm = new List<object>();
            pm.Add(taskId);
            this.ModelCaller.MethodName = "QueryAllRootFieldGroupsInTask";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            // Cast to the concrete List<FieldGroup> even though the declared return type is
            // ICollection.
            return (List<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldGroup> QueryAllFieldGroups()
        {
            List<object> pm = new List<object>();
            this.ModelCaller.MethodName = "QueryAllFieldGroups";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// As in GetAllTableDefine, the empty list replaces any parameters left from the previous
        /// call; here it is set before MethodName.
        /// </summary>
        public ICollection<FieldGroup> QueryAllRootFieldGroups()
        {
            List<object> pm = new List<object>();
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.MethodName = "QueryAllRootFieldGroups";
            this.ModelCaller.Call();
            return (ICollection<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldGroup> GetChildFieldGroups(int fieldGroupId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldGroupId);
            this.ModelCaller.MethodName = "GetChildFieldGroups";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (ICollection<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Returns the path exactly as stored in Result; a null Result yields null.
        /// </summary>
        public string GetFieldGroupPath(int fieldGroupId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldGroupId);
            this.ModelCaller.MethodName = "GetFieldGroupPath";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (string)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldGroupId);
            this.ModelCaller.MethodName = "GetAllFieldsInGroup";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            // Same defensive copy as GetAllFieldsInTable, with the same ArgumentNullException on a
            // null Result.
            List<FieldDefine> c = new List<FieldDefine>((ICollection<FieldDefine>)this.ModelCaller.Provider["Result"]);
            return c;
        }

        public ICollection<FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldId);
            this.ModelCaller.MethodName = "GetAllFieldGroupByFieldId";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            // Like the code-based lookup below, requires Result to be a List<FieldGroup>.
            return (List<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        public ICollection<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
        {
            List<object> pm = new List<object>();
            pm.Add(fieldCode);
            this.ModelCaller.MethodName = "GetAllFieldGroupByFieldCode";
            this.ModelCaller.ParameterList = pm;
            this.ModelCaller.Call();
            return (List<FieldGroup>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Each read runs InitCaller, which does real work only on the first read. The setter
        /// replaces the field without touching IsInited, so after any read has happened, an
        /// assigned value is returned unchanged by later reads.
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                this.InitCaller();
                return _modelCaller;
            }
            set
            {
                _modelCaller = value;
            }
        }

        /// <summary>
        /// Guards initialisation with a flag instead of a null check, so a caller assigned through
        /// the setter before the first read is still replaced by InitCaller.
        /// </summary>
        private bool IsInited { get; set; }
        /// <summary>
        /// Copies the current FactoryDesc reference into the new caller once; assigning a different
        /// FactoryDesc afterwards does not reach the already built caller.
        /// </summary>
        private void InitCaller()
        {
            if (!IsInited)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = this.FactoryDesc;
                // Reading ControllerDesc here is what triggers the descriptor's own lazy
                // construction.
                _modelCaller.CallControllerDescribe = this.ControllerDesc;
                // The caller uses the same InstanceTime value as the controller descriptor below.
                this._modelCaller.InstanceTime = InstanceTime.EnvirmentInstance;
                IsInited = true;
            }
        }

        /// <summary>
        /// Built on first read and cached by a null check; names the controller by a fixed string
        /// and identifies it by the interface this class implements.
        /// </summary>
        private ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new ControllerDesc();
                    _controllerDesc.ControllerName = "DataDefinitonRunTimeController";
                    _controllerDesc.ControllerTime = InstanceTime.EnvirmentInstance;
                    _controllerDesc.ControllerType = typeof(IDataDefinitionsRuntimeController);
                    // Any exception from assigning Factory is discarded, so the descriptor is
                    // still cached and returned, and later reads do not retry the assignment.
                    try
                    {
                        _controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch
                    {
                    }
                }
                return _controllerDesc;
            }
        }

        /// <summary>
        /// Read by InitCaller and the ControllerDesc getter only at first use, so it must be
        /// assigned before the first query.
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

        #endregion
    

        /// <summary>
        /// Same pattern as the table queries above, keyed by form id.
        /// </summary>
        public ICollection<TableDefine> QueryTableDefineByForm(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "QueryTableDefineByForm";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (ICollection<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the table id and expects a single FieldDefine, or null, back in Result.
        /// </summary>
        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableId);
            ModelCaller.MethodName = "GetFilterUserDataFieldInDictionaryTable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (FieldDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Takes no arguments, so an empty list is still set to clear the parameters of the
        /// previous call.
        /// </summary>
        public List<TableDefine> GetAllFilterUserDataTable()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllFilterUserDataTable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<TableDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Passes the whole FieldDefine object as the single parameter instead of an id or code,
        /// and expects a List&lt;FieldDefine&gt; back.
        /// </summary>
        public List<FieldDefine> GetRefrencedFieldsByField(FieldDefine field)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(field);
            ModelCaller.MethodName = "GetRefrencedFieldsByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FieldDefine>)ModelCaller.Provider["Result"];
        }
}
}
