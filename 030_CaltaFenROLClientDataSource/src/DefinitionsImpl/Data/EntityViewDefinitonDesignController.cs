/*
 * Forwards entity view operations to a ParamModelCaller by method name, each public method being a
 * thin proxy. A method lists its arguments in parameter order, sets MethodName and ParameterList
 * on one shared caller, runs Call(), and reads Provider["Result"] when it returns a value. The
 * caller is created lazily on first use from FactoryDesc and a cached ControllerDesc, so
 * FactoryDesc must be assigned first. Calls on one instance must not overlap, because they all
 * share that caller's state.
 */
using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data {
	/// <summary>
	/// EntityViewDesigntimeController 的样式类型。
	/// </summary>
	/// <remarks>
	/// 对应“[EntityViewDesigntimeController]Controller”的样式类型。
	/// </remarks>
	public class EntityViewDefinitonDesignController : IEntityViewDesigntimeController
	{
        /// <summary>
        /// 访问参数订制模型的对象。
        /// </summary>
        private ParamModelCaller _modelCaller;

        /// <summary>
        /// Must be assigned before the first operation, since InitCaller copies it into the caller
        /// only once.
        /// </summary>
        public FactoryDesc FactoryDesc { get; set; }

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
                // Whichever method runs first builds the caller; later gets skip creation because
                // IsInited is already true.
                this.InitCaller();
                return this._modelCaller;
            }
            set
            {
                // A value stored before the first get is replaced by InitCaller; after that it is
                // returned as is.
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
            if (!this.IsInited)
            {
                this._modelCaller = new ParamModelCaller();
                this._modelCaller.FactoryDescribe = this.FactoryDesc;
                this._modelCaller.CallControllerDescribe = this.ControllerDesc;
                this._modelCaller.InstanceTime = InstanceTime.ByFactory;
                // Set last, so a failure during construction leaves the flag false and the next
                // access retries.
                this.IsInited = true;
            }
        }

        /// <summary>
        /// EntityViewDesigntimeController 的样式类型。
        /// <remarks>
        /// 对应“[EntityViewDesigntimeController]Controller”的样式类型。
        /// </remarks>
        /// </summary>
        private ControllerDesc _controllerDesc;
        private ControllerDesc ControllerDesc
        {
            get
            {
                // Built once and cached, so a later change to FactoryDesc does not reach it.
                if (this._controllerDesc == null)
                {
                    this._controllerDesc = new ControllerDesc();
                    this._controllerDesc.ControllerName = "EntityViewDesigntimeController";
                    this._controllerDesc.ControllerTime = InstanceTime.ByFactory;
                    this._controllerDesc.ControllerType = typeof(IEntityViewDesigntimeController);
                    try
                    {
                        // Any exception here is swallowed, so the descriptor is cached and
                        // returned without its Factory.
                        this._controllerDesc.Factory = this.FactoryDesc;
                    }
                    catch { }
                }

                return this._controllerDesc;
            }
        }

        public EntityViewDefine CreateEntityView()
        {
            // An empty list is passed explicitly, so the call carries zero arguments.
            List<Object> list = new List<object>();

            ModelCaller.MethodName = "CreateEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // The as cast returns null when Result is null or not an EntityViewDefine.
            return ModelCaller.Provider["Result"] as EntityViewDefine;
        }

        public void DeleteEntityView(int entityViewId)
        {
            List<Object> list = new List<object>();
            list.Add(entityViewId);

            ModelCaller.MethodName = "DeleteEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }

        public List<EntityViewDefine> GetAllEntityView()
        {
            List<Object> list = new List<object>();

            ModelCaller.MethodName = "GetAllEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // Returns null when Result is missing or not exactly a List<EntityViewDefine>.
            return ModelCaller.Provider["Result"] as List<EntityViewDefine>;
        }

        public EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            List<Object> list = new List<object>();
            list.Add(tableId);

            ModelCaller.MethodName = "GetDefaultEntityViewByTable";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as EntityViewDefine;
        }

        public List<EntityViewDefine> GetEntityViewByTable(int tableId)
        {
            List<Object> list = new List<object>();
            list.Add(tableId);

            ModelCaller.MethodName = "GetEntityViewByTable";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            return ModelCaller.Provider["Result"] as List<EntityViewDefine>;
        }

        public int InsertEntityView(EntityViewDefine entityView)
        {
            List<Object> list = new List<object>();
            list.Add(entityView);

            ModelCaller.MethodName = "InsertEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // The unboxing needs a boxed int exactly: a null Result throws NullReferenceException
            // and a boxed long throws InvalidCastException.
            return (int)ModelCaller.Provider["Result"];
        }

        public EntityViewDefine QueryEntityView(int entityViewId)
        {
            List<Object> list = new List<object>();
            list.Add(entityViewId);

            ModelCaller.MethodName = "QueryEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();

            // The as cast gives null instead of throwing when Result is missing or mistyped.
            return ModelCaller.Provider["Result"] as EntityViewDefine;
        }

        public void UpdateEntityView(EntityViewDefine entityView)
        {
            List<Object> list = new List<object>();
            list.Add(entityView);

            ModelCaller.MethodName = "UpdateEntityView";
            ModelCaller.ParameterList = list;
            ModelCaller.Call();
        }
	

        public List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(field);
            ModelCaller.MethodName = "GetRefrencedEntityViewByField";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Direct cast: a null Result returns null, another type throws InvalidCastException.
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }

        public List<int> InsertEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            List<object> parameterList = new List<object>();
            // The whole array is one list element, so the caller receives a single argument.
            parameterList.Add(entityViewDefines);
            ModelCaller.MethodName = "InsertEntityViewDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Result must be a List<int> or null.
            return (List<int>)ModelCaller.Provider["Result"];
        }

        public void UpdateEntityViewDefines(EntityViewDefine[] entityViewDefines)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(entityViewDefines);
            ModelCaller.MethodName = "UpdateEntityViewDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public void DeleteEntityViewDefines(int[] entityViewIds)
        {
            List<object> parameterList = new List<object>();
            // The id array is one element; no Result is read.
            parameterList.Add(entityViewIds);
            ModelCaller.MethodName = "DeleteEntityViewDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        public List<EntityViewDefine> CreateDataRegionDefines(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "CreateDataRegionDefines";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // Sends the count as a boxed int; Result must be a List<EntityViewDefine> or null.
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }

        public List<EntityViewDefine> GetEntityViewsByTable(int[] tableIds)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableIds);
            ModelCaller.MethodName = "GetEntityViewsByTable";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            // The table id array is passed as one element; a direct cast reads the list back.
            return (List<EntityViewDefine>)ModelCaller.Provider["Result"];
        }
}
}
