/*
 * Answers permission questions for the current user in one of two ways: by taking an authority
 * ticket from the ROL context under a fixed resource category key and calling canAct with an
 * operation number, or by delegating to an IDataAuthAssist that is created once per ROL context
 * and cached there. Entity checks first get a resource key from the assist. They pass dates to
 * canAct only when the entity table, or a table it reaches through a single business key
 * reference, supports dated versions. The key builders produce the et_ resource strings. The query
 * helpers turn a ticket's permitted keys into a filter list for data queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib;

using com.miletra.nr.bi;
using com.miletra.expression.common;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.exception;
using com.miletra.authority.option;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 权限访问
    /// </summary>
    public class DataAuthority
    {
        /// <summary>
        /// Ticket category for field rights. CanReadField and CanWriteField use the field
        /// definition's ID as the resource key, with operation 0 to read and 1 to write.
        /// </summary>
        public const string FieldResKey = "sys_fields";

        /// <summary>
        /// Entity operation ids (ToolBarPlugNew): data input is the entity commit right, data
        /// approve the entity reject right (4 and 5, as ToolBarPlug's OperType at the same place).
        /// </summary>
        public static class Operate
        {
            public const int DataInput = 4;
            public const int DataApprove = 5;
        }

        /// <summary>
        /// Form operation ids (ToolBarPlugNew): upload and the audit return right (2), audit
        /// return and approve (3), as ToolBarPlug's OperType Form_Commit/Form_Reject at the same place.
        /// </summary>
        public static class Right
        {
            public const int UploadAduitReturn = 2;
            public const int AduitReturnApprove = 3;
        }

        /// <summary>
        /// Ticket category for form rights. Operation 0 is read and 1 is write, and CanOperateForm
        /// passes any other number, such as a Right value, through unchanged.
        /// </summary>
        public const string FormResKey = "sys_forms";

        public const string DesFormResKey = "sys_des_forms";

        public const string ButtonResKey = "sys_buttons";

        /// <summary>
        /// Ticket category for data areas. The area methods use operation 0 to read, 1 to write, 2
        /// to configure and 3 to delete.
        /// </summary>
        public const string AreaResKey = "sys_dataAreaModals";

        /// <summary>
        /// Ticket category for formula schemes, checked with 0 to read, 1 to write and 2 to delete.
        /// Delete is 2 here, while data areas and records use 3 for delete.
        /// </summary>
        public const string FormulaSchemeResKey = "sys_formulascheme";

        public const string EntityViewResKey = "EntityView";

        public const string EntityGroupResKey = "EntityGroupResc";

        public const string TabResourceKeySuffix = "_TAB";

        public const string MoudeleResourceKeySuffix = "_MOD";

        /// <summary>
        /// GetQueryFilterList strips the three duty codes from every filter list it builds. Each
        /// code has a paired display title.
        /// </summary>
        public const string DutyResCodeForOwner = "vgd__owner";

        public const string DutyResTitleForOwner = "所属单位本部";

        public const string DutyResCodeForChildren = "vgd__children";

        public const string DutyResTitleForChildren = "所属单位直属下级";

        public const string DutyResCodeForGrandChildren = "vgd__grandchildren";

        public const string DutyResTitleForGrandChildren = "所属单位非直属下级";

        /// <summary>
        /// 获取实体权限辅助接口对象
        /// </summary>
        public static IDataAuthAssist GetAuthAssist(IContext context)
        {
            // The assist is cached in the ROL context. The first call creates it through the
            // default provider and stores it, and later calls with the same context reuse that
            // instance.
            ROLContext rolContext = Context.GetRolContext(context);
            IDataAuthAssist authAssist = rolContext.Get<IDataAuthAssist>();
            if (authAssist == null)
            {
                authAssist = DefaultDataAccessProvider.NewDataAuthAssist(context);
                rolContext.Put<IDataAuthAssist>(authAssist);
            }
            return authAssist;
        }

        public static bool CanReadField(IContext context, FieldDefine fieldDefine)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FieldResKey);
            return auth.canAct(fieldDefine.ID, 0);
        }

        public static bool CanWriteField(IContext context, FieldDefine fieldDefine)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FieldResKey);
            return auth.canAct(fieldDefine.ID, 1);
        }

        public static bool CanReadForm(IContext context, int formId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormResKey);
            return auth.canAct(formId, 0);
        }

        public static bool CanWriteForm(IContext context, int formId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormResKey);
            return auth.canAct(formId, 1);
        }

        public static bool CanOperateForm(IContext context, int formId, int operationId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormResKey);
            return auth.canAct(formId, operationId);
        }

        public static bool CanReadScheme(IContext context, int schemeId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormulaSchemeResKey);
            return auth.canAct(schemeId, 0);
        }

        public static bool CanWriteScheme(IContext context, int schemeId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormulaSchemeResKey);
            return auth.canAct(schemeId, 1);
        }

        public static bool CanDeleteScheme(IContext context, int schemeId)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(FormulaSchemeResKey);
            return auth.canAct(schemeId, 2);
        }

        /// <summary>
        /// Older overload that takes a raw operation number. The AccessState overload below casts
        /// its enum to the same int before calling the assist.
        /// </summary>
        [Obsolete]
        public static bool CanOperateTask(IContext context, int taskId, int operationId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateTask(taskId, operationId);
        }

        /// <summary>Whether the user may read or write the task.</summary>
        public static bool CanOperateTask(IContext context, int taskId, AccessState state)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateTask(taskId, (int)state);
        }

        /// <summary>
        /// On the assist, using a task is operation 0 and calculating it is operation 1.
        /// </summary>
        public static bool CanUseTask(IContext context, int taskId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateTask(taskId, 0);
        }

        public static bool CanCalculateTask(IContext context, int taskId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateTask(taskId, 1);
        }

        /// <summary>
        /// Returns the assist's list of form ids in the task that allow the given operation.
        /// </summary>
        public static System.Collections.Generic.List<int> GetCanOperateFormsInTask(IContext context, int taskId, int operationId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.GetCanOperateFormsInTask(taskId, operationId);
        }

        public static bool CanReadDataArea(IContext context, string dataAreaCode)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(AreaResKey);
            // A null or empty area code is checked under the fixed key DefaultAreaResCode, so a
            // call without an area still hits a single resource. The other three area methods
            // repeat the same substitution.
            if (string.IsNullOrEmpty(dataAreaCode))
                dataAreaCode = "DefaultAreaResCode";
            return auth.canAct(dataAreaCode, Convert.ToInt32(0));
        }

        public static bool CanWriteDataArea(IContext context, string dataAreaCode)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(AreaResKey);
            if (string.IsNullOrEmpty(dataAreaCode))
                dataAreaCode = "DefaultAreaResCode";
            return auth.canAct(dataAreaCode,
                Convert.ToInt32(1));
        }

        public static bool CanConfigDataArea(IContext context, string dataAreaCode)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(AreaResKey);
            if (string.IsNullOrEmpty(dataAreaCode))
                dataAreaCode = "DefaultAreaResCode";
            return auth.canAct(dataAreaCode,
                Convert.ToInt32(2));
        }

        public static bool CanDeleteDataArea(IContext context, string dataAreaCode)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(AreaResKey);
            if (string.IsNullOrEmpty(dataAreaCode))
                dataAreaCode = "DefaultAreaResCode";
            return auth.canAct(dataAreaCode,
                Convert.ToInt32(3));
        }

        /// <summary>
        /// Bulk entity checks go to the assist with a name-value set of keys, scoped to a task,
        /// using 0 to read and 1 to write.
        /// </summary>
        public static bool CanReadEntitys(IContext context, string dataAreaCode, INameValueProvider entityKeys, int taskId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateEntitys(dataAreaCode, entityKeys, Convert.ToInt32(0), taskId);
        }

        public static bool CanWriteEntitys(IContext context, string dataAreaCode, INameValueProvider entityKeys, int taskId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateEntitys(dataAreaCode, entityKeys, Convert.ToInt32(1), taskId);
        }

        public static bool CanOperateEntitys(IContext context, string dataAreaCode, INameValueProvider entityKeys, int operationId, int taskId)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateEntitys(dataAreaCode, entityKeys, operationId, taskId);
        }

        public static bool CanReadEntity(IContext context, EntityViewDefine entityView, string dataAreaCode, object entityKey, DateTime fromDate, DateTime toDate)
		{
            // The ticket category is whatever key the assist resolves for this view and area, not
            // necessarily the GetEntityResKey string.
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(GetRealEntityResKey(context, entityView, dataAreaCode));
            IDataDefinitionsRuntimeController runtimeCntroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // If QueryTableDefine returns null, TableIsFurtherSurportDateVersion throws
            // ArgumentNullException before any right is checked.
            TableDefine dataTable = runtimeCntroller.QueryTableDefine(entityView.TableID);
            // Dates are passed to canAct only when the table or a table it references supports
            // dated versions. Otherwise fromDate and toDate are ignored.
            if (!TableIsFurtherSurportDateVersion(dataTable))
            {
                return auth.canAct(entityKey, Convert.ToInt32(0));
            }
            return auth.canAct(entityKey, Convert.ToInt32(0), fromDate, toDate);
        }

        public static bool CanWriteEntity(IContext context, EntityViewDefine entityView, string dataAreaCode, object entityKey, DateTime fromDate, DateTime toDate)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(GetRealEntityResKey(context, entityView, dataAreaCode));
            IDataDefinitionsRuntimeController runtimeCntroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine dataTable = runtimeCntroller.QueryTableDefine(entityView.TableID);
            if (!TableIsFurtherSurportDateVersion(dataTable))
            {
                return auth.canAct(entityKey, Convert.ToInt32(1));
            }
            return auth.canAct(entityKey, Convert.ToInt32(1), fromDate, toDate);
        }

        /// <summary>
        /// Single-date variant: on dated tables it asks canAct about one date instead of a range.
        /// </summary>
        public static bool CanOperateEntity(IContext context, EntityViewDefine entityView, string dataAreaCode, object entityKey, int operationId, DateTime date)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(GetRealEntityResKey(context, entityView, dataAreaCode));
            IDataDefinitionsRuntimeController runtimeCntroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine dataTable = runtimeCntroller.QueryTableDefine(entityView.TableID);
            if (!TableIsFurtherSurportDateVersion(dataTable))
            {
                return auth.canAct(entityKey, operationId);
            }
            return auth.canAct(entityKey, operationId, date);
        }

        public static bool CanOperateEntity(IContext context, EntityViewDefine entityView, string dataAreaCode, object entityKey, int operationId, DateTime fromDate, DateTime toDate)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(GetRealEntityResKey(context, entityView, dataAreaCode));
            IDataDefinitionsRuntimeController runtimeCntroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine dataTable = runtimeCntroller.QueryTableDefine(entityView.TableID);
            if (!TableIsFurtherSurportDateVersion(dataTable))
            {
                return auth.canAct(entityKey, operationId);
            }
            return auth.canAct(entityKey, operationId, fromDate, toDate);
        }

        /// <summary>
        /// Record checks go to the assist with operation 0 to read, 1 to write and 3 to delete.
        /// CanOperateRecord passes any caller-given number.
        /// </summary>
        public static bool CanReadRecord(IContext context, int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, INameValueProvider recordDimensionValues)
		{
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 0);
        }

        public static bool CanWriteRecord(IContext context, int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, INameValueProvider recordDimensionValues)
		{
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 1);
        }

        public static bool CanDeleteRecord(IContext context, int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, INameValueProvider recordDimensionValues)
		{
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, 3);
        }

        public static bool CanOperateRecord(IContext context, int taskId, int tableId, string dataAreaCode, DateTime fromDate, DateTime toDate, INameValueProvider recordDimensionValues, int operationId)
		{
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.CanOperateRecord(taskId, tableId, dataAreaCode, fromDate, toDate, recordDimensionValues, operationId);
        }

        /// <summary>
        /// 得到该表的权限关联模式
        /// </summary>
        /// <param name="isStandAloneEntity">是否单维度单资源方式；查询CQRQ表时，如果是在独立查询窗口则传入true；如果是在套合并查询窗口则传入false</param>
        public static TableAuthMode GetTableAuthMode(TableDefine tableDefine, bool isStandAloneEntity)
        {
            // Example: an ETABLE queried in a stand-alone window gives StandAloneAnd3DimResource,
            // and the same table in a combined window gives Standard3DimResource. Any kind other
            // than ETABLE and RETABLE gives DynamicDimCollection.
            TableKind kind = tableDefine.Kind;
            switch (kind)
			{
                case TableKind.TABLE_KIND_ETABLE:
					if (isStandAloneEntity)
					{
					    return TableAuthMode.StandAloneAnd3DimResource;
					}
					return TableAuthMode.Standard3DimResource;
                case TableKind.TABLE_KIND_RETABLE:
					return TableAuthMode.Standard3DimResource;
                default:
					return TableAuthMode.DynamicDimCollection;
			}
        }

        #region 表资源
        public static string GetTableResKey(TableDefine entityTableDefine, string dataAreaCode)
        {
            // Entity tables and CQRQ tables are refused here with NotSupportedException. Their
            // keys are built by the entity view methods below.
            if (entityTableDefine.Kind == TableKind.TABLE_KIND_ETABLE ||
                entityTableDefine.Kind == TableKind.TABLE_KIND_CQRQ)
                throw new NotSupportedException("方法调用错误，不能用GetTableResKey方法获取实体数据资源代码。");
            
            if (entityTableDefine.UseDataAreas == false || string.IsNullOrEmpty(dataAreaCode))
            {
	            int id = entityTableDefine.ID;
	            // The quoted part of the format is literal text, so table ID 12 gives et_12.
	            return id.ToString("'et_'0");
            }
            
	        // When areas are in use the format adds a trailing underscore, so ID 12 with area A1
	        // gives et_12_A1.
	        return entityTableDefine.ID.ToString("'et_'0'_'") + dataAreaCode;
        }
        #endregion

        #region 视图资源
        public static string GetEntityResKey(EntityViewDefine entityView, string dataAreaCode)
        {
            if (entityView == null) 
				throw new ArgumentNullException("entityView");
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(entityView.TableID);
            if (tableDefine == null)
                throw new AuthorityException("存储表" + entityView.TableID + "不存在！");
            // Tables that do not use data areas drop the area. Table 5 with view 7 gives
            // et_t5_v7_a whatever area is passed, while a table that uses areas, with area X,
            // gives et_t5_v7_aX.
            string newAreaCode = tableDefine.UseDataAreas ? dataAreaCode : string.Empty;
            return string.Format("et_t{0}_v{1}_a{2}", entityView.TableID, entityView.ID, newAreaCode);
        }

        public static string GetRealEntityResKey(IContext context, EntityViewDefine entityView, string dataAreaCode)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            return assist.GetRealTableResKey(entityView, dataAreaCode);
        }

        public static bool IsDwResource(IContext context, string resourceCategoryCode)
        {
            if (string.IsNullOrEmpty(resourceCategoryCode))
            {
                return false;
            }
            // Only the et_t prefix is tested. It matches keys from GetEntityResKey but not keys
            // from GetTableResKey such as et_12, and the context argument is not used.
            return resourceCategoryCode.StartsWith("et_t");
        }

        public static ResourceCategory GetTableResource(EntityViewDefine entityView, string dataAreaCode)
        {
            // Looks up the resource category registered under the GetEntityResKey string for this
            // view and area.
            return Integration.Default.getResourceCategory(GetEntityResKey(entityView, dataAreaCode));
        }
        #endregion


        #region 按钮、页签权限

        /// <summary>
        /// 判断按钮、页签是否可见；
        /// </summary>
        /// <param name="name">菜单按钮Name或页签编码</param>
        public static bool CanViewButton(IContext context, string name)
        {
            // Buttons and tabs share one category keyed by name. Operation 0 decides visibility
            // and operation 1 decides whether the button is enabled.
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(ButtonResKey);
            return auth.canAct(name, 0);
        }

        /// <summary>
        /// 判断按钮是否有效（页面置灰）；
        /// </summary>
        /// <param name="name">菜单按钮Name</param>
        public static bool CanConfigButton(IContext context, string name)
        {
            AuthorityTicket auth = Context.GetRolContext(context).GetAuthorityTicket(ButtonResKey);
            return auth.canAct(name, 1);
        }

        #endregion

        public static bool TableIsFurtherSurportDateVersion(TableDefine table)
		{
			if (table == null)
                throw new ArgumentNullException("table");

            var crtTable = table;
		    // Walks from the given table through its referenced tables and returns true at the
		    // first one with SupportDatedVersion. It returns false when QueryRefencedTable ends
		    // the chain with null.
		    do
		    {
                if (crtTable.SupportDatedVersion)
                {
                    return true;
                }
                crtTable = QueryRefencedTable(crtTable);
            } while (crtTable != null);
            return false;
		}

        /// <summary>
		/// 判断实体树是否支持日期版本，如果支持则返回是在哪一个树节点上支持的
		/// </summary>
		public static bool TableIsFurtherSurportDateVersion(TableDefine table, out TableDefine foundTable)
		{
			if (table == null) 
				throw new ArgumentNullException("table");
			
			// foundTable stays null whenever false is returned.
			foundTable = null;
            
            TableDefine crtTable = table;
            do
            {
                if (crtTable.SupportDatedVersion)
                {
                    foundTable = crtTable;
                    return true;
                }
                crtTable = QueryRefencedTable(crtTable);
            } while (crtTable != null);
            return false;
		}

		private static TableDefine QueryRefencedTable(TableDefine table)
		{
			// A reference is followed only for tables with exactly one business key field. Tables
			// with several key fields or none end the chain.
			if (table.BizKeyFieldCount != 1)
				return null;
			IDataDefinitionsRuntimeController ctrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
			FieldDefine field = ctrl.QueryFieldDefine(table.BizKeyFieldsID[0]);
            // A missing key field definition throws, while a key field with no referenced field
            // just ends the chain.
            if (field == null)
				throw new NullReferenceException("指标ID " + table.BizKeyFieldsID[0] + " 不存在");
			field = ctrl.QueryFieldDefine(field.ReferField);
			if (field == null)
				return null;
			// The next table in the chain is the table that owns the field the key refers to.
			return ctrl.QueryTableDefine(field.OwnerTableID);
		}

        public static HashSet<object> GetCanActResources(AuthorityTicket ticket, TableDefine authTable, int operationID,
           DateTime queryVersionDate, DateTime queryStartVersionDate)
        {
            // Tables that are not dated ignore both dates. For dated tables, a query date of
            // DateVersionForAll or AllVersionsDate asks for keys across all versions. An invalid
            // start date asks about the single query date, and otherwise the range from the start
            // date to the query date is used.
            if (!TableIsFurtherSurportDateVersion(authTable))
            {
                return ticket.getCanActResourceKeys(operationID);
            }
            if (queryVersionDate == TableDefine.DateVersionForAll ||
                queryVersionDate == TableDefine.AllVersionsDate)
            {
                return ticket.getCanActResourceKeys(operationID, TableDefine.DateVersionForAll);
            }
            if (queryStartVersionDate == TableDefine.DateVersionInvalidValue)
            {
                return ticket.getCanActResourceKeys(operationID, queryVersionDate);
            }
            return ticket.getCanActResourceKeys(operationID, queryStartVersionDate, queryVersionDate);

        }

        public static IList GetQueryFilterList(AuthorityTicket ticket, TableDefine authTable, int operationID,
            DateTime queryVersionDate, DateTime queryStartVersionDate)
        {
            HashSet<object> authResultList = GetCanActResources(ticket, authTable, operationID, queryVersionDate, queryStartVersionDate);
            //过滤关系条件不应有过虑表达式中
            authResultList.Remove(DutyResCodeForOwner);
            authResultList.Remove(DutyResCodeForChildren);
            authResultList.Remove(DutyResCodeForGrandChildren);

            // Both conditions must hold for null, which the method uses to mean no filter. With
            // 40000 permitted keys out of 40000 it returns null, but 40000 out of 50000 still
            // returns the full list. The count is taken after the duty codes were removed.
            if ( authResultList.Count >= 36000 && authResultList.Count == ticket.GetAllResourceCount())
            {
                //过虑项过多，导致sql拼装的过虑条件表达式超长，会导致数据库sql解析器栈溢出，直接返回等同于权限过虑之前的查询。
                return null;
            }

            // The set is copied into a list sized to its count so the filter is returned as an
            // IList.
            List<object> retFilterList = new List<object>(authResultList.Count);
            retFilterList.AddRange(authResultList);
            return retFilterList;
        }
        #region 标记当前录入视图
        /// <summary>
        /// Tells the assist which entity view is current for the given task.
        /// </summary>
        public static void MarkCurEntityView(IContext context, int taskId, EntityViewDefine entityView)
        {
            IDataAuthAssist assist = GetAuthAssist(context);
            assist.MarkCurEntityView(taskId, entityView);
        }
        #endregion

    }
}
