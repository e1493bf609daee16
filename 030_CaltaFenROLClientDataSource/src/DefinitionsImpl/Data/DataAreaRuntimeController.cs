/*
 * Client proxy for the data area runtime manager that forwards every operation to a remote
 * controller through one ParamModelCaller. Each method packs its arguments into a List<object> in
 * declaration order, sets MethodName and ParameterList on the shared caller, and runs Call. Where
 * a value is returned, it casts the entry stored under "Result" in the caller's Provider. The
 * caller is built on first use from FactoryDesc and ControllerDesc, both created lazily and
 * cached. Because all methods write to the same caller before calling it, two calls on one
 * instance must not overlap, or one call's name and parameters can replace the other's.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    public partial class DataAreaRuntimeController:IDataAreaRuntimeManager
    {
        /// <summary>
        /// Null until FactoryDesc is first read.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
        /// <summary>
        /// Built once on first read with an empty Controllers list and HasController set. It uses
        /// the same factory name and type that DataDefinitionManger uses, but it is a separate
        /// object owned by this instance.
        /// </summary>
        public CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get
            {
                if (_factoryDesc == null)
                {
                    _factoryDesc = new CaltaFen.ROL.DataModel.Impl.FactoryDesc();
                    // Starts empty; ControllerDesc below points back at this factory through its
                    // Factory property but is not added to this list.
                    _factoryDesc.Controllers = new List<CaltaFen.ROL.DataModel.Impl.ControllerDesc>();
                    _factoryDesc.HasController = true;
                    _factoryDesc.FactoryName = "DataDefinitionManger";
                    _factoryDesc.FactoryType = typeof(DataDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }

        private ParamModelCaller _modelCaller;
        /// <summary>
        /// Every read runs InitCaller first. The setter writes the field without setting IsInited,
        /// so a caller assigned before the first read is replaced by a new one; one assigned after
        /// the first read is kept.
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                InitCaller();
                return _modelCaller;
            }
            set
            {
                this._modelCaller = value;
            }
        }
        /// <summary>
        /// Guards InitCaller so the caller is built once per instance and not on every property
        /// read.
        /// </summary>
        private bool IsInited { get; set; }
        private void InitCaller()
        {
            if (!IsInited)
            {

                this._modelCaller = new ParamModelCaller();
                // FactoryDesc is read first, and ControllerDesc reads it again for its Factory, so
                // both descriptions point at the same cached factory object.
                this._modelCaller.FactoryDescribe = this.FactoryDesc;

                this._modelCaller.CallControllerDescribe = this.ControllerDesc;
                // Matches the Session lifetime set on ControllerDesc below.
                this._modelCaller.InstanceTime = InstanceTime.Session;
                IsInited = true;
            }
        }
        /// <summary>
        /// Cached description of the remote controller, built on first read and then reused by
        /// InitCaller.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc _controllerDesc = null;
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new CaltaFen.ROL.DataModel.Impl.ControllerDesc();
                    _controllerDesc.ControllerName = "DataAraeRuntimeManager";
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.Session;
                    // The interface type is recorded as the controller type, not this class.
                    _controllerDesc.ControllerType = typeof(IDataAreaRuntimeManager);
                    // Any exception from this assignment is swallowed, leaving Factory unset; the
                    // description is still cached and returned.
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

        #region IDataAreaRuntimeManager 成员


        /// <summary>
        /// Passes the area definition as the single parameter; nothing is returned.
        /// </summary>
        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            List<object> param = new List<object>();
            param.Add(dataArea);
            // The method name is sent as a string and must match the remote method exactly;
            // renaming the C# method does not change what is called.
            this.ModelCaller.MethodName = "ActivateDataArea";
            this.ModelCaller.ParameterList = param;
            // No result is read, so whatever Call leaves in Provider is ignored here.
            this.ModelCaller.Call();
        }

        public void DeactivateDataArea(DataAreaDefine dataArea)
        {
            List<object> param = new List<object>();
            param.Add(dataArea);
            this.ModelCaller.MethodName = "DeactivateDataArea";
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
        }

        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            List<object> param = new List<object>();
            this.ModelCaller.MethodName = "GetAllActiveDataAreas";
            // An empty list is still assigned so that the parameters left by the previous call on
            // this shared caller are not sent again.
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
            // A null result casts to null; a value of any other type throws InvalidCastException.
            return  (List<DataAreaDefine>)this.ModelCaller.Provider["Result"];
        }

        public List<DataAreaDefine> GetAllDataAreas()
        {

            List<object> param = new List<object>();
            this.ModelCaller.MethodName = "GetAllDataAreas";
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
            return (List<DataAreaDefine>)this.ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The code string is the only parameter; a null result comes back as null.
        /// </summary>
        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            List<object> param = new List<object>();
            param.Add(dataAreaCode);
            this.ModelCaller.MethodName = "QueryDataAreaByCode";
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
            return (DataAreaDefine)this.ModelCaller.Provider["Result"];

        }

        #endregion
    

        /// <summary>
        /// The group methods from here on follow the same pack, name, call and read sequence as the
        /// methods above.
        /// </summary>
        public List<DataAreaGroup> GetRootGroup()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetRootGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        public List<DataAreaGroup> GetAllGroup()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        public List<DataAreaGroup> GetChildGroup(int parentGroupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(parentGroupId);
            ModelCaller.MethodName = "GetChildGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Arguments go in the order groupId1, groupId2, so the remote side receives them by
        /// position.
        /// </summary>
        public void ExchangeGroup(int groupId1, int groupId2)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId1);
            parameterList.Add(groupId2);
            ModelCaller.MethodName = "ExchangeGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Returns a single group, unlike the title queries below, which return lists.
        /// </summary>
        public DataAreaGroup QueryGroupById(int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId);
            ModelCaller.MethodName = "QueryGroupById";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataAreaGroup)ModelCaller.Provider["Result"];
        }

        public List<DataAreaGroup> QueryGroupByTitle(string title)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(title);
            ModelCaller.MethodName = "QueryGroupByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The title comes before the parent ID in the list, matching the parameter order of this
        /// method.
        /// </summary>
        public List<DataAreaGroup> QueryChildGroupByTitle(string title, int pId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(title);
            parameterList.Add(pId);
            ModelCaller.MethodName = "QueryChildGroupByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        public int InsertGroup(DataAreaGroup group)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(group);
            ModelCaller.MethodName = "InsertGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Unboxing needs a boxed int: a null result throws NullReferenceException, and a boxed
            // long or any other type throws InvalidCastException.
            return (int)ModelCaller.Provider["Result"];
        }

        public void UpdateGroup(DataAreaGroup group)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(group);
            ModelCaller.MethodName = "UpdateGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void DelGroup(int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId);
            ModelCaller.MethodName = "DelGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public DataAreaDefine NewDataArea(DataAreaProperty dataAreaProperty)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataAreaProperty);
            ModelCaller.MethodName = "NewDataArea";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataAreaDefine)ModelCaller.Provider["Result"];
        }

        public string GenerateNewCode(DataAreaProperty dataAreaProperty)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataAreaProperty);
            ModelCaller.MethodName = "GenerateNewCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (string)ModelCaller.Provider["Result"];
        }

        public int InsertDataArea(DataAreaDefine dataAreaDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataAreaDefine);
            ModelCaller.MethodName = "InsertDataArea";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int)ModelCaller.Provider["Result"];
        }

        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dataAreaDefine);
            ModelCaller.MethodName = "UpdateDataArea";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Deletion by ID and deletion by code are separate remote methods with different parameter
        /// types.
        /// </summary>
        public void DelDataAreaById(int id)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(id);
            ModelCaller.MethodName = "DelDataAreaById";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void DelDataAreaByCode(string code)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(code);
            ModelCaller.MethodName = "DelDataAreaByCode";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void ExchangeDataArea(int id1, int id2)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(id1);
            parameterList.Add(id2);
            ModelCaller.MethodName = "ExchangeDataArea";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Both overloads send the name GetChildAreasByGroup and differ only in list length: one
        /// element here, two in the overload below.
        /// </summary>
        public List<DataAreaDefine> GetChildAreasByGroup(int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId);
            ModelCaller.MethodName = "GetChildAreasByGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Example: groupId 7 with isRecursive true sends the two-element list [7, true], while the
        /// overload above sends [7].
        /// </summary>
        public List<DataAreaDefine> GetChildAreasByGroup(int groupId, bool isRecursive)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId);
            parameterList.Add(isRecursive);
            ModelCaller.MethodName = "GetChildAreasByGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        public List<DataAreaDefine> QueryDataAreaByTitle(string title)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(title);
            ModelCaller.MethodName = "QueryDataAreaByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The title goes first in the list, then the group ID.
        /// </summary>
        public List<DataAreaDefine> QueryDataAreaInGroupByTitle(string title, int id)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(title);
            parameterList.Add(id);
            ModelCaller.MethodName = "QueryDataAreaInGroupByTitle";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        public DataAreaDefine QueryDataAreaById(int id)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(id);
            ModelCaller.MethodName = "QueryDataAreaById";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (DataAreaDefine)ModelCaller.Provider["Result"];
        }

        public void AddAreaToGroup(int areaId, int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(areaId);
            parameterList.Add(groupId);
            ModelCaller.MethodName = "AddAreaToGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Sends areaId then groupId, the same order AddAreaToGroup uses.
        /// </summary>
        public void RemoveAreaFormGroup(int areaId, int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(areaId);
            parameterList.Add(groupId);
            ModelCaller.MethodName = "RemoveAreaFormGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void RemoveAllLinkByArea(int areaId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(areaId);
            ModelCaller.MethodName = "RemoveAllLinkByArea";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void RemoveAllLinkByGroup(int groupId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupId);
            ModelCaller.MethodName = "RemoveAllLinkByGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Returns only group IDs as List&lt;int&gt;; the next method returns group objects for the
        /// same area ID.
        /// </summary>
        public List<int> GetAllLinkGroupIdByAreaId(int areaId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(areaId);
            ModelCaller.MethodName = "GetAllLinkGroupIdByAreaId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<int>)ModelCaller.Provider["Result"];
        }

        public List<DataAreaGroup> GetAllLinkGroupByAreaId(int areaId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(areaId);
            ModelCaller.MethodName = "GetAllLinkGroupByAreaId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaGroup>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends an empty parameter list, like the other argument-free methods, so the previous
        /// call's parameters are cleared.
        /// </summary>
        public List<DataAreaDefine> GetAllUnGroupedDataAreas()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllUnGroupedDataAreas";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the area definition itself, not its ID, followed by the clearData flag.
        /// </summary>
        public void InitAllTable(DataAreaDefine area, bool clearData)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(area);
            parameterList.Add(clearData);
            ModelCaller.MethodName = "InitAllTable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The enable flag follows the area definition in the list.
        /// </summary>
        public void SetAllTableKeyEnable(DataAreaDefine area, bool enable)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(area);
            parameterList.Add(enable);
            ModelCaller.MethodName = "SetAllTableKeyEnable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// The result must be exactly a List&lt;string&gt;; any other collection type throws
        /// InvalidCastException.
        /// </summary>
        public List<string> GetAllTableSpace()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetAllTableSpace";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<string>)ModelCaller.Provider["Result"];
        }
}
}
