/*
 * Answers final-accounts audit questions about units and users: which workflow role a user holds,
 * whether a unit is the YJYSDW type, which workflow stage a unit has reached, and which units are
 * still unfinished. Role checks get the user's role codes from the actor manager and compare them
 * with the key-to-code map in FinalAccountsParasHelper's ChuShiOrmRole. Data checks build an
 * IDataQuery from task, period, data area and an optional unit key, then read the first row of one
 * field from the table named by AuditTableInfos["SHJLB"] or from the "table[field]" string under
 * AuditTableInfos["DWYSJC"]. Unit trees come from an entity query, and child lookups run against
 * one executed entity table. The only mutable state is the static column map that
 * GetAuditInfoByKey replaces, so AuditDataDefine only matches that method's columns after it has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataState.FinalAccountsStatus;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.BLL.FormOperation;
using com.miletra.expression.common;
using static com.miletra.authority.Integration;
using com.miletra.authority.actors;
using CaltaFen.Nep.Extensions;
using Portal.API;
using Portal;
using System.Linq.Expressions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.Controls;
using Role = com.miletra.authority.actors.Role;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    /// <summary>
    /// Every member is static, so the class is used without an instance and keeps no per-call state
    /// apart from _auditDataDefine; configuration is read fresh from the FinalAccountsParasHelper
    /// singleton on each call.
    /// </summary>
    public class FinalAccountsHelper
    {
        /// <summary>
        /// Static, so every caller shares this one map. GetAuditInfoByKey builds a new map and
        /// replaces it on each call, and its keys 0 to 3 follow the order of the columns that
        /// method adds.
        /// </summary>
        private static Dictionary<int, FieldDefine> _auditDataDefine = new Dictionary<int, FieldDefine>();
        /// <summary>
        /// Returns the current map reference. A caller that keeps this reference keeps the old map
        /// after GetAuditInfoByKey swaps in a new one, because that method replaces the reference
        /// rather than clearing and refilling the map.
        /// </summary>
        public static Dictionary<int, FieldDefine> AuditDataDefine
        {
            get
            {
                return _auditDataDefine;
            }
        }

        /// <summary>
        /// The list must hold exactly three field codes in the order person, result, info, and each
        /// is looked up in the SHJLB table. For example, ["P","R","I"] gives AuditPerson→P,
        /// AuditResult→R, AuditInfo→I. A value in the result is null when GetFieldByCode finds no
        /// such field in that table. Any list whose length is not 3 returns null.
        /// </summary>
        public static Dictionary<string, FieldDefine> GetMatchFieldsForAuditWriteBack(List<string> fields)
        {
            if (fields == null || fields.Count != 3)
            {
                return null;
            }
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            Dictionary<string, FieldDefine> rs = new Dictionary<string, FieldDefine>();
            string auditTableCode = FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"];
            rs.Add("AuditPerson", GetFieldByCode(fields[0], auditTableCode));
            rs.Add("AuditResult", GetFieldByCode(fields[1], auditTableCode));
            rs.Add("AuditInfo", GetFieldByCode(fields[2], auditTableCode));
            return rs;
        }

        /// <summary>
        /// 根据当前user的主键值获取其关联的角色主键值
        /// </summary>
        /// <param name="userKey"></param>
        /// <returns></returns>
        public static List<string> GetRolsCodeByUser(int userKey)
        {
            // The result holds each linked role's Code in the order the actor manager filled
            // rolesList. A user with no roles gives an empty list, and this method never returns
            // null.
            List<string> rsList = new List<string>();
            List<Role> rolesList = new List<Role>();
            Default.ActorManager.getUserLinkedRoles(1, userKey, rolesList);
            if (rolesList != null)
            {
                foreach (Role role in rolesList)
                {
                    rsList.Add(role.Code);
                }
            }
            return rsList;
        }

        /// <summary>
        /// A module type with exactly one tab returns that tab without checking auditItemName. With
        /// several tabs, the item name picks the tab whose single module has a parameter named
        /// "FormulaScheme" whose title equals that name. The first such tab in the order returned
        /// by FindAllTabByModuleType wins.
        /// </summary>
        public static string GetAuditIntegrationTabRef(string moduleType, string auditItemName)
        {
            if (string.IsNullOrEmpty(moduleType))
            {
                return null;
            }
            List<PortalDefinition.Tab> tabList = PortalDefinition.Load().FindAllTabByModuleType(moduleType);
            if (tabList == null || tabList.Count == 0)
            {
                return null;
            }
            else if (tabList.Count == 1)
            {
                return tabList[0].reference;
            }
            if (string.IsNullOrEmpty(auditItemName))
            {
                return null;
            }
            PortalDefinition.Module m = null;
            string tabRef = null;
            string modRef = null;
            List<ModulePara> paraList = null;
            foreach (PortalDefinition.Tab tab in tabList)
            {
                // One tab with zero or several modules ends the whole search with null, even if a
                // later tab would have matched, because a tab's formula parameter is only read
                // when the tab holds exactly one module.
                if (tab.modules.Count != 1)
                {
                    return null;
                }
                m = (PortalDefinition.Module)tab.modules[0];
                tabRef = tab.reference;
                modRef = m.reference;
                paraList = Module.GetModuleParas(tabRef, modRef);
                foreach (ModulePara para in paraList)
                {
                    if (para.name == "FormulaScheme" && para.title == auditItemName)
                    {
                        return tabRef;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only the three keys GKC, ZGYWC and YJYSDW count as audit workflow roles here. Codes
        /// mapped under JCDW, CZBK or TPC return false. The map is read through its indexer, so all
        /// three keys must be present whenever the map is non-null.
        /// </summary>
        public static bool IsAuditWorkFlowRole(string roleCode)
        {
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null)
            {
                return false;
            }
            if (roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["GKC"] ||
                roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["ZGYWC"] ||
                roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["YJYSDW"])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as any one of the user's role codes passes IsAuditWorkFlowRole. A user with
        /// no roles, or a missing role map, gives false.
        /// </summary>
        public static bool IsAuditWorkFlowUser(int uKey)
        {
            List<string> roleCodes = GetRolsCodeByUser(uKey);
            if (roleCodes == null || roleCodes.Count < 1)
            {
                return false;
            }
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null)
            {
                return false;
            }
            foreach (string roleCode in roleCodes)
            {
                if (IsAuditWorkFlowRole(roleCode))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The outer loop runs over the user's roles, and for each role the keys are tried in the
        /// fixed order GKC, ZGYWC, YJYSDW, JCDW, CZBK, TPC. Role order therefore wins over key
        /// order: roles [r1, r2] with r1 mapped under TPC and r2 under GKC return "TPC".
        /// TryGetValue lets any key be missing from the map without failing. Null means no role
        /// matched.
        /// </summary>
        public static string GetAuditRoleForUser(int uKey)
        {
            List<string> roleCodes = GetRolsCodeByUser(uKey);
            if (roleCodes == null || roleCodes.Count < 1)
            {
                return null;
            }
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null)
            {
                return null;
            }
            string valTmp = null;
            foreach (string roleCode in roleCodes)
            {
                if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("GKC", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "GKC";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("ZGYWC", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "ZGYWC";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("YJYSDW", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "YJYSDW";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("JCDW", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "JCDW";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("CZBK", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "CZBK";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("TPC", out valTmp) &&
                    roleCode.Equals(valTmp))
                {
                    return "TPC";
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetAuditRoleForUser but over a supplied list and only four keys. GKC, ZGYWC and
        /// YJYSDW are read by indexer, so they must be configured. JCDW is read with TryGetValue
        /// and may be absent. The first role in list order that matches decides the result.
        /// </summary>
        public static string GetAuditWorkFlowRoleKey(List<string> roles)
        {
            if (roles == null || roles.Count < 1)
            {
                return null;
            }
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null)
            {
                return null;
            }
            string valTmp = null;
            foreach (string roleCode in roles)
            {
                if (roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["GKC"])
                {
                    return "GKC";
                }
                else if (roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["ZGYWC"])
                {
                    return "ZGYWC";
                }
                else if (roleCode == FinalAccountsParasHelper.GetInstace().ChuShiOrmRole["YJYSDW"])
                {
                    return "YJYSDW";
                }
                else if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("JCDW", out valTmp) &&
                    roleCode == valTmp)
                {
                    return "JCDW";
                }
            }
            return null;
        }

        /// <summary>
        /// A unit counts as finished once its GKC node is done, so this is CheckWorkNodeIsFinished
        /// with the node fixed to "GKC".
        /// </summary>
        public static bool WorkFlowIsFinished(string entityKey, int taskID, string period, string dataArea)
        {
            return CheckWorkNodeIsFinished(entityKey, taskID, period, dataArea, "GKC");
        }

        /// <summary>
        /// 获取本级单位在工作流中是否已经完成对应节点的工作。说明:YJYSDW软件表示下级资料，为了兼容，这里做特殊处理，如原来已经添加了该指标
        /// 且之前有有数据，则应该不会影响，如果原来没有添加，则先判断，当软件中的不存在时，还是将
        /// 通过该方法获取值判定为报送了，这这种情况对应用暂时不会有影响。
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="workNode">
        /// 该值指定为必须有的值，为空不处理。如果用默认的其他两个功能实现中有依赖该值会出现异常
        /// </param>
        /// <returns></returns>
        public static bool CheckWorkNodeIsFinished(string entityKey, int taskID,
            string period, string dataArea, string workNode)
        {
            // Every early exit returns true: an empty node, a unit that is not YJYSDW, a missing
            // state-field map, a node key that is not mapped, or an empty field code. Only a read
            // state value other than 1 gives false. For example, if node "ZGYWC" maps to field F,
            // a stored 0 returns false, and an empty or missing value also returns false because
            // GetSateValueForAudit turns it into -1.
            if (string.IsNullOrEmpty(workNode))
            {
                return true;
            }
            // Units of any other type have no audit workflow of their own, so they are reported as
            // finished and never block the caller.
            if (!CheckIsYJYSDW(entityKey, taskID, period, dataArea))
            {
                return true;
            }
            if (FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields == null)
            {
                return true;
            }
            string fieldTmp = null;
            if (!FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields.TryGetValue(workNode, out fieldTmp))
            {
                return true;
            }
            if (string.IsNullOrEmpty(fieldTmp))
            {
                return true;
            }
            int stateValueTmp = GetSateValueForAudit(entityKey, taskID, period, dataArea, fieldTmp);
            if (stateValueTmp == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the audit model into the mode name string that goes with it. Any enum value
        /// without a case here gives null, so callers must handle null.
        /// </summary>
        public static string MatchModeName(AuditModels auditModel)
        {
            switch (auditModel)
            {
                case AuditModels.WholeTablesCheck:
                    return "IntegrityCheck";
                case AuditModels.OrganizationCheck:
                    return "EntityCheckUp";
                case AuditModels.FormulaCheck:
                    return "BatchCheck";
                default:
                    return null;
            }
        }
        /// <summary>
        /// 获取指标对象
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <param name="ownerTableCode"></param>
        /// <returns></returns>
        public static FieldDefine GetFieldByCode(string fieldCode,
            string ownerTableCode)
        {
            // The code lookup can return several fields, so the match is narrowed to the first one
            // whose OwnerTableID equals the named table's ID. A missing table, no fields with that
            // code, or no field owned by that table gives null.
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController();
            TableDefine table = controller.QueryTableDefineByCode(ownerTableCode);
            ICollection<FieldDefine> fields =
                  controller.QueryFieldByCode(fieldCode);
            if (fields == null || table == null ||
                fields.Count < 1)
            {
                return null;
            }
            foreach (FieldDefine tmp in fields)
            {
                if (tmp.OwnerTableID == table.ID)
                {
                    return tmp;
                }
            }
            return null;
        }

        /// <summary>
        /// The manager fills the list passed in, so the result is that list and is non-null even
        /// when no users are linked.
        /// </summary>
        public static List<int> GetUsersByEntity(string entityKey)
        {
            List<int> users = new List<int>();
            Default.UserEntityLinkManager.getEntityLinkedUsersKey(entityKey, users);
            return users;
        }

        /// <summary>
        /// Null means the role code was not found. An empty list means the role exists but has no
        /// users. GetUsersInRoleAndEntity relies on both cases to return null.
        /// </summary>
        public static List<int> GetUsersByRole(string roleCode)
        {
            List<int> users = new List<int>();
            Role elementOfRole = Default.ActorManager.findRole(1, roleCode);
            if (elementOfRole == null)
            {
                return null;
            }

            Default.ActorManager.getRoleLinkedUsersKey(elementOfRole.Key,
                users);

            return users;
        }

        /// <summary>
        /// The result holds the users who are both linked to the unit and hold the role. Intersect
        /// keeps the order of the unit's list and drops duplicates. For example, unit users
        /// [3,5,5,9] and role users [5,9,12] give [5,9]. A missing role or an empty side returns
        /// null, while two non-empty lists with nothing shared return an empty list.
        /// </summary>
        public static List<int> GetUsersInRoleAndEntity(string roleCode, string entityKey)
        {
            List<int> usersOfEntity = GetUsersByEntity(entityKey);
            List<int> usersOfRole = GetUsersByRole(roleCode);

            if (usersOfEntity == null ||
                usersOfRole == null)
            {
                return null;
            }
            if (usersOfEntity.Count < 1 ||
                usersOfRole.Count < 1)
            {
                return null;
            }
            IEnumerable<int> rsEnumerable = usersOfEntity.Intersect(usersOfRole);
            if (rsEnumerable == null)
            {
                return null;
            }
            return rsEnumerable.ToList();
        }

        /// <summary>
        /// Stages are checked from last to first: GKC gives Conformed, then ZGYWC gives Audited,
        /// then YJYSDW gives Uploaded. The first field holding 1 decides, so a GKC field of 0 with
        /// ZGYWC at 1 returns Audited without reading YJYSDW. Non-YJYSDW units, a missing
        /// state-field map, or no field at 1 give Unkown. All three keys are read by indexer.
        /// </summary>
        public static AuditState GetAuditSateForEntity(string entityKey,
           int taskID, string period, string dataArea)
        {
            if (!CheckIsYJYSDW(entityKey, taskID, period, dataArea))
            {
                return AuditState.Unkown;
            }
            if (FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields == null)
            {
                return AuditState.Unkown;
            }
            // gkc - zgyw -yjysdw
            int stateValue = 0;
            stateValue = GetSateValueForAudit(entityKey, taskID, period, dataArea,
                FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["GKC"]);
            if (stateValue == 1)
            {
                return AuditState.Conformed;
            }
            stateValue = GetSateValueForAudit(entityKey, taskID, period, dataArea,
                FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["ZGYWC"]);
            if (stateValue == 1)
            {
                return AuditState.Audited;
            }
            stateValue = GetSateValueForAudit(entityKey, taskID, period, dataArea,
                FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["YJYSDW"]);
            if (stateValue == 1)
            {
                return AuditState.Uploaded;
            }
            return AuditState.Unkown;
        }

        /// <summary>
        /// 检查本单位是不是一级预算单位
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static bool CheckIsYJYSDW(string entityKey,
            int taskID, string period, string dataArea)
        {
            // The query is limited to this unit and period, and the DWYSJC expression is its only
            // column. The first row's text must equal "1" for true. No row makes GetValueFromTable
            // return "-1", which gives false.
            IDataQuery dataQuery = GenerateDataQuery(entityKey, taskID, period, dataArea);
            if (dataQuery == null)
            {
                return false;
            }
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return false;
            }
            // Column index 0 is read below, so this must stay the first and only column added to
            // the query.
            dataQuery.AddExpressionColumn(FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"]);
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                string valueTmp = GetValueFromTable(readonlyTable, 0);
                return valueTmp == "1";
            }
        }

        /// <summary>
        /// 获取当前的人员角色对应的相关节点还未完成的单位
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="context"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="workNode"></param>
        /// <returns></returns>
        public static IList<string> GetWorkNodeNotFinishedEntitys(IList<string> entityKeys, IContext context,
            int taskID, string period, string dataArea, string workNode)
        {
            // The input keys are narrowed in two passes: first to units whose DWYSJC value is 1,
            // then to those sitting on an active workflow node for the context. An empty node, no
            // YJYSDW units, or a missing state-field map returns null rather than an empty list.
            if (string.IsNullOrEmpty(workNode))
            {
                return null;
            }
            IList<string> yJYSDWEntitys = GetYJYSDWS(entityKeys, taskID, period, dataArea);
            if (yJYSDWEntitys == null || yJYSDWEntitys.Count < 1)
            {
                return null;
            }

            if (FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields == null)
            {
                return null;
            }
            return FilterAuditEntitiesByWorkflow(yJYSDWEntitys, context, taskID, period, dataArea);
        }

        /// <summary>
        /// 获取没有审核完成的单位，比如当前操作人员角色只是预算单位，则返回已经完成预算单位审核工作的单位，参见本方法内注释
        /// </summary>
        /// <param name="entityKeys">本级预算单位或有下级预算单位的单位</param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        public static IList<string> GetNotFinishedEntitysForAudit(IList<string> entityKeys,
            int taskID, string period, string dataArea, string fieldCode)
        {
            // One query reads fieldCode and the unit code from the SHJLB table for every listed
            // unit, and the returned unit codes are those whose value is not "1". If the query
            // returns no rows at all, every input key is returned as not finished. Otherwise units
            // without a row are left out. For example, keys [A,B,C] with rows A=1 and B=0 return
            // [B].
            if (entityKeys == null || entityKeys.Count < 1)
            {
                return null;
            }
            // This overload sets no unit master key, so the query spans all units and only the row
            // filter below narrows it.
            IDataQuery dataQuery = GenerateDataQuery(taskID, period, dataArea);
            // 返回值为审核结果
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            string tableCode = FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"];
            FieldDefine shjg = GetFieldByCode(fieldCode, tableCode);
            dataQuery.AddColumn(shjg);
            // 表外表的单位识别号
            string dwmfiled = FormOperationHelper.CreateHepler().GetFieldName_Dwzdm(tableCode);
            FieldDefine dwm = GetFieldByCode(dwmfiled, tableCode);
            dataQuery.AddColumn(dwm);
            string filterTmp = GetFilterStr(FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"], entityKeys);
            dataQuery.RowFilter = filterTmp;
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                if (readonlyTable == null)
                {
                    return null;
                }
                if (readonlyTable.Count < 1)
                {
                    return entityKeys;
                }
                IList<string> returnListTmp = new List<string>();
                for (int i = 0; i < readonlyTable.Count; i++)
                {
                    IDataRow row = readonlyTable[i];
                    if (row != null)
                    {
                        string fieldValueTmp = GetValueFromRow(row, shjg);
                        string dwmValue = GetValueFromRow(row, dwm);
                        // GetValueFromRow turns an empty value into "-1", so a row with no stored
                        // result counts as not finished, while a row with no unit code is skipped.
                        if (fieldValueTmp != "1" && !string.IsNullOrEmpty(dwmValue))
                        {
                            returnListTmp.Add(dwmValue);
                        }
                    }
                }
                return returnListTmp;
            }
        }

        /// <summary>
        /// 过滤出按照工作流进度还未完成的单位
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IList<string> FilterAuditEntitiesByWorkflow(IList<string> entityKeys, IContext context,
            int taskId, string period, string dataArea)
        {
            // The result keeps only the keys that the form authority helper reports as units on an
            // active node for this task, period, data area and context. It follows the order of
            // entityKeys with duplicates removed. A null active list returns null.
            if (entityKeys == null || entityKeys.Count < 1)
            {
                return null;
            }
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            IFormAuthorityHelper helper = BaseServiceFactory.AuthorityService()
                .CreateFormAuthorityHelper(taskId, period, dataArea, context);
            IList<string> activeEntitys = helper.GetActiveNodeUnits(context);
            if (activeEntitys == null)
            {
                return null;
            }
            return entityKeys.Intersect(activeEntitys).ToList();
        }

        /// <summary>
        /// 获取下级预算单位
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        public static IList<string> GetYJYSDWS(IList<string> entityKeys, int taskID, string period, string dataArea)
        {
            // 获取下级预算单位
            IDataQuery dataQuery = GenerateDataQuery(taskID,
               period, dataArea);
            if (dataQuery == null)
            {
                return null;
            }
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            // DWYSJC is a "table[field]" string. It is added as an expression column and then
            // split so the table and field parts can be used on their own, for example "T1[F2]"
            // becomes ["T1","F2"].
            dataQuery.AddExpressionColumn(FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"]);
            List<string> tableField = GetTalbeAndFieldCode(FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"]);
            if (tableField == null || tableField.Count < 2)
            {
                return null;
            }
            // 获取本表的单位识别号
            string dwm = FormOperationHelper.CreateHepler().GetFieldName_Dwzdm(tableField[0]);
            if (!string.IsNullOrEmpty(dwm))
            {
                // The unit code column is added as a "table[field]" expression so each row carries
                // the key that is returned. When the table has no unit field name, no column is
                // added and fld_dwm is resolved from an empty code.
                dataQuery.AddExpressionColumn(string.Format("{0}[{1}]",
                    tableField[0], dwm));
            }

            // Limits the rows to the given units with an INLIST filter on the same table's unit
            // field.
            string filterTmp = GetFilterStr(tableField[0], entityKeys);

            dataQuery.RowFilter = filterTmp;
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                // The field definitions are resolved after the query runs because rows are read by
                // definition, not by column position.
                FieldDefine fld_dwysjc = GetFieldByCode(tableField[1], tableField[0]);

                FieldDefine fld_dwm = GetFieldByCode(dwm, tableField[0]);

                IList<string> returnListTmp = GetYJYSDWSFromDataTable(readonlyTable, fld_dwysjc, fld_dwm);

                return returnListTmp;
            }
        }

        /// <summary>
        /// Keeps the unit code of each row whose value field reads "1" and whose unit code is not
        /// empty. An empty or null table gives an empty list, not null.
        /// </summary>
        private static IList<string> GetYJYSDWSFromDataTable(IReadonlyTable dataTable, FieldDefine valueField, FieldDefine dwField)
        {
            if (dataTable == null || dataTable.Count < 1)
            {
                return new List<string>();
            }
            IList<string> returnListTmp = new List<string>();
            for (int i = 0; i < dataTable.Count; i++)
            {
                IDataRow row = dataTable[i];
                if (row != null)
                {
                    string fieldValueTmp = GetValueFromRow(row,
                        valueField);
                    string dwm = GetValueFromRow(row, dwField);
                    if (fieldValueTmp == "1" && !string.IsNullOrEmpty(dwm))
                    {
                        returnListTmp.Add(dwm);
                    }
                }
            }
            return returnListTmp;
        }

        /// <summary>
        /// Builds an INLIST expression over the table's unit field with every key in double quotes.
        /// For example, table "T", unit field "DWM" and keys [a,b] give INLIST(T[DWM],"a","b"). The
        /// join puts "\",\"" between keys, and the opening and closing quote are added around the
        /// whole joined text.
        /// </summary>
        private static string GetFilterStr(string tableCode, IList<string> allEntitys)
        {
            StringBuilder sbFilter = new StringBuilder();
            sbFilter.Append("INLIST(")
                .Append(tableCode)
             .Append(string.Format("[{0}]", FormOperationHelper.CreateHepler().
             GetFieldName_Dwzdm(tableCode)))
                .Append(",");
            StringBuilder filter = new StringBuilder(string.Join("\",\"", allEntitys.ToArray()));
            filter.Append("\"");
            filter.Insert(0, "\"");
            sbFilter.Append(filter.ToString()).Append(")");
            return sbFilter.ToString();
        }

        /// <summary>
        /// 获取审核结果
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static int GetSateValueForAudit(string entityKey, int taskID,
            string period, string dataArea, string fieldCode)
        {
            // Reads one status field from the SHJLB table for a single unit. A missing table map,
            // no row, or an empty value returns -1. Text that does not parse as an integer returns
            // 0, because TryParse sets its output to 0 on failure.
            IDataQuery dataQuery = GenerateDataQuery(entityKey, taskID, period, dataArea);
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return -1;
            }
            FieldDefine fld_status = null;
            try
            {
                fld_status = GetFieldByCode(fieldCode,
                    FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"]);
            }
            catch (Exception exp)
            {
                // A failed field lookup is rethrown as a new exception whose message names SHJLB
                // and the field code and includes only the inner message text, not the inner
                // exception itself.
                throw new Exception("审核记录表【SHJLB】不存在或者其中的指标【" + fieldCode + "】不存在，请检查！详细异常信息：" + exp.Message);
            }
            dataQuery.AddColumn(fld_status);
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                string stateValue = GetValueFromTable(readonlyTable, fld_status);
                if (string.IsNullOrEmpty(stateValue))
                {
                    return -1;
                }
                int stateValueInt = -1;
                Int32.TryParse(stateValue, out stateValueInt);
                return stateValueInt;
            }
        }

        /// <summary>
        /// 工作流状态获取
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public static int GetState(string entityKey, int taskID, string period, string dataArea,
            FieldDefine fieldDefine)
        {
            IDataQuery dataQuery = GenerateDataQuery(entityKey, taskID, period, dataArea);
            dataQuery.AddColumn(fieldDefine);
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                string stateValue = GetValueFromTable(readonlyTable, fieldDefine);
                if (string.IsNullOrEmpty(stateValue))
                {
                    return -1;
                }
                int stateValueInt = -1;
                Int32.TryParse(stateValue, out stateValueInt);
                return stateValueInt;
            }
        }

        /// <summary>
        /// Maps the stored value 1 to Accomplished, 2 to Confirmed and 3 to Issued. Anything else,
        /// including the -1 for a missing value, gives Unknown. Units that are not YJYSDW give
        /// Unknown without the field being read.
        /// </summary>
        public static ApprovalState GetStateForApproval(string entityKey, int taskID, string period, string dataArea,
            FieldDefine fieldDefine)
        {
            if (!CheckIsYJYSDW(entityKey, taskID, period, dataArea))
            {
                return ApprovalState.Unknown;
            }
            int ormFieldValue = GetState(entityKey, taskID, period, dataArea, fieldDefine);
            switch (ormFieldValue)
            {
                case 1:
                    return ApprovalState.Accomplished;
                case 2:
                    return ApprovalState.Confirmed;
                case 3:
                    return ApprovalState.Issued;
                default:
                    return ApprovalState.Unknown;
            }
        }

        /// <summary>
        /// Returns null when the result has no rows. The private index-based overload returns "-1"
        /// instead, so callers of the two overloads test for different empty results.
        /// </summary>
        public static string GetValueFromTable(IReadonlyTable readonlyTable, FieldDefine fieldDefine)
        {
            if (readonlyTable.TotalCount < 1)
            {
                return null;
            }
            return readonlyTable[0].GetAsString(fieldDefine);
        }

        /// <summary>
        /// Runs the query under AppUtils.CurrentContext. The returned table is disposable, and most
        /// callers here wrap it in using.
        /// </summary>
        public static IReadonlyTable GenearteDataTable(IDataQuery dataQuery)
        {
            return dataQuery.ExecuteReader(AppUtils.CurrentContext);
        }

        /// <summary>
        /// Builds the period-only query, then puts the unit key under the task's first master
        /// dimension other than period. The same unit key therefore works for any task whose first
        /// such dimension is the unit dimension.
        /// </summary>
        public static IDataQuery GenerateDataQuery(string entityKey,
            int taskID, string period, string dataArea)
        {
            IDataQuery dataQuery = GenerateDataQuery(taskID, period, dataArea);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(AppUtils.CurrentContext);
            DimensionSet dimensionSet = simpleAccess.GetMasterDimensionsExceptPeriod(taskID);
            dataQuery.MasterKeys[dimensionSet[0]] = entityKey;
            return dataQuery;
        }

        /// <summary>
        /// Starts each query from a new NameValueSet so no earlier master keys carry over, then
        /// sets period as the only master key, under the name "时期".
        /// </summary>
        public static IDataQuery GenerateDataQuery(int taskID, string period, string dataArea)
        {
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(AppUtils.CurrentContext);
            dataQuery.DataAreaCode = dataArea;
            dataQuery.DefaultTaskId = taskID;
            dataQuery.MasterKeys = new NameValueSet();
            dataQuery.MasterKeys["时期"] = period;
            return dataQuery;
        }

        /// <summary>
        /// The query is built for one unit with the given columns added in list order. A null or
        /// empty field list leaves a query with no columns added.
        /// </summary>
        public static IDataQuery GenerateDataQuery(string entityKey, int taskID,
            string period, string dataArea, List<FieldDefine> fields)
        {
            IDataQuery dataQuery = GenerateDataQuery(entityKey, taskID, period, dataArea);
            if (fields != null && fields.Count > 0)
            {
                foreach (FieldDefine field in fields)
                {
                    dataQuery.AddColumn(field);
                }
            }
            return dataQuery;
        }

        /// <summary>
        /// Loads the authority-filtered unit tree with the DWYSJC field. The tree is narrowed to
        /// rows whose DWYSJC equals the requested type's integer value, and each row is then
        /// accepted or rejected by CheckIsAuditEntity. An empty tree gives an empty list, while a
        /// missing table map or an unparseable DWYSJC string gives null.
        /// </summary>
        public static List<string> GetEntitiesForUser(IContext context, int taskID, string period,
            string dataArea, EntityType entityType)
        {
            IEntityQuery entityQuery = GetEntityQuery(context, taskID, period, true);
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            List<string> tableField = GetTalbeAndFieldCode(FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"]);
            if (tableField == null || tableField.Count < 2)
            {
                return null;
            }
            FieldDefine field_dwysjc = GetFieldByCode(tableField[1],
                tableField[0]);
            entityQuery.AddColumn(field_dwysjc);

            // The filter compares DWYSJC with the enum's integer value as text, so the EntityType
            // values must match the codes stored in that field.
            entityQuery.RowFilter = GetRowFilterForAuditEntity(entityType);

            using (IEntityTable entityTable = GetEntityTable(entityQuery, context))
            {
                List<string> rs = new List<string>();
                if (entityTable == null || entityTable.Count < 1)
                {
                    return rs;
                }
                // The rows have already been read, so the query changes made inside
                // CheckIsAuditEntity only affect the tables it executes itself, not this loop.
                foreach (IDataRow row in entityTable.GetAllRows())
                {
                    if (CheckIsAuditEntity(context, entityQuery, entityType, row, field_dwysjc))
                    {
                        rs.Add(row.EntityKeyData);
                    }
                }
                return rs;
            }
        }

        /// <summary>
        /// 获取本身单位的类型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKey"></param>
        /// <param name="taskID"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        public static EntityType GetEntityTypeForEntity(IContext context, string entityKey,
            int taskID, string period, string dataArea)
        {
            // Reads DWYSJC at column 0 for one unit and maps it through ConverToEntityType. No row
            // gives "-1" and so Other. Non-numeric text parses to 0 and so ChuShi. A missing table
            // map also gives Other.
            IDataQuery dataQuery = GenerateDataQuery(entityKey, taskID, period, dataArea);
            if (dataQuery == null)
            {
                return EntityType.Other;
            }
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return EntityType.Other;
            }
            dataQuery.AddExpressionColumn(FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"]);
            using (IReadonlyTable readonlyTable = GenearteDataTable(dataQuery))
            {
                string valueTmp = GetValueFromTable(readonlyTable, 0);
                int valueTmpInt = -1;
                Int32.TryParse(valueTmp, out valueTmpInt);
                return ConverToEntityType(valueTmpInt);
            }
        }

        /// <summary>
        /// 将对应的整数值转换为枚举值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static EntityType ConverToEntityType(int type)
        {
            // Stored codes are 0 for ChuShi, 1 for YJYSDW and 2 for JCDW. Any other number,
            // including -1, becomes Other.
            switch (type)
            {
                case 0:
                    return EntityType.ChuShi;
                case 1:
                    return EntityType.YJYSDW;
                case 2:
                    return EntityType.JCDW;
                default:
                    return EntityType.Other;
            }
        }
        /// <summary>
        /// 通过当前的操作的角色以及相应的字段的值来判断单位是否可以加载到树上
        /// </summary>
        /// <param name="entityType">当前操作角色</param>
        private static bool CheckIsAuditEntity(IContext context, IEntityQuery entityQuery, EntityType entityType, IDataRow entityRow,
            FieldDefine field_dwysjc)
        {
            // A YJYSDW role accepts every row without a further query. For other roles, the query
            // is run again unfiltered to get the row's direct children. ChuShi accepts the row
            // when any child's DWYSJC reads "1". Any other type returns false at the first child,
            // and a row without children returns false.
            if (entityRow == null)
            {
                return false;
            }
            if (entityQuery == null)
            {
                return false;
            }
            // 如果当前操作的角色是预算单位
            if (entityType == EntityType.YJYSDW)
            {
                return true;
            }
            // These changes are made on the caller's query object, so they stay in place after
            // this method returns. Clearing the filter is needed because the earlier type filter
            // would hide children of other types.
            entityQuery.RowFilter = string.Empty;
            entityQuery.LookForVersionedParents = true;
            using (IEntityTable entityTable = GetEntityTable(entityQuery, context))
            {
                IList<IDataRow> childRows = entityTable.GetChildRows(entityRow.EntityKeyData);
                if (childRows == null || childRows.Count < 1)
                {
                    return false;
                }
                foreach (IDataRow child in childRows)
                {
                    if (entityType != EntityType.ChuShi)
                    {
                        return false;
                    }
                    if (child.GetAsString(field_dwysjc) == "1")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Produces a filter of the form DWYSJC-expression="n", where n is the type's integer value
        /// from GetEntityTypeOrmYSJC. A missing table map gives null, which leaves the entity query
        /// unfiltered.
        /// </summary>
        private static string GetRowFilterForAuditEntity(EntityType entityType)
        {
            StringBuilder sb = new StringBuilder();
            if (FinalAccountsParasHelper.GetInstace().AuditTableInfos == null)
            {
                return null;
            }
            sb.Append(string.Format("{0}=\"{1}\"", FinalAccountsParasHelper.GetInstace().AuditTableInfos["DWYSJC"],
                GetEntityTypeOrmYSJC(entityType)));
            return sb.ToString();
        }

        /// <summary>
        /// 获取预算单位的ORM值
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        private static string GetEntityTypeOrmYSJC(EntityType entityType)
        {
            string valueTmp = "";
            try
            {
                valueTmp = Convert.ToInt32(entityType).ToString();
            }
            catch (Exception)
            {
                valueTmp = "-1";
            }
            return valueTmp;
        }

        /// <summary>
        /// Turns "T[F]" into "T,F," and splits it into ["T","F",""], so a well-formed string gives
        /// three parts and the first two are returned. A string without brackets such as "T" gives
        /// a single part and returns null.
        /// </summary>
        private static List<string> GetTalbeAndFieldCode(string fieldInTableStr)
        {
            if (string.IsNullOrEmpty(fieldInTableStr))
            {
                return null;
            }
            string tmp1 = fieldInTableStr.Replace("[", ",");
            string tmp2 = tmp1.Replace("]", ",");
            string[] splitRs = tmp2.Split(',');
            if (splitRs == null || splitRs.Length < 3)
            {
                return null;
            }
            List<string> fields = new List<string>() { splitRs[0], splitRs[1] };
            return fields;
        }

        /// <summary>
        /// Reads column fieldIndex of the first row. An empty result returns the text "-1", which
        /// callers treat as not "1".
        /// </summary>
        private static string GetValueFromTable(IReadonlyTable readonlyTable, int fieldIndex)
        {
            if (readonlyTable.TotalCount < 1)
            {
                return "-1";
            }
            IDataRow row = readonlyTable[0];
            return GetValueFromRow(row, fieldIndex);
        }

        /// <summary>
        /// A null row or an empty value both become "-1", so callers compare against "1" and never
        /// see null.
        /// </summary>
        private static string GetValueFromRow(IDataRow row, int fieldIndex)
        {
            if (row == null)
            {
                return "-1";
            }
            string stateValue = row.GetAsString(fieldIndex);
            if (string.IsNullOrEmpty(stateValue))
            {
                return "-1";
            }
            return stateValue;
        }

        /// <summary>
        /// filterAuthority decides whether rows outside the current user's authority are dropped.
        /// The same query object is handed back for callers to add columns and filters.
        /// </summary>
        public static IEntityQuery GetEntityQuery(IContext context, int taskID, string period,
            bool filterAuthority)
        {
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskID);
            IEntityQuery entityQuery = PeriodHelper.GetEntityQuery(taskDefine, period, context);
            // A task with no non-period master view has no units to query.
            if (entityQuery == null)
            {
                throw new ApplicationException("没有查找到EntityViewId");
            }
            entityQuery.FilterRowByAuthority = filterAuthority;
            return entityQuery;
        }

        /// <summary>
        /// Runs the entity query under the context passed in, which may differ from the one the
        /// query was built with.
        /// </summary>
        public static IEntityTable GetEntityTable(IEntityQuery entityQuery, IContext context)
        {
            return entityQuery.ExecuteReader(context);
        }

        /// <summary>
        /// Returns only direct children. Null means no children, while the private table-based
        /// overload returns an empty list. The table is executed with AppUtils.CurrentContext
        /// although the query was built with context.
        /// </summary>
        public static List<string> GetChildEntitys(IContext context, string entityKey,
            int taskID, string period, bool filterAuthority)
        {
            using (IEntityTable entityTable = GetEntityTable(GetEntityQuery(context, taskID,
                period, filterAuthority), AppUtils.CurrentContext))
            {
                IList<IDataRow> childRows = entityTable.GetChildRows(entityKey);
                if (childRows == null || childRows.Count < 1)
                {
                    return null;
                }
                List<string> rs = new List<string>();
                foreach (IDataRow row in childRows)
                {
                    rs.Add(row.EntityKeyData);
                }
                return rs;
            }
        }

        /// <summary>
        /// 查询出当前参数之下的还未审核的单位
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKey"></param>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        public static List<string> QueryWorkProgressForChildEntitys(IContext context,
            string entityKey, Int32 taskid, string period, string dataArea)
        {
            // Only units whose own type is ChuShi get results, and those are their direct children
            // under authority filtering. Other types give an empty list. A ChuShi unit with no
            // children gives null, passed through from GetChildEntitys.
            List<string> rs = new List<string>();
            Int32 eSTaskID = Convert.ToInt32(taskid);
            EntityType entityType = GetEntityTypeForEntity(AppUtils.CurrentContext, entityKey, eSTaskID, period, dataArea);
            // [表样格式] = 0，代表是预算单位则获取下级的单位，否则获取其他
            if (entityType == EntityType.ChuShi)
            {
                rs = GetChildEntitys(context, entityKey, taskid, period, true);
            }
            return rs;
        }

        public static List<string> QueryWorkProgressForEntitysInState(IContext context,
            string entityKey, Int32 taskid, string period,
            string dataArea, AuditState objectState)
        {
            // Each direct child of a ChuShi unit is kept when the IFinalAccounts service reports
            // the same audit state as objectState. Other unit types, or no matches, give an empty
            // list, never null.
            List<string> rsEntitys = new List<string>();
            Int32 eSTaskID = Convert.ToInt32(taskid);
            EntityType entityType = GetEntityTypeForEntity(AppUtils.CurrentContext,
                entityKey, eSTaskID, period, dataArea);
            // [表样格式] = 0，代表是预算单位则获取下级的单位，否则获取其他
            if (entityType == EntityType.ChuShi)
            {
                List<string> allChildEntitys = GetChildEntitys(context, entityKey, taskid, period, true);
                if (allChildEntitys != null && allChildEntitys.Count > 0)
                {
                    foreach (string childEntity in allChildEntitys)
                    {
                        AuditState stateTmp = FinalAccountsFactory.GetServiceForFinalAccounts().
                            GetAuditStateForEntity(childEntity, eSTaskID, period, dataArea);
                        if (stateTmp == objectState)
                        {
                            rsEntitys.Add(childEntity);
                        }
                    }
                }
            }
            return rsEntitys;
        }

        /// <summary>
        /// 工作流程检查出纳角色
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        public static bool IsCZBKRole(List<string> roles)
        {
            // Each of these checks looks up the role code configured under one key and reports
            // whether the role list contains it.
            return CheckIsRoleForChuShi(roles, "CZBK");
        }

        public static bool IsYJYSDWRole(List<string> roles)
        {
            return CheckIsRoleForChuShi(roles, "YJYSDW");
        }

        public static bool IsZGYRole(List<string> roles)
        {
            return CheckIsRoleForChuShi(roles, "ZGYWC");
        }

        public static bool IsTPCRole(List<string> roles)
        {
            return CheckIsRoleForChuShi(roles, "TPC");
        }

        /// <summary>
        /// 工作流中的主管会计检查
        /// </summary>
        /// <param name="uKey"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool IsZGYWC(int uKey, string entity)
        {
            // True only when the user holds the role configured under ZGYWC and the user-entity
            // link manager reports a link between that user and the unit.
            List<string> roles = GetRolsCodeByUser(uKey);
            if (roles == null || roles.Count < 1 || !IsZGYRole(roles))
            {
                return false;
            }
            return Default.UserEntityLinkManager.ExistLink(uKey, entity);
        }
        /// <summary>
        /// 根据页签的编码获取页签的主键值
        /// </summary>
        /// <param name="formCodes"></param>
        /// <returns></returns>
        public static IList<Int32> GetFormIDs(List<string> formCodes, Int32 taskID)
        {
            // Form codes not found in the task are skipped, so the result can be shorter than the
            // input and loses the positional match with formCodes. A null code list returns null.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            if (controller == null || formCodes == null)
            {
                return null;
            }
            IList<int> rsList = new List<int>();
            FormDefine formTmp = null;
            foreach (string formCode in formCodes)
            {
                formTmp = controller.QueryFormByCodeInTask(taskID, formCode);
                if (formTmp != null)
                {
                    rsList.Add(formTmp.ID);
                }
            }
            return rsList;
        }

        public static string GetWorkNodeFromChushi(string chushi)
        {
            // Maps the YJYSDW, ZGYWC and GKC keys to their configured workflow node. Any other
            // key, or a missing node map, gives null. The three keys are read by indexer.
            if (FinalAccountsParasHelper.GetInstace().WorkFlowNode == null)
            {
                return null;
            }
            if (chushi == "YJYSDW")
            {
                return FinalAccountsParasHelper.GetInstace().WorkFlowNode["YJYSDW"];
            }
            else if (chushi == "ZGYWC" || chushi == "ZGYWC")
            {
                return FinalAccountsParasHelper.GetInstace().WorkFlowNode["ZGYWC"];
            }
            else if (chushi == "GKC")
            {
                return FinalAccountsParasHelper.GetInstace().WorkFlowNode["GKC"];
            }
            return null;
        }

        /// <summary>
        /// Same "-1" sentinel as the index-based overload, so a missing or empty value never equals
        /// "1" in the callers' checks.
        /// </summary>
        private static string GetValueFromRow(IDataRow row, FieldDefine fieldDefine)
        {
            if (row == null)
            {
                return "-1";
            }
            string stateValue = row.GetAsString(fieldDefine);
            if (string.IsNullOrEmpty(stateValue))
            {
                return "-1";
            }
            return stateValue;
        }
        /// <summary>
        /// 当前单位的预算角色，指标审核角色，任务名称以及一些信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityKeyData"></param>
        /// <returns></returns>
        public static IDataRow GetEntityInfoByKey(int taskId, string period, string entityKeyData)
        {
            // Looks up one unit's row in the authority-filtered tree and adds the YSDM field when
            // that setting parses as "table[field]". The result is null when the unit is not found
            // in the table.
            IEntityQuery entityQuery = GetEntityQuery(AppUtils.CurrentContext, taskId,
                period, true);
            // The master keys set up by GetEntityQuery, which include period, are replaced with an
            // empty set here.
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.DefaultEntity;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = DataInputCommon.GetEntityViewDefine(taskId, AppUtils.CurrentContext);

            FinalAccountsParasHelper finalAccountsParasTmp = FinalAccountsParasHelper.GetInstace();
            if (finalAccountsParasTmp.AuditTableInfos == null)
            {
                return null;
            }
            List<string> splitFields = GetTalbeAndFieldCode(finalAccountsParasTmp.AuditTableInfos["YSDM"]);
            if (splitFields != null)
            {
                FieldDefine field = GetFieldByCode(splitFields[1], splitFields[0]);
                entityQuery.AddColumn(field);

            }
            // The data area is cleared and all version dates are queried, so the row can be found
            // whatever version date the unit record carries.
            entityQuery.DataAreaCode = string.Empty;
            entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
            IEntityTable entityTable = GetEntityTable(entityQuery, AppUtils.CurrentContext);

            return entityTable.FindByEntityKey(entityKeyData);
        }

        /// <summary>
        /// 获取当前单位的审核信息，包括审核依据，审核人，审核意见信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="entityKeyData"></param>
        /// <returns></returns>
        public static IDataRow GetAuditInfoByKey(int taskId, string period, string dataArea, string entityKeyData, string tableCodeStr, string fieldCodeStr)
        {
            // tableCodeStr picks the table from AuditTableInfos, and fieldCodeStr picks a list of
            // field codes from AuditInfoFields. The query's columns and the map keys line up as: 0
            // is the unit code of the YSDM table, 1 is the YSDM field, 2 is list element 1, and 3
            // is list element 0. Keys 2 and 3 are missing when their code or the table code is
            // null.
            IDataQuery dataQuery = GenerateDataQuery(entityKeyData, taskId,
               period, dataArea);

            FinalAccountsParasHelper finalAccountsParasTmp = FinalAccountsParasHelper.GetInstace();
            if (finalAccountsParasTmp.AuditTableInfos == null || finalAccountsParasTmp.AuditInfoFields == null)
            {
                return null;
            }
            List<string> elemtOfEntityCodeTmp = GetTalbeAndFieldCode
                (finalAccountsParasTmp.AuditTableInfos["YSDM"]);
            string tableCode = finalAccountsParasTmp.AuditTableInfos[tableCodeStr];
            List<string> costEditor = finalAccountsParasTmp.AuditInfoFields[fieldCodeStr];
            Dictionary<int, FieldDefine> auditDataDefine = new Dictionary<int, FieldDefine>();

            string dwmField = FormOperationHelper.CreateHepler().GetFieldName_Dwzdm(elemtOfEntityCodeTmp[0]);
            string unitCode = elemtOfEntityCodeTmp[0] + "[ " + dwmField + "]";
            dataQuery.AddExpressionColumn(unitCode);
            auditDataDefine.Add(0, GetFieldByCode(dwmField, elemtOfEntityCodeTmp[0]));

            if (elemtOfEntityCodeTmp != null)
            {
                FieldDefine field = GetFieldByCode(elemtOfEntityCodeTmp[1], elemtOfEntityCodeTmp[0]);
                dataQuery.AddColumn(field);
                auditDataDefine.Add(1, field);

            }

            if (costEditor[1] != null && tableCode != null)
            {
                FieldDefine field2 = GetFieldByCode(costEditor[1], tableCode);
                dataQuery.AddColumn(field2);
                auditDataDefine.Add(2, field2);
            }
            if (costEditor[0] != null && tableCode != null)
            {
                FieldDefine field3 = GetFieldByCode(costEditor[0], tableCode);
                dataQuery.AddColumn(field3);
                auditDataDefine.Add(3, field3);
            }
            // The static map is replaced before the query runs, so it reflects this call's columns
            // even when no row is found. Concurrent calls overwrite one another.
            _auditDataDefine = auditDataDefine;
            // Only the first row is returned. Null means the unit has no row for this period and
            // data area.
            IReadonlyTable readonlyTable = GenearteDataTable(dataQuery);
            if (readonlyTable.Count > 0)
            {
                return   readonlyTable[0];
            }
            return null;
        }

        private static bool CheckIsRoleForChuShi(List<string> roles,
         string chushi)
        {
            // When the key is not configured, valueTmp stays null and the result is whether the
            // list contains a null entry.
            if (roles == null || roles.Count < 1)
            {
                return false;
            }
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole == null)
            {
                return false;
            }
            string valueTmp = null;
            FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue(chushi, out valueTmp);
            return roles.Contains(valueTmp);
        }

        public static List<string> GetJCDW(IContext context, string entityKey, int taskID, string period)
        {
            // Unlike GetChildEntitys, this collects all descendants of the unit, not just its
            // direct children. It returns null when there are none.
            using (IEntityTable entityTable = GetEntityTable(GetEntityQuery(context, taskID,
                period, true), AppUtils.CurrentContext))
            {
                IList<IDataRow> childRows = entityTable.GetAllChildRows(entityKey);
                if (childRows == null || childRows.Count < 1)
                {
                    return null;
                }
                List<string> rs = new List<string>();
                foreach (IDataRow row in childRows)
                {
                    rs.Add(row.EntityKeyData);
                }
                return rs;
            }
        }
        /// <summary>
        /// 获取多个单位的所有子节点，并将其放到一直放回
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllChildEntitys(IContext context,
            List<string> entityKeys, int taskID, string period)
        {
            // One executed table serves every key. Descendant lists are added in key order, so a
            // unit under two of the given keys appears more than once.
            using (IEntityTable entityTable = GetEntityTable(GetEntityQuery(context, taskID,
                period, true), AppUtils.CurrentContext))
            {
                List<string> rsEntitys = new List<string>();
                foreach (string entityKey in entityKeys)
                {
                    rsEntitys.AddRange(GetChildEntitys(entityTable, entityKey, true));
                }
                return rsEntitys;
            }
        }

        public static List<string> GetChildEnitys(IContext context,
            List<string> entityKeys, int taskID, string period)
        {
            // Same as GetAllChildEntitys for a list, but with direct children only. Duplicates are
            // kept.
            using (IEntityTable entityTable = GetEntityTable(GetEntityQuery(context, taskID,
                period, true), AppUtils.CurrentContext))
            {
                List<string> rsEntitys = new List<string>();
                foreach (string entityKey in entityKeys)
                {
                    rsEntitys.AddRange(GetChildEntitys(entityTable, entityKey, false));
                }
                return rsEntitys;
            }
        }

        public static List<string> GetAllChildEntitys(IContext context, string entityKey,
                    int taskId, string period)
        {
            // Descendants of a single unit, with the query executed under the context passed in. A
            // unit without descendants gives an empty list.
            List<string> rs = new List<string>();
            using (IEntityTable entityTable = GetEntityTable(GetEntityQuery(context, taskId,
                period, true), context))
            {
                rs = GetChildEntitys(entityTable, entityKey, true);
            }
            return rs;
        }

        private static List<string> GetChildEntitys(IEntityTable entityTable, string entityKey,
            bool isAllChild)
        {
            // isAllChild picks every descendant instead of direct children only. The result is
            // empty rather than null, which is what the AddRange calls above rely on.
            IList<IDataRow> childRows = null;
            if (isAllChild)
            {
                childRows = entityTable.GetAllChildRows(entityKey);
            }
            else
            {
                childRows = entityTable.GetChildRows(entityKey);
            }
            if (childRows == null || childRows.Count < 1)
            {
                return new List<string>();
            }
            List<string> rs = new List<string>();
            foreach (IDataRow row in childRows)
            {
                rs.Add(row.EntityKeyData);
            }
            return rs;
        }

        /// <summary>
        ///  流程状态的转换放回状态的枚举值
        /// </summary>
        /// <param name="dataState"></param>
        public static bool TryGetApprovalStatusToEntityColorStatus(int taskId,
            string period, string dataAreaCode, string entityKey,
            out RolDataState dataState)
        {
            // INIT is set first so the out value is assigned on every path. False only means the
            // task is not a rescriptum task. Any other approval status leaves INIT in place and
            // still returns true. Accomplished maps to APPROVED, Confirmed to UPLOADED and Issued
            // to NOAPPROVED.
            dataState = RolDataState.INIT;
            IFinalAccounts procRuleForFinalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts();
            bool flag = procRuleForFinalAccounts.IsRescriptumTask(taskId);
            if (!flag)
            {
                return false;
            }
            ApprovalStatus state = DataStatusManager.FinalAccountsStatusManager.GetApprovalStatusForEntity(entityKey, taskId, period, dataAreaCode);
            switch (state)
            {
                case ApprovalStatus.Accomplished:
                    dataState = RolDataState.APPROVED;
                    break;
                case ApprovalStatus.Confirmed:
                    dataState = RolDataState.UPLOADED;
                    break;
                case ApprovalStatus.Issued:
                    dataState = RolDataState.NOAPPROVED;
                    break;
            }
            return true;
        }

        public static List<string> FilterAuthorityEntitysOutWorkFlow(IContext context,
            IList<string> entityKeys, int taskId, string period, string dataArea,
            ref IList<string> filterEntitys)
        {
            // filterEntitys is replaced with a new list, so entries the caller passed in are
            // dropped. Units in state UPLOADED or APPROVED go there, and all others are returned.
            // Each list keeps a unit once, for example [A,B,A] with A uploaded gives filter [A]
            // and return [B].
            filterEntitys = new List<string>();
            List<string> returnEntitys = new List<string>();
            RolDataState stateTmp;
            foreach (string entity in entityKeys)
            {
                // The null int array is cast so the call resolves to the GetEntityState overload
                // that takes an int array.
                stateTmp = DataUploadManager.Instance.GetEntityState(taskId, period, dataArea, entity, (int[])null);
                if (stateTmp == RolDataState.UPLOADED ||
                    stateTmp == RolDataState.APPROVED)
                {
                    if (!filterEntitys.Contains(entity))
                    {
                        filterEntitys.Add(entity);
                    }
                    continue;
                }
                if (!returnEntitys.Contains(entity))
                {
                    returnEntitys.Add(entity);
                }
            }
            return returnEntitys;
        }
    }
}
