/*
 * Forwards each data-area operation through one lazily built ParamModelCaller. A method loads its
 * arguments into a new object list, sets the remote method name, runs Call and, for queries, casts
 * the entry stored under "Result" in the caller's Provider. The caller is built on first use from
 * two cached descriptors, both marked PerSession: a factory descriptor, and a controller
 * descriptor that points back at that factory. Every method rewrites the same caller's MethodName
 * and ParameterList, so each one reads its result right after its own Call, before another method
 * on this instance reuses the caller.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Client.Command.Monitoring;
using CaltaFen.ROL.Client.Notification;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    public class DataAreaDesignController:IDataAreaDesignTimeManager
    {
        /// <summary>
        /// Every read goes through InitCaller, so the first service call builds the caller and
        /// every later call reuses that same object.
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

        /// <summary>
        /// The build runs once per instance because IsInited guards it. The two descriptors are
        /// read at that moment, so the caller keeps those references from then on.
        /// </summary>
        private void InitCaller()
        {
            if (!IsInited)
            {
                _modelCaller = new ParamModelCaller();
                _modelCaller.FactoryDescribe = this.FactoryDesc;
                _modelCaller.CallControllerDescribe = this.ControllerDesc;
                _modelCaller.InstanceTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerSession;
                IsInited = true;
            }
        }

        private bool IsInited
        {
            get;
            set;
        }
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
        /// <summary>
        /// Built on first read and then cached. The Controllers list starts empty and is not filled
        /// in this class, even though ControllerDesc sets this factory as its own Factory.
        /// </summary>
        public CaltaFen.ROL.DataModel.Impl.FactoryDesc FactoryDesc
        {
            get
            {
                if (_factoryDesc == null)
                {
                    _factoryDesc = new CaltaFen.ROL.DataModel.Impl.FactoryDesc();
                    _factoryDesc.Controllers = new List<CaltaFen.ROL.DataModel.Impl.ControllerDesc>();
                    _factoryDesc.HasController = true;
                    _factoryDesc.FactoryName = "DataDefinitionManger";
                    _factoryDesc.FactoryType = typeof(CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }
        ParamModelCaller _modelCaller;

        private CaltaFen.ROL.DataModel.Impl.ControllerDesc _controllerDesc;
        /// <summary>
        /// Cached on first read. Its Factory is the same FactoryDesc object that InitCaller hands
        /// to the caller as FactoryDescribe.
        /// </summary>
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new CaltaFen.ROL.DataModel.Impl.ControllerDesc();
                    _controllerDesc.ControllerName = "DataDefinitionsDesignController";
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.PerSession;
                    _controllerDesc.ControllerType = typeof(IDataAreaRuntimeManager);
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
        /// Sends the define as the only parameter. Nothing is read from Provider afterwards, so any
        /// stored result is ignored.
        /// </summary>
        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            List<object> parameters = new List<object>();
            parameters.Add(dataArea);
            ModelCaller.MethodName = "ActivateDataArea";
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
        /// Same single-parameter layout as ActivateDataArea, under the deactivate operation name.
        /// </summary>
        public void DeactivateDataArea(DataAreaDefine dataArea)
        {
            List<object> parameters = new List<object>();
            parameters.Add(dataArea);
            ModelCaller.MethodName = "DeactivateDataArea";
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
        /// Sends an empty parameter list. The reference cast passes a null Result through as null,
        /// and throws InvalidCastException if Result holds another type.
        /// </summary>
        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllActiveDataAreas";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        public List<DataAreaDefine> GetAllDataAreas()
        {
            List<object> parameters = new List<object>();
            ModelCaller.MethodName = "GetAllDataAreas";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (List<DataAreaDefine>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The code string, null included, becomes the one parameter. A null Result comes back as
        /// null.
        /// </summary>
        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            List<object> parameters = new List<object>();
            parameters.Add(dataAreaCode);
            ModelCaller.MethodName = "QueryDataAreaByCode";
            ModelCaller.ParameterList = parameters;
            try
            {
                ModelCaller.Call();
            }
            catch (Exception ex)
            {
                throw;
            }
            return (DataAreaDefine)ModelCaller.Provider["Result"];
        }

        #endregion
    }
}
