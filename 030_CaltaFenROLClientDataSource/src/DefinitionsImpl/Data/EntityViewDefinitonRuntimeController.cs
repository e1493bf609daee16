/*
 * Implements IEntityViewRuntimeController by forwarding each call to a ParamModelCaller. Arguments
 * go into an object list in parameter order, MethodName names the operation, Call runs it, and
 * return values are cast from Provider["Result"]. Unlike DataAreaDesignController, this class does
 * not build a factory descriptor itself. FactoryDesc must be assigned before the first service
 * call, because the caller and the controller descriptor copy it once and cache it. Both the
 * caller and the controller descriptor use PerOperation instance time.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Client.Command.Monitoring;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    public class EntityViewDefinitonRuntimeController : IEntityViewRuntimeController
    {
        /// <summary>
        /// The getter triggers InitCaller, so the first service method creates the caller and all
        /// later methods share it.
        /// </summary>
        private ParamModelCaller ModelCaller
        {
            get
            {
                InitCaller();
                return _modelCaller;
            }

            set { _modelCaller = value; }
        }

        private void InitCaller()
        {
            if (!IsInited)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = this.FactoryDesc;
                _modelCaller.CallControllerDescribe = this.ControllerDesc;
                // PerOperation here matches the ControllerTime set in ControllerDesc. The other
                // controllers in this document use PerSession.
                _modelCaller.InstanceTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerOperation;
                IsInited = true;
            }
        }

        private bool IsInited
        {
            get;
            set;
        }

        ParamModelCaller _modelCaller;
        /// <summary>
        /// Read only when the caller and ControllerDesc are first built. Assigning it afterwards
        /// does not reach either cached object.
        /// </summary>
        public CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get;
            set;
        }
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc _controllerDesc;
        /// <summary>
        /// Cached on first read with the FactoryDesc current at that time. If FactoryDesc is still
        /// null then, Factory stays null.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new CaltaFen.ROL.DataModel.Impl.ControllerDesc();
                    _controllerDesc.ControllerName = "EntityViewRuntimeController";
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerOperation;
                    _controllerDesc.ControllerType = typeof(IEntityViewRuntimeController);
                    try
                    {
                        _controllerDesc.Factory = this.FactoryDesc;

                    }
                    catch (Exception e) { }
                }
                return _controllerDesc;
            }
        }
        #region 服务方法
        /// <summary>
        /// Takes no arguments and returns whatever object Call left under "Result". A null passes
        /// through the reference cast.
        /// </summary>
        public CaltaFen.ROL.Definitions.EntityViewDefine CreateEntityView()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "CreateEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (EntityViewDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The id is boxed into the object list. For example, DeleteEntityView(12) sends a list
        /// holding one boxed 12, and no result is read.
        /// </summary>
        public void DeleteEntityView(int entityViewId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(entityViewId);
            ModelCaller.MethodName = "DeleteEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty parameter list. The whole result is cast to a list of entity view defines.
        /// </summary>
        public List<EntityViewDefine> GetAllEntityView()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Returns a single define for the table id. GetEntityViewByTable sends the same single id
        /// but expects a list.
        /// </summary>
        public CaltaFen.ROL.Definitions.EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(tableId);
            ModelCaller.MethodName = "GetDefaultEntityViewByTable";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (EntityViewDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// One boxed table id. A Result that is not a List&lt;EntityViewDefine&gt; throws
        /// InvalidCastException at the cast.
        /// </summary>
        public List<EntityViewDefine> GetEntityViewByTable(int tableId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(tableId);
            ModelCaller.MethodName = "GetEntityViewByTable";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The unboxing cast needs Result to hold a boxed int. A null throws
        /// NullReferenceException, and a boxed long or any other type throws InvalidCastException.
        /// </summary>
        public int InsertEntityView(CaltaFen.ROL.Definitions.EntityViewDefine entityView)
        {
            List<object> parameters = new List<object>();
            parameters.Add(entityView);
            ModelCaller.MethodName = "InsertEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (int)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Single-id lookup. A null Result is returned as null.
        /// </summary>
        public CaltaFen.ROL.Definitions.EntityViewDefine QueryEntityView(int entityViewId)
        {
            List<object> parameters = new List<object>();
            parameters.Add(entityViewId);
            ModelCaller.MethodName = "QueryEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (EntityViewDefine)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Sends the define object itself as the parameter. No result is read.
        /// </summary>
        public void UpdateEntityView(CaltaFen.ROL.Definitions.EntityViewDefine entityView)
        {
            List<object> parameters = new List<object>();
            parameters.Add(entityView);
            ModelCaller.MethodName = "UpdateEntityView";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    

        /// <summary>
        /// Unlike the methods above, Call is not wrapped in try/catch. Those catches only rethrow,
        /// so exceptions reach the caller the same way.
        /// </summary>
        public List<EntityViewDefine> GetFilterUserDataEntityView(TableDefine table)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(table);
            ModelCaller.MethodName = "GetFilterUserDataEntityView";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }
}
}
