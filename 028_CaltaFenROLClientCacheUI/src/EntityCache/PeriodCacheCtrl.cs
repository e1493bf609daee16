/*
 * Serves period, entity-view and dimension data for IPeriodDataProvider by running named actions
 * on the ModelNPeriodCache model. Each method then returns a property that the designer binds to
 * the model's provider source. Inputs such as TaskId are set on bound properties before the action
 * runs, and results are read from bound properties afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.Cache.UI.EntityCache
{
    public partial class PeriodCacheCtrl : CaltaFen.ROL.UI.Window.UIControl, IPeriodDataProvider
    {
        public PeriodCacheCtrl()
        {
            InitializeComponent();
        }

        //ii.	期间接口实现（根据任务Id）

        public int TaskId { get; set; }
        /// <summary>
        /// GetAllEntityViewIds and GetPeriodsByTaskId both return this property after their
        /// actions, so each gets whatever the most recent action left here.
        /// </summary>
        public string[][] Periods { get; set; }


        //（1）	加载全部期间（List<Periods> GetAllPeriods();）

        public List<string[][]> AllPeriods { get; set; }

        public List<string[][]> GetAllPeriods()
        {
            Action("ModelNPeriodCache.GetAllPeriods");
            return AllPeriods;
        }

        public int GetEntityViewIdOfPeriod(int taskId)
        {
            return 0;
        }

        public int GetEntityViewIdOfEntity(int taskId)
        {
            return 0;
        }

        //（4）	获取所有期间视图的Id及实体成员视图的Id（string[][] GetAllEntityViewIds();）

        public string[][] GetAllEntityViewIds()
        {
            Action("ModelNPeriodCache.GetAllEntityViewIds");
            return Periods;
        }

        public string GetDimensionNameByEntityViewId(int entityViewId)
        {
            return string.Empty;
        }

        public Dictionary<int, string> DimensionNames { get; set; }
        public Dictionary<int, string> GetAllDimensionNames()
        {
            Action("ModelNPeriodCache.GetAllDimensionNames");
            return DimensionNames;
        }

        //（7）	通过任务Id返回期间和及实体成员（string[][] GetPeriodsByTaskId(int taskId)）
        public string[][] GetPeriodsByTaskId(int taskId)
        {
            // TaskId is bound to the provider source, so it is set first to pass the requested
            // task to the GetPeriodByTask action.
            TaskId = taskId;
            Action("ModelNPeriodCache.GetPeriodByTask");
            return Periods;
        }
    }
}
