/*
 * Web service flavour of the parameter access manager. Most supported getters build a WSImpl
 * client pointed at an endpoint derived from LocalFactory's CurUrl at the moment of the call.
 * Endpoints are formed by WsParamAccessConst.MakeUrl, so they follow the webservice/name.asmx
 * pattern. Four runtime getters throw NotSupportedException and the runtime view getter returns
 * null, leaving those areas to the metadata-database manager.
 */
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.BM.BusinessWSImpl;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.Client.DefinitionWSImpl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.Definitions.Formula.Variable;
namespace CaltaFen.ROL.BM.ParamAccess
{
    public class WsParamAccessManager:IParamAccessManager
    {
        #region IParamAccessManager成员

        public ParamAccessType Accesstype
        {
            get;
            set;
        }

        public ICommonFunAccess GetCommonFunAccess()
        {
            return new CommonFunAccess();
        }

        public IDataDefinitionsDesignController GetDataDesignController()
        {
            return new DataDefinitionsDesignCtrlWSImpl(MakeUrl(WsParamAccessConst.DataServiceUrl));
        }

        public IFormulaDefinitionsDesignController GetFormulaDesignController()
        {
            return new FormulaDefinitionsDesignCtrlWSImpl(MakeUrl(WsParamAccessConst.FormulaServiceUrl));
        }

        public IPrintTempletDesignController GetPrintTempletDesignController()
        {
            return new PrintTempletDesignCtrlWSImpl(MakeUrl(WsParamAccessConst.PrintTempletServiceUrl));
        }

        public IDesignTimeViewController GetViewDesignController()
        {
            // The view controller needs three endpoints, passed in the order task, form, data
            // service.
            return new DesignTimeViewCtrlWSImpl(MakeUrl(WsParamAccessConst.TaskServiceUrl)
                , MakeUrl(WsParamAccessConst.FormServiceUrl)
                , MakeUrl(WsParamAccessConst.DataServiceUrl));
        }

        public IEntityViewDesigntimeController GetEntityViewDesignController()
        {
            return new EntityViewDesigntimeCtrlWSImpl(MakeUrl(WsParamAccessConst.EntityViewServiceUrl));
        }

        /// <summary>
        /// Reads CurUrl afresh on each call, so a change of server URL applies to clients created
        /// afterwards but not to those already handed out.
        /// </summary>
        private string MakeUrl(string serverName)
        {
            return MakeUrl(LocalFactory.GetInfoVariable().CurUrl, serverName);
        }

        private string MakeUrl(string url, string serverName)
        {
            return WsParamAccessConst.MakeUrl(url, serverName);
        }
        public IDesignTimeEnumDataController GetEnumDataDesignController()
        {
            // Enum data design and the design-time definitions controller below share the
            // BMBusinessService endpoint.
            return new BusinessDesignCtrlWSImpl(MakeUrl(WsParamAccessConst.BMBusinessServiceUrl));
        }

        public IRunTimeViewController GetRunTimeViewController()
        {
            return null;

        }

        public IDataDefinitionsRuntimeController GetDataDefinitionsRunTimeController()
        {
            throw new System.NotSupportedException();
        }

        public IPrintTempletRunTimeController GetPrintTempletRunTimeController()
        {
            throw new System.NotSupportedException();
        }

        public IDesignTimeDefinitionsController GetDesignTimeDefinitionsController()
        {
            return new DefinitionsDesignCtrlWsImpl(MakeUrl(WsParamAccessConst.BMBusinessServiceUrl));
        }

        public ITableAuthDefineController GetTableAuthDesignTimeController()
        {
           return new TableAutheCtrlWSImpl(MakeUrl(WsParamAccessConst.TableAuthServiceUrl));
        }

        public IEntityViewRuntimeController GetEntityViewRuntimeController()
        {
            throw new System.NotSupportedException();
        }

        public IDataAreaRuntimeManager GetAreaRuntimeController()
        {
            throw new System.NotSupportedException();
        }

        public ITaskLinkDesignController GetTaskLinkDesignController()
        {
           return new TaskLinkCtrlWSImpl(MakeUrl(WsParamAccessConst.TaskLinkServiceUrl));
        }

        public IFloatRegionSettingService GetFloatRegionDesignController()
        {
            // The only service name that is a const in WsParamAccessConst, built with the same
            // pattern.
            return new FloatRegionSettingWSImpl(MakeUrl(WsParamAccessConst.FloatRegionSettingWSURL));
        }

        public IBusinessConfigController GetBusinessConfigController()
        {
            // Business config is served through the CommonService endpoint, the same one
            // CommonFunAccess uses.
            return new BusinessConfigWSImpl(MakeUrl(WsParamAccessConst.CommonServiceUrl));
        }

        public IFormulaVarDesignController GetFormulaVarDesignController()
        {
            // Formula variables share the FormulaService endpoint with the formula design
            // controller.
            return new FormulaVarDefinitionsDesignCtrlWSImpl(MakeUrl(WsParamAccessConst.FormulaServiceUrl));

        }

        #endregion
    }
}
