/*
 * Static access points to the design-time controllers for data, views, entity views and formulas.
 * Each property goes back to its factory on every read, so this class holds no state of its own;
 * whether the factories return shared or new instances is decided in the factories.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// 表单设计时控制器
    /// </summary>
    public class DesignCtrl
    {
        public static IDataDefinitionsDesignController DataCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            }
        }

        public static IDesignTimeViewController ViewCtrl
        {
            get
            {
                return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            }
        }

        public static IEntityViewDesigntimeController EntityViewCtrl
        {
            get
            {
                return DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();
            }
        }

        public static IFormulaDefinitionsDesignController FormulaCtrl
        {
            get
            {
                return FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();
            }
        }
    }

}
