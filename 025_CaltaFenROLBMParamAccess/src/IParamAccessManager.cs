/*
 * Abstract factory for definition controllers. Each getter hands back a controller for one area:
 * data, formulas, print templates, views, enums, table auth, task links, business config, float
 * regions or formula variables. ParamAccessFactory caches one implementation chosen by
 * ParamAccessType. The web service and metadata-database versions each throw NotSupportedException
 * for some getters, so a caller gets only what the active mode supports.
 */
using CaltaFen.ROL.BM.Common;

namespace CaltaFen.ROL.BM.ParamAccess
{
    public interface IParamAccessManager
    {
        /// <summary>
        /// Must hold the type the manager was built for, because ParamAccessFactory compares it
        /// with the current type to decide whether to rebuild.
        /// </summary>
        ParamAccessType Accesstype { get; set; }
        /// <summary>
        /// Both implementations return a new CommonFunAccess on each call.
        /// </summary>
        ICommonFunAccess GetCommonFunAccess();
        CaltaFen.ROL.Definitions.IDataDefinitionsDesignController GetDataDesignController();
        CaltaFen.ROL.Definitions.IFormulaDefinitionsDesignController GetFormulaDesignController();
        CaltaFen.ROL.Definitions.IPrintTempletDesignController GetPrintTempletDesignController();
        CaltaFen.ROL.Definitions.IPrintTempletRunTimeController GetPrintTempletRunTimeController();



        CaltaFen.ROL.Definitions.IDesignTimeViewController GetViewDesignController();
        CaltaFen.ROL.Definitions.IEntityViewDesigntimeController GetEntityViewDesignController();

        CaltaFen.ROL.BM.BusinessInterface.IDesignTimeEnumDataController GetEnumDataDesignController();


        CaltaFen.ROL.Definitions.IRunTimeViewController GetRunTimeViewController();

        CaltaFen.ROL.Definitions.IDataDefinitionsRuntimeController GetDataDefinitionsRunTimeController();


        CaltaFen.ROL.BM.BusinessInterface.IDesignTimeDefinitionsController GetDesignTimeDefinitionsController();

        CaltaFen.ROL.Definitions.ITableAuthDefineController GetTableAuthDesignTimeController();


        CaltaFen.ROL.Definitions.IEntityViewRuntimeController GetEntityViewRuntimeController();

        CaltaFen.ROL.Definitions.IDataAreaRuntimeManager GetAreaRuntimeController();

        CaltaFen.ROL.Definitions.ITaskLinkDesignController GetTaskLinkDesignController();

        CaltaFen.ROL.Definitions.BusinessConfig.IBusinessConfigController GetBusinessConfigController();


        CaltaFen.ROL.Definitions.IFloatRegionSettingService GetFloatRegionDesignController();

        CaltaFen.ROL.Definitions.Formula.Variable.IFormulaVarDesignController GetFormulaVarDesignController();
    }
}
