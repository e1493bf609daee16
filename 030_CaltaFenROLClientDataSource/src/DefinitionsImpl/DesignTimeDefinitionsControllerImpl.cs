/*
 * Client proxy for the design-time definitions controller, forwarding each call to the remote side
 * through one cached ParamModelCaller. As in DataAreaRuntimeController, each method fills a
 * List<object> in parameter order, sets MethodName and ParameterList, runs Call, and casts the
 * "Result" entry from Provider. Here the factory is BusinessFactoryProvider, and the controller
 * description uses the Factory instance time while the caller itself is set to Session. Calls on
 * one instance share the caller, so they must not overlap.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.ROL.BM.BusinessInterface;

namespace CaltaFen.ROL.Client.DataSource.DefinitionsImpl
{
    /// <summary>
    ///  结构设计运行期控制器实现类
    /// </summary>
    public partial class DesignTimeDefinitionsControllerImpl : IDesignTimeDefinitionsController
    {
        private CaltaFen.ROL.DataModel.Impl.FactoryDesc _factoryDesc;
        /// <summary>
        /// Built once on first read with an empty Controllers list and HasController set;
        /// ControllerDesc and InitCaller both reuse this object.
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
                    _factoryDesc.FactoryName = "BusinessFactoryProvider";
                    _factoryDesc.FactoryType = typeof(CaltaFen.ROL.BM.BusinessInterface.BusinessFactoryProvider);
                }
                return _factoryDesc;
            }
        }

        private ParamModelCaller _modelCaller;
        /// <summary>
        /// Each read runs InitCaller; a value set before the first read is replaced, because the
        /// setter leaves IsInited false.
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
        private bool IsInited { get; set; }
        /// <summary>
        /// Builds the caller once per instance; IsInited blocks rebuilding on later reads.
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
                    _controllerDesc.ControllerName = "DesignTimeDefinitionController";
                    // The controller lifetime here is Factory while the caller in InitCaller is
                    // Session; DataAreaRuntimeController uses Session for both.
                    _controllerDesc.ControllerTime = CaltaFen.ROL.DataModel.Impl.InstanceTime.Factory;
                    _controllerDesc.ControllerType = typeof(CaltaFen.ROL.BM.BusinessInterface.IDesignTimeDefinitionsController);
                    // Any exception while assigning Factory is swallowed, and the description is
                    // cached without it.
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

        #region IDesignTimeDefinitionsController 成员

        public List<FormulaFunItem> GetAllFormulaFunItems()
        {
            List<object> param = new List<object>();
            this.ModelCaller.MethodName = "GetAllFormulaFunItems";
            this.ModelCaller.Call();
            return (List<FormulaFunItem>) this.ModelCaller.Provider["Result"];
        }

        #endregion
    

        /// <summary>
        /// Sends the table type, then the count; the result must be a boxed int[] or the cast
        /// throws.
        /// </summary>
        public int[] GetDefintionsIds(DefinitionTableType dTableTye, int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dTableTye);
            parameterList.Add(count);
            ModelCaller.MethodName = "GetDefintionsIds";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (int[])ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The whole ids array is added as one list element, so the list always has two entries,
        /// for example a table type and the array {3, 5}.
        /// </summary>
        public void DeleteDefinitionsByIds(DefinitionTableType dTableTye, int[] ids)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(dTableTye);
            parameterList.Add(ids);
            ModelCaller.MethodName = "DeleteDefinitionsByIds";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
        }

        /// <summary>
        /// Takes no arguments; the empty list keeps parameters from an earlier call from being sent
        /// again.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            List<object> parameterList = new List<object>();
            ModelCaller.MethodName = "GetServerInfo";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (ServerInfo)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// Five arguments go in declaration order: scheme ID, server code, form index code, start
        /// number, count.
        /// </summary>
        public List<string> GetFormulaCodes(int FormulaSchemeId, string ServerCode, string FormIndexCode, int FromNum, int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(FormulaSchemeId);
            parameterList.Add(ServerCode);
            parameterList.Add(FormIndexCode);
            parameterList.Add(FromNum);
            parameterList.Add(count);
            ModelCaller.MethodName = "GetFormulaCodes";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<string>)ModelCaller.Provider["Result"];
        }

        public List<FormulaFunItem> GetFormulaFunItem(FormulaFunType funType)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(funType);
            ModelCaller.MethodName = "GetFormulaFunItem";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<FormulaFunItem>)ModelCaller.Provider["Result"];
        }

        public List<string> NewStringOrder(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "NewStringOrder";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<string>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The result must be a List&lt;long&gt;; a List&lt;int&gt; would throw
        /// InvalidCastException, since generic lists do not convert between element types.
        /// </summary>
        public List<long> NewIntOrder(int count)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(count);
            ModelCaller.MethodName = "NewIntOrder";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<long>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The result is a list of field lists, cast as one nested type.
        /// </summary>
        public List<List<CaltaFen.ROL.Definitions.FieldDefine>> GetTableEnityKeysInGroup(int groupID)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(groupID);
            ModelCaller.MethodName = "GetTableEnityKeysInGroup";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (List<List<CaltaFen.ROL.Definitions.FieldDefine>>)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The byte array goes in as a single parameter; the bool result is unboxed, so a null
        /// result throws NullReferenceException.
        /// </summary>
        public bool BatchMakeDefinition(byte[] datas)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(datas);
            ModelCaller.MethodName = "BatchMakeDefinition";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        /// <summary>
        /// The three IsExistBizData methods differ only in the ID they send and the remote method
        /// name; each returns the unboxed bool.
        /// </summary>
        public bool IsExistBizDataByFormId(int formId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(formId);
            ModelCaller.MethodName = "IsExistBizDataByFormId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        public bool IsExistBizDataByTableId(int tableId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(tableId);
            ModelCaller.MethodName = "IsExistBizDataByTableId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }

        public bool IsExistBizDataByFieldId(int fieldId)
        {
            List<object> parameterList = new List<object>();
            parameterList.Add(fieldId);
            ModelCaller.MethodName = "IsExistBizDataByFieldId";
            ModelCaller.ParameterList = parameterList;
            ModelCaller.Call();
            return (bool)ModelCaller.Provider["Result"];
        }
}
}
