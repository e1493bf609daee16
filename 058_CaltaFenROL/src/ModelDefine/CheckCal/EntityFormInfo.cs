/*
 * Describes one entity and form pair built from a JSON string, and decides whether the current
 * user may open data input for it. CanPopDataInput gets the task and period from the domain
 * through CheckResultForm and takes the period's start and end dates. It then asks DataAuthority
 * about the entity within the task's non-period master entity view, and about the form unless the
 * form id is 0. GetDwEntityView finds that view by scanning the task's master entity view ids in
 * order. GetDwTableDefine reuses that view and follows the reference chain of its single
 * business-key field until it reaches an entity table.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using System;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 表单对应的实体信息。
    /// </summary>
    class EntityFormInfo
    {
        public EntityFormInfo()
        { }

        /// <summary>
        /// 实体键
        /// </summary>
        public string EntityKey
        {
            get; set;
        }

        /// <summary>
        /// 实体标题
        /// </summary>
        public string EntityTitle
        {
            get; set;
        }

        /// <summary>
        /// 表单标题
        /// </summary>
        public string FormTitle
        {
            get; set;
        }

        /// <summary>
        /// 表单Id
        /// </summary>
        public int FormId
        {
            get; set;
        }

        /// <summary>
        /// 通过返回的Json字符串到构造的示例。
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        public static EntityFormInfo GetEntityFormInfo(string jsonStr)
        {
            // Null or empty input is rejected before deserialization. JavaScriptSerializer then
            // creates the object through the parameterless constructor and fills the four public
            // properties from JSON members with matching names.
            if (string.IsNullOrEmpty(jsonStr))
            {
                throw new ArgumentException("输入的字符串不合法。", "jsonStr");
            }
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            return jss.Deserialize<EntityFormInfo>(jsonStr);
        }

        /// <summary>
        /// 判断当前是否具有调用数据录入的权限。
        /// </summary>
        /// <param name="entityFormInfo"></param>
        /// <param name="domain"></param>
        /// <param name="context"></param>
        /// <returns>如果具有读权限则返回true，否则返回false。</returns>
        public static bool CanPopDataInput(EntityFormInfo entityFormInfo, ModelDomain domain, IContext context, out string errorMsg)
        {
            // The task id and period come from the domain. The period's duration definition
            // supplies the start and end dates that bound the entity authority check below.
            int taskId = CheckResultForm.GetTaskId(domain);
            TaskPeriodDurDefine tpDur = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, CheckResultForm.GetPeriod(domain));
            // The entity is checked against the task's non-period master entity view.
            // GetDwEntityView throws ROLDataException when the task is not readable or has no such
            // view, so this method can throw as well as return false.
            bool entityCanOperate = DataAuthority.CanOperateEntity(context, GetDwEntityView(taskId, context), CheckResultForm.GetDataArea(domain), entityFormInfo.EntityKey, 0, tpDur.StartDate, tpDur.EndDate);
            if (!entityCanOperate)
            {
                errorMsg = string.Format("对单位【{0}】没有读权限，不能进入数据录入进行数据查看。", entityFormInfo.EntityTitle);
                return false;
            }
            // A form id of 0 ends the check with success once the entity check has passed.
            // errorMsg is assigned on every return path because it is an out parameter.
            if (entityFormInfo.FormId == 0)
            {
                errorMsg = string.Empty;
                return true;            //统汇计算，表单为0 ，则表单权限验证取上层任务的。
            }
            // This check is reached only for a nonzero FormId. Both the entity title and the form
            // title go into the message when it fails.
            var formCanOperate = DataAuthority.CanOperateForm(context, entityFormInfo.FormId, 0);
            if (!formCanOperate)
            {
                errorMsg = string.Format("对单位【{0}】下的表单【{1}】没有读权限，不能进入数据录入进行数据查看。", entityFormInfo.EntityTitle, entityFormInfo.FormTitle);
                return false;
            }
            errorMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// The task is looked up through the authority-aware controller, so a null task means
        /// either no access or no such task, and both cases throw. Master entity view ids are
        /// scanned in array order and the first view whose table is not a period entity is
        /// returned. For example, with ids [7, 9] where view 7's table is a period entity, view 9
        /// is returned. A view id that cannot be found throws at once, even if a later id would
        /// have matched.
        /// </summary>
        private static EntityViewDefine GetDwEntityView(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority _rtVCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDef = _rtVCtlWithAuthority.QueryTaskDefine(taskId);
            // The ROL context is read here only so that the error message can name the user.
            var rolCxt = Nep.Context.GetRolContext(context);
            if (taskDef == null)
            {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolCxt.UserID, taskId));
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            int[] masterEntitiyView = taskDef.MasterEntitiesID;
            if (masterEntitiyView == null || masterEntitiyView.Length == 0)
            {
                throw new ROLDataException(string.Format("任务{0}没有设置主控实体", taskDef.Title));
            }
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRtController = dataDefManager.GetEntityViewRuntimeController();
            IDataDefinitionsRuntimeController dataDefRtController = dataDefManager.GetRuntimeController();
            //从时期及非时期实体视图中查找一个非时期的主控实体视图
            for (int i = 0; i < masterEntitiyView.Length; i++)
            {
                EntityViewDefine entityView = entityViewRtController.QueryEntityView(masterEntitiyView[i]);
                if (entityView == null)
                {
                    throw new ROLDataException(string.Format("无法查询到主控实体视图{0}", masterEntitiyView[i]));
                }
                if (!simpleAccess.IsPeriodEntity(entityView.TableID))//非时期
                {
                    return entityView;
                }
            }
            throw new ROLDataException("没有查找非时期主控实体");
        }
        /// <summary>
        /// Repeats the task and master-view checks, then takes the storage table behind the
        /// non-period master view. That table must have exactly one business-key field. The field's
        /// ReferField links are followed until one is 0, and the table owning that last field must
        /// be an entity table. For example, if key field A refers to B and B's ReferField is 0, the
        /// owner table of B is returned.
        /// </summary>
        private static TableDefine GetDwTableDefine(int taskId, IContext context)
        {
            IRunTimeViewCtlWithAuthority _rtVCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDef = _rtVCtlWithAuthority.QueryTaskDefine(taskId);
            var rolCxt = Nep.Context.GetRolContext(context);
            if (taskDef == null)
            {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolCxt.UserID, taskId));
            }
            int[] masterEntitiyView = taskDef.MasterEntitiesID;
            if (masterEntitiyView == null || masterEntitiyView.Length == 0)
            {
                throw new ROLDataException(string.Format("任务{0}没有设置主控实体", taskDef.Title));
            }
            IDataDefinitionsManager dataDefManager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController dataDefRtController = dataDefManager.GetRuntimeController();
            EntityViewDefine entityView = GetDwEntityView(taskId, context);
            TableDefine tableDefine = dataDefRtController.QueryTableDefine(entityView.TableID);
            if (tableDefine == null)
            {
                throw new ROLDataException(string.Format("无法查找到任务{0}对应的非时期主控实体视图对应的存储表", taskId));
            }
            int[] fldIDs = tableDefine.BizKeyFieldsID;
            // Tables with zero or several business keys throw NotSupportedException, so the loop
            // below always handles a single field.
            if (fldIDs.Length != 1)
            {
                throw new NotSupportedException("此方法只支持非时期主控实体视图对应的存储表中主键个数为1的情况");
            }
            FieldDefine[] fldsDef = new FieldDefine[fldIDs.Length];
            int count = 0;
            foreach (int item in fldIDs)
            {
                fldsDef[count] = dataDefRtController.QueryFieldDefine(item);
                if (fldsDef[count] == null)
                {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableDefine.ID, item));
                }
                count++;
            }
            FieldDefine prevFldDef = null;
            FieldDefine currFldDef = fldsDef[0];
            // Each step replaces the current field with the field it refers to. The loop stops at
            // the first field whose ReferField is 0.
            while (currFldDef.ReferField != 0)//找到(存储实体表对应实体视图的)每个实体的主指标
            {
                prevFldDef = currFldDef;
                currFldDef = dataDefRtController.QueryFieldDefine(currFldDef.ReferField);
                if (currFldDef == null)
                {
                    // prevFldDef keeps the referring field, so the error can name the field whose
                    // reference could not be resolved.
                    throw new ROLDataException(string.Concat("指标", prevFldDef.Title, "[", prevFldDef.ID, "]的引用指标", prevFldDef.ReferField, " 查询不到，请检查参数"));
                }
            }
            TableDefine tableDef = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(currFldDef.OwnerTableID);
            if (tableDef == null)
            {
                throw new ROLDataException(string.Format("无法查询到指标{0}对应的存储表{1}", currFldDef.ID, currFldDef.OwnerTableID));
            }
            // The end of the chain must belong to a table of kind TK_ENTITY; any other kind throws
            // rather than being returned.
            if (tableDef.Kind != TableKind.TK_ENTITY)
            {
                throw new ROLDataException(string.Format("存储表{0}[{1}]的类型不是实体表类型", tableDef.ID, tableDef.Code));
            }
            return tableDef;
        }
    }
}
