/*
 * Helpers for the data analysis pages that resolve a task's entity view, load that view's rows and
 * read the user's saved period and data area choices from the profile store.
 * GetEntityTableWithAllRow calls GetEntityViewDefine with the task ID. That overload looks up the
 * task through an authority-aware runtime controller and hands the task definition to the second
 * overload, which picks the first master entity view that is not a period entity. The profile
 * readers build a section name from the task ID and query it for the current user, and a nested
 * namespace declares the analysis module's authority parameter type.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisConst
    {
        /// <summary>
        /// Loads every row of the task's entity view with no master key filter, with rows limited
        /// by the user's authority; the caller disposes the returned table, as AnalysisRangeDefault
        /// does after reading its Count.
        /// </summary>
        public static IEntityTable GetEntityTableWithAllRow(int taskId, IContext rolContext)
        {
            EntityViewDefine entityView = GetEntityViewDefine(taskId, rolContext);

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            query.LoadEntityCss = false;

            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.All;
            query.FilterRowByAuthority = true;
            query.EntityView = entityView;
            return query.ExecuteReader(rolContext);
        }

        public static EntityViewDefine GetEntityViewDefine(int taskId, IContext rolContext)
        {
            IRunTimeViewCtlWithAuthority runtimeCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            // A null task covers both a missing task and one the current user may not see; the
            // message reports the user ID and the task ID.
            TaskDefine task = runtimeCtrl.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new System.NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Context.GetRolContext(rolContext).UserID, taskId));
            }
            return GetEntityViewDefine(task, rolContext);
        }

        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess spAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] definitonIDs = taskDefine.MasterEntitiesID;
            int taskViewId = 0;
            IDataDefinitionsManager dataDefinitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController rtView = dataDefinitionManager.GetEntityViewRuntimeController();
            EntityViewDefine taskEntityView = null;
            // Keeps the first master entity whose table is not a period entity: with IDs {3, 9}
            // where 3 is a period table, view 9 is returned. An empty list or an all-period list
            // leaves taskViewId at 0 and throws below.
            for (int i = 0; i < definitonIDs.Length; i++)
            {
                taskEntityView = rtView.QueryEntityView(definitonIDs[i]);
                if (!spAccess.IsPeriodEntity(taskEntityView.TableID))
                {
                    taskViewId = definitonIDs[i];
                    break;
                }
            }

            if (taskViewId == 0)
            {
                throw new System.ApplicationException("没有查找到EntityViewId");
            }
            return taskEntityView;
        }

        public static string GetPeriodFromProfile(IContext context, int taskId)
        {
            string periodData = null;
            IProfileServices profileService = new ProfileServices();
            ProfileDef<string> profileDef = new ProfileDef<string> { UserID = Context.GetRolContext(context).UserID, Section = GetDefaultPeriodProfileSection(taskId),IsSerialize=false };

            profileDef = profileService.QueryProfile(profileDef);
            if (profileDef != null)
            {
                periodData = profileDef.Contents;
            }
            return periodData;
        }

        public static string GetDataAreaFromProfile(IContext context, int taskId)
        {
            string dataArea = null;
            IProfileServices profileService = new ProfileServices();
            ProfileDef<string> profileDef = new ProfileDef<string> { UserID = Context.GetRolContext(context).UserID, Section = GetDefaultDataAreaProfileSection(taskId) ,IsSerialize=false};

            profileDef = profileService.QueryProfile(profileDef);
            if (profileDef != null)
            {
                // Returns null when no profile entry exists but an empty string when the entry
                // exists with null contents, whereas GetPeriodFromProfile passes null contents
                // through.
                dataArea = profileDef.Contents ?? "";
            }
            return dataArea;
        }

        public static string GetDefaultPeriodProfileSection(int taskId)
        {
            return "entitymanage_tsk_period" + "" + taskId;
        }

        public static string GetDefaultDataAreaProfileSection(int taskId)
        {
            return "entitymanage_tsk_dataarea_" + "" + taskId;
        }
    }

    namespace AnalGuide
    {
        public class AnalysisModuleParam : CaltaFen.ROL.Authority.ModelParamType
        {
            public AnalysisModuleParam()
                : base("DataAnalysis", new[] {new global::Portal.API.Para.TaskGroupParaDefine("TaskGroup",CaltaFen.ROL.Authority.ParaDataType.Guid
                                   ),})
            {

            }
        }
    }
}
