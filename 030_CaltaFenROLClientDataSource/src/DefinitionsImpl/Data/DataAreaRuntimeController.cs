using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataModel.Impl;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data
{
    public partial class DataAreaRuntimeController:IDataAreaRuntimeManager
    {
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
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
                    // Uses the same factory name and type as DataDefinitionManger, so both classes
                    // describe the same server-side factory.
                    _factoryDesc.FactoryType = typeof(DataDefinitionsManagerFactory);
                }
                return _factoryDesc;
            }
        }

        private ParamModelCaller _modelCaller;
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
        private bool IsInited { get; set; }
        /// <summary>
        /// Runs its body once per instance; later calls keep the caller and its last MethodName and
        /// ParameterList.
        /// </summary>
        private void InitCaller()
        {
            if (!IsInited)
            {

                this._modelCaller = new ParamModelCaller();
                this._modelCaller.FactoryDescribe = this.FactoryDesc;

                this._modelCaller.CallControllerDescribe = this.ControllerDesc;
                this._modelCaller.InstanceTime = InstanceTime.Session;
                IsInited = true;
            }
        }
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc _controllerDesc = null;
        private CaltaFen.ROL.DataModel.Impl.ControllerDesc ControllerDesc
        {
            get
            {
                if (_controllerDesc == null)
                {
                    _controllerDesc = new CaltaFen.ROL.DataModel.Impl.ControllerDesc();
                    // The controller name is sent as written, spelling included; the server is
                    // expected to match this exact string.
                    _controllerDesc.ControllerName = "DataAraeRuntimeManager";
                    // Unlike the design-time controller, which uses Factory, this descriptor asks
                    // for a per-session instance.
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.Session;
                    _controllerDesc.ControllerType = typeof(IDataAreaRuntimeManager);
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


        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            List<object> param = new List<object>();
            param.Add(dataArea);
            this.ModelCaller.MethodName = "ActivateDataArea";
            // ParameterList is replaced on every call so arguments from the previous request are
            // not resent.
            this.ModelCaller.ParameterList = param;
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
            // An empty list is set explicitly so earlier arguments such as a data area are
            // cleared.
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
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

        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            List<object> param = new List<object>();
            param.Add(dataAreaCode);
            this.ModelCaller.MethodName = "QueryDataAreaByCode";
            this.ModelCaller.ParameterList = param;
            this.ModelCaller.Call();
            // A cast from a null result gives null, so an unknown code may come back as null
            // rather than throwing here.
            return (DataAreaDefine)this.ModelCaller.Provider["Result"];

        }

        #endregion
    }
}
