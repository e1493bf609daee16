/*
 * Metadata-database flavour of the parameter access manager. Supported getters build controllers
 * from the local Client.DataSource definition classes, and eight getters throw
 * NotSupportedException. The only state is Accesstype. Most supported getters create a fresh
 * manager object and ask it for the controller, while the design-time definitions and area runtime
 * getters construct the controller directly.
 */
using System;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BM.BusinessInterface;
namespace CaltaFen.ROL.BM.ParamAccess
{
    public class MdParamAccessManager:IParamAccessManager
    {
        #region IParamAccessManager Members

        public ParamAccessType Accesstype
        {
            get;
            set;
        }

        /// <summary>
        /// Even in this mode the common functions go through CommonFunAccess, which calls the
        /// CommonService web endpoint under CurUrl.
        /// </summary>
        public ICommonFunAccess GetCommonFunAccess()
        {
            return new CommonFunAccess();
        }

        public IDataDefinitionsDesignController GetDataDesignController()
        {
            // A new DataDefinitionManger on each call. The same type also serves the runtime and
            // entity view runtime getters below.
            Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger dataDefinitionManger = new Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger();
            return dataDefinitionManger.GetDesignTimeController();
        }

        public IFormulaDefinitionsDesignController GetFormulaDesignController()
        {
            Client.DataSource.DefinitionsImpl.Formula.FormulaDefinitionsManager formulaDefinitionsManager = new Client.DataSource.DefinitionsImpl.Formula.FormulaDefinitionsManager();
            return formulaDefinitionsManager.getDesignTimeController();
        }

        /// <summary>
        /// Print template design is unsupported here. Only the runtime print controller further
        /// down is served in this mode.
        /// </summary>
        public IPrintTempletDesignController GetPrintTempletDesignController()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// View, entity view and enum data design controllers are available only from
        /// WsParamAccessManager.
        /// </summary>
        public IDesignTimeViewController GetViewDesignController()
        {
            throw new NotSupportedException();
        }


        public IEntityViewDesigntimeController GetEntityViewDesignController()
        {
            throw new NotSupportedException();
        }

        public IDesignTimeEnumDataController GetEnumDataDesignController()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runtime views are served here, whereas the web service manager returns null for this
        /// getter.
        /// </summary>
        public IRunTimeViewController GetRunTimeViewController()
        {
            Client.DataSource.DefinitionsImpl.View.DataViewManager viewManager = new Client.DataSource.DefinitionsImpl.View.DataViewManager();
            return viewManager.GetRuntimeViewController();
        }

        public IDataDefinitionsRuntimeController GetDataDefinitionsRunTimeController()
        {
            Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger dataManager = new Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger();
            return dataManager.GetRuntimeController();
        }

        public IPrintTempletRunTimeController GetPrintTempletRunTimeController()
        {
             Client.DataSource.DefinitionsImpl.PrintTmp.PrintTempletManager printTempletManager = new Client.DataSource.DefinitionsImpl.PrintTmp.PrintTempletManager();
            return printTempletManager.GetRuntimeController();
        }

        public IDesignTimeDefinitionsController GetDesignTimeDefinitionsController()
        {
            return new Client.DataSource.DefinitionsImpl.DesignTimeDefinitionsControllerImpl();
        }

        /// <summary>
        /// Table auth, task link, float region and formula variable design are served only by the
        /// web service manager.
        /// </summary>
        public ITableAuthDefineController GetTableAuthDesignTimeController()
        {
            throw new NotSupportedException();
        }

        public IEntityViewRuntimeController GetEntityViewRuntimeController()
        {
             Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger dataManager = new Client.DataSource.DefinitionsImpl.Data.DataDefinitionManger();
             return dataManager.GetEntityViewRuntimeController();

        }

        /// <summary>
        /// The data area runtime manager exists only in this mode, and WsParamAccessManager throws
        /// for it.
        /// </summary>
        public IDataAreaRuntimeManager GetAreaRuntimeController()
        {
            return new Client.DataSource.DefinitionsImpl.Data.DataAreaRuntimeController();
        }

        public ITaskLinkDesignController GetTaskLinkDesignController()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Business config comes from its own factory rather than a Client.DataSource class. The
        /// web service manager uses BusinessConfigWSImpl instead.
        /// </summary>
        public Definitions.BusinessConfig.IBusinessConfigController GetBusinessConfigController()
        {
            return Definitions.BusinessConfig.BusinessConfigManagerFactory.NewInstance().GetController();
        }

        public IFloatRegionSettingService GetFloatRegionDesignController()
        {
            throw new NotSupportedException();
        }


        public Definitions.Formula.Variable.IFormulaVarDesignController GetFormulaVarDesignController()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
