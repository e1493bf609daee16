/*
 * Reads and writes one audit record row for the entity, task, period and data area set through the
 * _Self properties, which must be filled before any query method runs. Configuration comes from
 * the FinalAccountsParasHelper singleton: the constructor caches the audit table code, the finance
 * bill code and two field maps, and most methods look up role, field and error maps there on each
 * call. The check methods query the audit table, pick the active audit form and compare each
 * mapped field with its configured pass values, producing a message with <br /> breaks, or null or
 * empty when nothing blocks. The workflow methods turn a node name and action ID into state and
 * info values that PersistData writes into the entity's first row, and two static helpers update
 * or describe approval status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.SystemOption;
using FinalAccountsStatus = CaltaFen.ROL.DataState.FinalAccountsStatus;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    /// <summary>
    /// 审核记录表数据操作辅助方法
    /// </summary>
    public class ScriptHelper
    {
        #region 字段
        /// <summary>
        /// Reverse map from finance bill field code to the ChuShi key that owns it, built once in
        /// the constructor by GenerateFinacePostOrmChuShi; GetChuShiHasData uses it to decide which
        /// fields count for which key. It is null when the configured source map is null.
        /// </summary>
        private Dictionary<string, string> _finacePostOrmChuShi;

        /// <summary>
        /// key:出纳，将审核字段分配给各个出纳
        /// </summary>
        private Dictionary<string, List<string>> _auditChuShiOrmFields;

        /// <summary>
        /// 审核记录表编码
        /// </summary>
        private string _auditTableCode;

        /// <summary>
        /// 财务报财政表单据编码
        /// </summary>
        private string _financeBillCode;

        /// <summary>
        /// Task, period, data area and entity key together select the one data row that every query
        /// in this class reads or writes; the _Self properties are plain accessors with no checks.
        /// </summary>
        private int task;

        private string period;

        private string dataAareaCode;

        private string entityKey;
        #endregion

        #region 属性
        public int Task_Self
        {
            get { return task; }
            set { task = value; }
        }

        public string Period_Self
        {
            get { return period; }
            set { period = value; }
        }

        public string DataAreaCode_Self
        {
            get { return dataAareaCode; }
            set { dataAareaCode = value; }
        }

        public string EntityKey_Self
        {
            get { return entityKey; }
            set { entityKey = value; }
        }

        // 审核记录表
        public FormDefine ActiveFormDefine { get; set; }
        /// <summary>
        /// Read-only view of the code cached at construction; IsAuditTableReadOnly compares a
        /// form's single bound table against it.
        /// </summary>
        public string AuditTableCode { get { return _auditTableCode; } }
        #endregion

        /// <summary>
        /// Returns the IDs of the configured "AuditForms" codes that exist in the current task, in
        /// configured order, skipping codes the task lacks. Null means the business is not
        /// final-accounts, the workflow for this entity has already finished, or the code list is
        /// null; an empty list means none of the codes are in the task.
        /// </summary>
        public List<int> GetAuditForms()
        {
            if (!FinalAccountsFactory.GetServiceForFinalAccounts().IsFinalAccountBusiness())
            {
                return null;
            }

            if (FinalAccountsHelper.WorkFlowIsFinished(EntityKey_Self, Task_Self, Period_Self, DataAreaCode_Self))
            {
                return null;
            }

            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<int> list = new List<int>();
            List<string> formCodes = FinalAccountsParasHelper.GetInstace().FormInfos["AuditForms"];
            if (formCodes == null)
            {
                return null;
            }

            FormDefine formInTask;
            foreach (var item in formCodes)
            {
                formInTask = controller.QueryFormByCodeInTask(Task_Self, item);
                if (formInTask != null)
                {
                    list.Add(formInTask.ID);
                }
            }

            return list;
        }

        // 构造函数
        public ScriptHelper()
        {
            // The first map is rebuilt here as a new field-to-ChuShi dictionary; the second is the
            // value the configuration property returns.
            _finacePostOrmChuShi = GenerateFinacePostOrmChuShi();
            _auditChuShiOrmFields = GenerateAuditRoleOrmFields();

            FinalAccountsParasHelper finalHelper = FinalAccountsParasHelper.GetInstace();
            // TryGetValue leaves a field null when its key is absent, and the lookups that use
            // these codes treat a null or empty code as a table with no fields.
            finalHelper.AuditTableInfos.TryGetValue("SHJLB", out _auditTableCode);
            finalHelper.AuditTableInfos.TryGetValue("FinacePost", out _financeBillCode);
        }

        /// <summary>
        /// 判断单个下级单位审核记录状态
        /// </summary>
        /// <returns></returns>
        public string JudegeStateForEntity()
        {
            // 当前任务是公开财政结算任务
            IRunTimeViewController ctroller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Only a task whose sign equals the configured audit task sign is checked; for any
            // other task the method reports nothing to block by returning an empty string.
            TaskDefine curTask = ctroller.QueryTaskDefine(Task_Self);
            if (curTask.TaskSign != FinalAccountsParasHelper.GetInstace().AuditTaskSign)
            {
                return string.Empty;
            }

            Dictionary<string, string> ormErrors;
            // Uses the "YJYSDW" error map; if that key is absent ormErrors stays null and
            // JudegeState returns an empty string.
            FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue("YJYSDW", out ormErrors);
            return JudegeState(ormErrors);
        }

        /// <summary>
        /// Same check as JudegeStateForEntity but without the task-sign gate, so it runs for any
        /// task.
        /// </summary>
        public string JudegeStateForYJYSDW()
        {
            Dictionary<string, string> ormErrors;
            FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue("YJYSDW", out ormErrors);
            return JudegeState(ormErrors);
        }

        /// <summary>
        /// Runs the TPC check and the check over ChuShi keys that have data; only when both give
        /// null or empty does it go on to the ZGYWC check. Otherwise both results are joined with
        /// CRLF, so one of the two lines is blank when only one check failed, e.g. TPC ok and QTYWC
        /// failing gives an empty first line.
        /// </summary>
        public string JudegeStateForYWC()
        {
            string yjysdwFlag = JudegeStateForTPC();
            string chushiFlag = JudegeStateForQTYWC();
            if (string.IsNullOrEmpty(yjysdwFlag) && string.IsNullOrEmpty(chushiFlag))
            {
                return JudegeStateForZGYWC();
            }

            return string.Format("{0}\r\n{1}", yjysdwFlag, chushiFlag);
        }

        /// <summary>
        /// Checks the audit record against the "GKC" error map, with the same empty-string result
        /// when that map is missing.
        /// </summary>
        public string JudegeStateForGKC()
        {
            Dictionary<string, string> ormErrors;
            FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue("GKC", out ormErrors);
            return JudegeState(ormErrors);
        }

        /// <summary>
        /// Resolves the current user to one ChuShi key by trying, in fixed order, YJYSDW role users
        /// within this entity, ZGYWC role users within this entity, GKC role users, TPC role users,
        /// any of the user's roles found among ChuShiOrmRole values, and finally the role the user
        /// holds among roles whose ChuShi has data. The first match wins, so a user in several
        /// groups gets the earliest; null means no match at all.
        /// </summary>
        public string GetChushiForUser()
        {
            int uKey = Context.GetRolContext(AppUtils.CurrentContext).UserID;
            // 编制单位
            List<int> usersYJYSDW = GetUsersForYJYSDW();
            if (usersYJYSDW != null && usersYJYSDW.Contains(uKey))
            {
                return "YJYSDW";
            }

            // 主管部门
            List<int> usersZGYWC = GetUsersForZGYWC();
            if (usersZGYWC != null && usersZGYWC.Contains(uKey))
            {
                return "ZGYWC";
            }

            // 国库处
            string gkcRole = null;
            List<int> usersGkcs = null;
            List<int> usersTPCs = null;
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("GKC", out gkcRole))
            {
                usersGkcs = FinalAccountsHelper.GetUsersByRole(gkcRole);
            }

            if (usersGkcs != null && usersGkcs.Contains(uKey))
            {
                return "GKC";
            }

            // 财政投评中心
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("TPC", out gkcRole))
            {
                usersTPCs = FinalAccountsHelper.GetUsersByRole(gkcRole);
            }

            if (usersTPCs != null && usersTPCs.Contains(uKey))
            {
                return "TPC";
            }

            // Matches each ChuShiOrmRole value against the user's role codes; when the user holds
            // several mapped roles, the dictionary's enumeration order decides which key comes
            // back.
            List<string> rolesForCurUser = FinalAccountsHelper.GetRolsCodeByUser(uKey);
            foreach (var item in FinalAccountsParasHelper.GetInstace().ChuShiOrmRole)
            {
                if (rolesForCurUser.Contains(item.Value))
                {
                    return item.Key;
                }
            }

            // 其它角色
            return GetChuShiForRole(GetRoleForUserInQTYWC(uKey));
        }

        /// <summary>
        /// A null or empty key falls back to EntityKey_Self inside GetLatestRejectForEntity.
        /// </summary>
        public string GetLatestRejectInfo(string entityKey)
        {
            return GetLatestRejectForEntity(entityKey);
        }

        /// <summary>
        /// Returns a role code, not a ChuShi key. Only for users with a role that IsCZBKRole
        /// accepts, it walks the role-to-has-data map and returns the first role that has data and
        /// contains the user. Null when the user fails that test, the map is null or empty, or the
        /// user is in none of the roles with data.
        /// </summary>
        private string GetRoleForUserInQTYWC(int uKey)
        {
            List<string> roleCodes = FinalAccountsHelper.GetRolsCodeByUser(uKey);
            if (!FinalAccountsHelper.IsCZBKRole(roleCodes)) return null;

            Dictionary<string, bool> rolesHasData = GetRolesHasData();
            if (rolesHasData == null || rolesHasData.Count < 1) return null;

            List<int> usersInTempRole;

            // 查找用户保存时所属角色
            foreach (var item in rolesHasData)
            {
                if (item.Value == true)
                {
                    usersInTempRole = FinalAccountsHelper.GetUsersByRole(item.Key);
                    if (usersInTempRole.Contains(uKey))
                    {
                        return item.Key;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取审核记录表所有字段
        /// </summary>
        /// <param name="curWorkCanEdit"></param>
        /// <returns></returns>
        public List<string> GetAllFieldsInAuditTable(bool curWorkCanEdit)
        {
            List<string> allFields = new List<string>();
            // Editable work takes only the fields assigned to ChuShi keys, flattened in map order,
            // and a field listed under two keys appears twice. Read-only work takes every field of
            // the ShjlzbDefine form, or returns null when that form is not configured.
            if (curWorkCanEdit)
            {
                foreach (var pair in _auditChuShiOrmFields)
                {
                    allFields.AddRange(pair.Value);
                }
            }
            else
            {
                FormDefine shjlzbDefine = FinalAccountsParasHelper.GetInstace().ShjlzbDefine;
                if (shjlzbDefine == null)
                {
                    return null;
                }

                IDataDefinitionsRuntimeController dataCtroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                List<FieldDefine> fields = dataCtroller.GetAllFieldsInForm(shjlzbDefine.ID);
                foreach (FieldDefine def in fields)
                {
                    allFields.Add(def.Code);
                }
            }

            return allFields;
        }

        /// <summary>
        /// 获取下级单位上级实体标志
        /// </summary>
        /// <returns></returns>
        public string GetParentEntity(string entityKey)
        {
            // 获取路径
            using (IEntityTable table = FinalAccountsHelper.GetEntityTable(FinalAccountsHelper.GetEntityQuery(AppUtils.CurrentContext, Task_Self, Period_Self, false), AppUtils.CurrentContext))
            {
                // The entity table comes from the current task and period and is disposed by the
                // using block on both returns. The last element of the parent path is returned; an
                // entity with an empty parent path yields null.
                IDataRow rootRow = table.FindByEntityKey(entityKey);
                string[] path = table.GetParentsEntityKeyDataPath(rootRow);
                if (path.Length < 1)
                {
                    return null;
                }

                return path[path.Length - 1];
            }
        }

        public IDataRow GetEntity(string entityKey)
        {
            // Looks the key up in an entity table built for the current task and period; the table
            // is disposed as soon as the lookup returns.
            using (IEntityTable entityTable = FinalAccountsHelper.GetEntityTable(FinalAccountsHelper.GetEntityQuery(AppUtils.CurrentContext, Task_Self, Period_Self, false), AppUtils.CurrentContext))
            {
                return entityTable.FindByEntityKey(entityKey);
            }
        }

        public bool CheckIsAllUploadForAllChilds(string entityKey)
        {
            // True when every entity that GetChildEntitys returns for this key is Passed or
            // Uploaded, and also when it returns none.
            return CheckIsAllUpload(FinalAccountsHelper.GetChildEntitys(AppUtils.CurrentContext, entityKey, Task_Self, Period_Self, false));
        }

        /// <summary>
        /// 根据角色获取出纳
        /// </summary>
        /// <param name="roleCode"></param>
        /// <returns></returns>
        public string GetChuShiForRole(string roleCode)
        {
            // Reverse lookup over ChuShiOrmRole by value; the first matching key in enumeration
            // order wins, and no match gives null.
            foreach (var item in FinalAccountsParasHelper.GetInstace().ChuShiOrmRole)
            {
                if (roleCode == item.Value)
                {
                    return item.Key;
                }
            }

            return null;
        }

        /// <summary>
        ///  获取是否所有单位都已经上传
        /// </summary>
        /// <param name="entitys">单位实体标识集合</param>
        /// <returns></returns>
        private bool CheckIsAllUpload(List<string> entitys)
        {
            // A null or empty list counts as all uploaded, so an entity with no children never
            // blocks.
            if (entitys == null || entitys.Count < 1)
            {
                return true;
            }

            // 判断下级单位审核状态
            List<RolDataState> states = DataUploadManager.Instance.GetEntitiesState(Task_Self, Period_Self, DataAreaCode_Self, entitys.AsReadOnly());
            // Stops at the first state other than Passed or Uploaded; e.g. children in states
            // Passed, Uploaded, Rejected give false on the third.
            foreach (var state in states)
            {
                if (state != RolDataState.Passed && state != RolDataState.Uploaded)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 查询单位最近一条驳回记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private string GetLatestRejectForEntity(string entity)
        {
            // Only Rejected operations are fetched for the chosen entity, and the last record in
            // the returned list is taken as the latest one; no records give an empty string.
            List<OperateHistoryRecord> records = DataUploadManager.Instance.GetOperateHistory(Task_Self, Period_Self, DataAreaCode_Self, string.IsNullOrEmpty(entity) ? EntityKey_Self : entity, RolDataState.Rejected);
            if (records == null || records.Count < 1)
            {
                return string.Empty;
            }

            // Both labels use StaticName.Return; {0} takes the operate time in its default
            // ToString form and {1} the operator's user name.
            string reJectInfo = "该单位最近" + StaticName.Return + "时间：{0} "+StaticName.Return+"人：{1}";
            return string.Format(reJectInfo, records[records.Count - 1].OperateTime.ToString(), records[records.Count - 1].UserName);
        }

        /// <summary>
        /// 判断财政投评中心审核数据是否通过
        /// </summary>
        /// <returns></returns>
        private string JudegeStateForTPC()
        {
            Dictionary<string, string> ormErrors = null;
            // Unlike JudegeStateForYJYSDW, a missing "TPC" entry returns null without calling
            // JudegeState; JudegeStateForYWC treats null and empty alike.
            if (FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue("TPC", out ormErrors))
            {
                return JudegeState(ormErrors);
            }
            return null;
        }

        /// <summary>
        /// 判断有数据的各出纳审核事项是否审核通过
        /// </summary>
        /// <returns></returns>
        private string JudegeStateForQTYWC()
        {
            // Merges the error maps of every ChuShi whose finance bill fields hold a value, then
            // checks the merged map in one JudegeState pass; when no key has data,
            // FilterCheckFields gives null or an empty map and the check reports nothing.
            Dictionary<string, bool> chushiHasData = GetChuShiHasData();
            Dictionary<string, string> checkFields = FilterCheckFields(chushiHasData);
            return JudegeState(checkFields);
        }

        /// <summary>
        /// 判断总工会审核数据是否通过
        /// </summary>
        /// <returns></returns>
        private string JudegeStateForZGYWC()
        {
            Dictionary<string, string> ormErrors = null;
            // A missing "ZGYWC" entry gives null, which JudegeStateForYWC passes straight back to
            // its caller.
            if (FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue("ZGYWC", out ormErrors))
            {
                return JudegeState(ormErrors);
            }
            
            return null;
        }

        /// <summary>
        /// Users of the configured YJYSDW role limited to EntityKey_Self; null when that role is
        /// not configured, which GetChushiForUser treats as no match.
        /// </summary>
        private List<int> GetUsersForYJYSDW()
        {
            string yjysdwRole = null;
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("YJYSDW", out yjysdwRole))
            {
                return FinalAccountsHelper.GetUsersInRoleAndEntity(yjysdwRole, EntityKey_Self); 
            }

            return null;
        }

        /// <summary>
        /// Same lookup for the ZGYWC role, public so callers can pass the list to
        /// NeedPostNoticeToZGYWC and GetToDoItemInfo.
        /// </summary>
        public List<int> GetUsersForZGYWC()
        {
            string zgywcRole = null;
            if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue("ZGYWC", out zgywcRole))
            {
                return FinalAccountsHelper.GetUsersInRoleAndEntity(zgywcRole, EntityKey_Self);
            }

            return null;
        }

        /// <summary>
        /// Builds one field-to-error map from the AuditItemsOrmErrors entries of each ChuShi
        /// flagged true. When two flagged keys map the same field, the one enumerated later
        /// overwrites the earlier error text. Null for a null or empty input; an empty map when no
        /// flagged key has entries.
        /// </summary>
        private Dictionary<string, string> FilterCheckFields(Dictionary<string, bool> chuShiHasData)
        {
            if (chuShiHasData == null)
            {
                return null;
            }

            if (chuShiHasData.Count < 1)
            {
                return null;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            Dictionary<string, string> tempDic;
            foreach (var item in chuShiHasData)
            {
                if (item.Value == true)
                {
                    tempDic = null;
                    if (FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue(item.Key, out tempDic))
                    {
                        if (tempDic != null && tempDic.Count >= 1)
                        {
                            foreach (var item1 in tempDic)
                            {
                                result[item1.Key] = item1.Value;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies sourceDic without the keys in filterKeys, keeping the rest unchanged; e.g. source
        /// {a:1, b:2} with filter [b] gives {a:1}.
        /// </summary>
        private Dictionary<string, string> FilterDicItems(Dictionary<string, string> sourceDic, List<string> filterKeys)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (var item in sourceDic)
            {
                if (!filterKeys.Contains(item.Key))
                {
                    result.Add(item.Key, item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the public GetChushiForUser, collects every ChuShi key whose role the current
        /// user holds, in the order of the user's roles, keeping duplicates; null when the user has
        /// no roles.
        /// </summary>
        private List<string> GetChuShiForUser()
        {
            List<string> rolCodes = FinalAccountsHelper.GetRolsCodeByUser(Context.GetRolContext(AppUtils.CurrentContext).UserID);
            if (rolCodes == null || rolCodes.Count < 1) return null;
            List<string> result = new List<string>();
            foreach (var rolCode in rolCodes)
            {
                foreach (var item1 in FinalAccountsParasHelper.GetInstace().ChuShiOrmRole)
                {
                    if (rolCode == item1.Value)
                    {
                        result.Add(item1.Key);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inverts the ChuShi-to-fields configuration into field-to-ChuShi. Example: {A:[f1,f2],
        /// B:[f2]} gives {f1:A, f2:B}, because a field listed under several keys keeps the key
        /// enumerated last. Null or empty field lists are skipped.
        /// </summary>
        private Dictionary<string, string> GenerateFinacePostOrmChuShi()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            Dictionary<string, List<string>> chushiFields = FinalAccountsParasHelper.GetInstace().FinacePostOrmChuShi;
            if (chushiFields == null)
            {
                return null;
            }

            foreach (var item in chushiFields)
            {
                if (item.Value != null && item.Value.Count >= 1)
                {
                    foreach (var item1 in item.Value)
                    {
                        result[item1] = item.Key;
                    }
                }
            }

            return result;
        }

        private Dictionary<string, string> GenerateChuShiOrmRole()
        {
            // Returns the configured map itself without copying or filtering it.
            return FinalAccountsParasHelper.GetInstace().ChuShiOrmRole;
        }

        private Dictionary<string, List<string>> GenerateAuditRoleOrmFields()
        {
             return FinalAccountsParasHelper.GetInstace().ChushiOrmFields;
        }

        /// <summary>
        /// 获取角色是否有数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> GetRolesHasData()
        {
            // Translates the ChuShi-keyed flags of GetChuShiHasData into role-keyed flags through
            // ChuShiOrmRole; ChuShi keys without a role are dropped, and result.Add throws
            // ArgumentException if two ChuShi keys map to the same role code.
            Dictionary<string, bool> chushiHasData = GetChuShiHasData();
            Dictionary<string, bool> result = new Dictionary<string, bool>(FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.Count);
            string rolCode;
            foreach (var item in chushiHasData)
            {
                if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue(item.Key, out rolCode))
                {
                    result.Add(rolCode, item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取角色是否有数据
        /// </summary>
        /// <param name="chushiHasData"></param>
        /// <returns></returns>
        public Dictionary<string, bool> GetRolesHasData(Dictionary<string, bool> chushiHasData)
        {
            // Same translation for a flag map supplied by the caller; a null argument throws on
            // enumeration.
            Dictionary<string, bool> result = new Dictionary<string, bool>(FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.Count);
            string rolCode;
            foreach (var item in chushiHasData)
            {
                if (FinalAccountsParasHelper.GetInstace().ChuShiOrmRole.TryGetValue(item.Key, out rolCode))
                {
                    result.Add(rolCode, item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取各出纳是否有数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> GetChuShiHasData()
        {
            // Returns ChuShi keys mapped to whether any of their finance bill fields holds a value
            // other than empty or "0". A true is never reset by a later empty field: key A with
            // f1="0", f2="12.5" ends true, while f1="", f2="0" ends false. Fields with no owning
            // key are ignored.
            Dictionary<string, bool> resultDic = new Dictionary<string, bool>();
            List<FieldDefine> finacePostFields = GetAllFieldsInTable(_financeBillCode);
            // An unknown or fieldless bill table gives an empty map, which FilterCheckFields and
            // GetRoleForUserInQTYWC treat as no data.
            if (finacePostFields == null || finacePostFields.Count == 0)
            {
                return resultDic;
            }

            // The query is scoped by EntityKey_Self, task, period and data area, with one column
            // per bill field.
            IDataQuery query = GenerateDataQuery(finacePostFields);
            using (IReadonlyTable table = FinalAccountsHelper.GenearteDataTable(query))
            {
                string tempChushi;
                string tempValue;
                foreach (var field in finacePostFields)
                {
                    if (_finacePostOrmChuShi.TryGetValue(field.Code, out tempChushi))
                    {
                        tempValue = FinalAccountsHelper.GetValueFromTable(table, field);
                        if (!string.IsNullOrEmpty(tempValue) && tempValue != "0")
                        {
                            resultDic[tempChushi] = true;
                        }
                        else
                        {
                            if (!resultDic.ContainsKey(tempChushi))
                            {
                                resultDic.Add(tempChushi, false);
                            }
                        }
                    }
                }

                return resultDic;
            }
        }

        /// <summary>
        /// 根据提供的审核规则判断是否通过审核
        /// </summary>
        /// <param name="auditItemOrmErrorStr">审核事项对应错误值</param>
        /// <returns></returns>
        public string JudegeState(Dictionary<string, string> auditItemOrmErrorStr)
        {
            IReadonlyTable dataTable = null;
            try
            {
                // The contract for callers is null or empty meaning nothing blocks and any other
                // string being a message to show.
                if (auditItemOrmErrorStr == null || auditItemOrmErrorStr.Count < 1)
                {
                    return string.Empty;
                }

                // 获取参与计算字段
                List<FieldDefine> fieldDefines = GetAllFieldsInTable(_auditTableCode);
                IDataQuery query = GenerateDataQuery(fieldDefines);
                dataTable = FinalAccountsHelper.GenearteDataTable(query);
                return CheckErrors(dataTable, fieldDefines, auditItemOrmErrorStr);

            }
            catch (Exception ex)
            {
                // Any exception, including the one GetActiveAuditForm throws for an unusable
                // active condition, comes back as a message string, so callers see it as a failed
                // check.
                return string.Format("公式执行错误：{0}", ex.Message);
            }
            finally
            {
                // Runs on every path, including the early empty return and the caught exception.
                if (dataTable != null)
                {
                    dataTable.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any field in roleKey's error map, whose error text is not in
        /// ignoreShsx, holds a value listed in checkValues; with no map or no check values it
        /// returns true outright. Example: map {f1:"X", f2:"Y"}, ignore ["X"], checkValues ["2"],
        /// values f1="2", f2="1" gives false, because f1 is skipped and f2 does not match.
        /// </summary>
        public bool CanReject(string roleKey, List<string> checkValues,List<string> ignoreShsx)
        {
            Dictionary<string, string> ormErrors;
            FinalAccountsParasHelper.GetInstace().AuditItemsOrmErrors.TryGetValue(roleKey, out ormErrors);
            if (ormErrors == null || ormErrors.Count < 1 || checkValues == null || checkValues.Count == 0)
            {
                return true;
            }

            List<FieldDefine> fieldDefines = GetFieldDefinesByCodes(ormErrors.Keys.ToList<string>(), _auditTableCode);
            IDataQuery query = GenerateDataQuery(fieldDefines);

            string tempOrm;
            string tempValue;
            using (IReadonlyTable dataTable = FinalAccountsHelper.GenearteDataTable(query))
            {
                foreach (var fdefine in fieldDefines)
                {
                    tempOrm = null;
                    ormErrors.TryGetValue(fdefine.Code, out tempOrm);
                    // ignoreShsx is compared with the mapped error text, not the field code; a
                    // null or empty ignore list ignores nothing.
                    if (!(ignoreShsx != null && ignoreShsx.Count > 0 && ignoreShsx.Contains(tempOrm)))
                    {
                        tempValue = FinalAccountsHelper.GetValueFromTable(dataTable, fdefine);
                        if (checkValues.Contains(tempValue))
                        {
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// 获取指定计算过程中的字段
        /// </summary>
        /// <param name="fieldCodes"></param>
        /// <returns></returns>
        public List<FieldDefine> GetFieldDefinesByCodes(List<string> fieldCodes, string auditTableCode)
        {
            List<FieldDefine> fieldList = new List<FieldDefine>();
            // Returns an empty list, never null, when codes, table code or table are missing;
            // codes not found in the table are dropped.
            if (fieldCodes == null || fieldCodes.Count == 0 || string.IsNullOrEmpty(auditTableCode))
            {
                return fieldList;
            }

            IDataDefinitionsRuntimeController dataCtroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = dataCtroller.QueryTableDefineByCode(auditTableCode);
            if (tableDefine == null)
            {
                return fieldList;
            }

            FieldDefine fieldTemp;
            foreach (string fieldCode in fieldCodes)
            {
                fieldTemp = dataCtroller.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);

                if (fieldTemp != null)
                {
                    fieldList.Add(fieldTemp);
                }
            }

            return fieldList;
        }

        /// <summary>
        /// 获取报表指定字段的数据关系
        /// </summary>
        /// <param name="fieldCodes"></param>
        /// <returns></returns>
        public List<int> GetDataLinksMatchFields(List<string> fieldCodes, string auditTableCode)
        {
            // Keeps only the table fields whose codes appear in fieldCodes, then collects the IDs
            // of every data link the task binds to those fields, flattened across the returned
            // groups. Null when the table is unknown, the inputs are null or empty, or nothing
            // matches; an empty list when the matched fields have no links.
            List<FieldDefine> fieldList = GetAllFieldsInTable(auditTableCode);
            fieldList = FilterFields(fieldList, fieldCodes);
            if (fieldList == null || fieldList.Count < 1)
            {
                return null;
            }

            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            Dictionary<int, List<DataLinkDefine>> resultDic = controller.GetDataLinkByField(fieldList, Task_Self);
            List<int> result = new List<int>();
            foreach (var item in resultDic)
            {
                foreach (var def in item.Value)
                {
                    result.Add(def.ID);
                }
            }

            return result;
        }

        /// <summary>
        /// 根据字段定义生成查询对象
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        private IDataQuery GenerateDataQuery(List<FieldDefine> fieldDefines)
        {
            // The query starts from this entity, task, period and data area and gets one column
            // per field in list order.
            IDataQuery query = FinalAccountsHelper.GenerateDataQuery(EntityKey_Self, Task_Self, Period_Self, DataAreaCode_Self);
            foreach (var fieldDefine in fieldDefines)
            {
                query.AddColumn(fieldDefine);
            }

            return query;
        }

        /// <summary>
        /// 生成数据表对象
        /// </summary>
        /// <param name="dataQuery"></param>
        /// <returns></returns>
        private IDataTable GenearteDataTableForUpdate(IDataQuery dataQuery)
        {
            // Unlike FinalAccountsHelper.GenearteDataTable, this executes into a writable
            // IDataTable, which PersistData needs to set values and commit them.
            return dataQuery.ExecuteQuery(AppUtils.CurrentContext);
        }

        /// <summary>
        /// 获取指定计算过程中的字段
        /// </summary>
        /// <param name="auditTableCode"></param>
        /// <returns></returns>
        private List<FieldDefine> GetAllFieldsInTable(string auditTableCode)
        {
            // Three outcomes: an empty list for a missing code, null for an unknown table,
            // otherwise a new list of every field in the table.
            if (string.IsNullOrEmpty(auditTableCode))
            {
                return new List<FieldDefine>();
            }

            IDataDefinitionsRuntimeController dataCtroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = dataCtroller.QueryTableDefineByCode(auditTableCode);
            if (tableDefine == null)
            {
                return null;
            }

            List<FieldDefine> fieldList = new List<FieldDefine>(dataCtroller.GetAllFieldsInTable(tableDefine.ID));
            return fieldList;
        }

        private FieldDefine QueryFieldInTable(string fieldCode, string tableCode)
        {
            // Resolves one field by code inside the named table, null if either is unknown;
            // PersistData calls it once per parameter, repeating the table lookup each time.
            IDataDefinitionsRuntimeController dataCtroller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = dataCtroller.QueryTableDefineByCode(tableCode);
            if (tableDefine == null)
            {
                return null;
            }

            return dataCtroller.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
        }

        /// <summary>
        /// 过滤字段
        /// </summary>
        /// <param name="sourceFields"></param>
        /// <param name="filterFields"></param>
        /// <returns></returns>
        private List<FieldDefine> FilterFields(List<FieldDefine> sourceFields, List<string> filterFields)
        {
            // Returns null, not an empty list, for any null or empty input; matched fields keep
            // the order of sourceFields.
            if (sourceFields == null || filterFields == null)
            {
                return null;
            }
            if (sourceFields.Count < 1 || filterFields.Count < 1)
            {
                return null;
            }

            List<FieldDefine> result = new List<FieldDefine>();
            foreach (var field in sourceFields)
            {
                if (filterFields.Contains(field.Code))
                {
                    result.Add(field);
                }
            }

            return result;
        }

        /// <summary>
        /// 检查审核记录是否通过
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="auditRecordTableFields"></param>
        /// <param name="auditItemOrmErrorStr"></param>
        /// <returns></returns>
        private string CheckErrors(IReadonlyTable dataTable, List<FieldDefine> auditRecordTableFields, Dictionary<string, string> auditItemOrmErrorStr)
        {
            // Without an active audit form nothing is checked and null is returned, which
            // JudegeStateForYWC treats as passed.
            FormDefine activeAuditForm = GetActiveAuditForm();
            if (activeAuditForm == null)
            {
                return null;
            }

            StringBuilder errorBuilder = new StringBuilder();
            string shsxOrm;
            string shsxItem;
            Dictionary<string, List<string>> tempDic;
            List<string> listTemp;

            foreach (var fieldDefine in auditRecordTableFields)
            {
                // A field is checked only when the rule map gives it a non-empty error text.
                if (auditItemOrmErrorStr.TryGetValue(fieldDefine.Code, out shsxOrm) && !string.IsNullOrEmpty(shsxOrm))
                {
                    tempDic = FinalAccountsParasHelper.GetInstace().SubFormOrmAuditItems;
                    // A rule is skipped only when SubFormOrmAuditItems holds a non-null list for
                    // the active form's code that lacks this error text; with no map, no entry for
                    // the form or a null list, every rule applies.
                    if (activeAuditForm == null || tempDic == null || !tempDic.TryGetValue(activeAuditForm.Code, out listTemp) || listTemp == null || listTemp.Contains(shsxOrm))
                    {
                        shsxItem = FinalAccountsHelper.GetValueFromTable(dataTable, fieldDefine);
                        List<string> passValues;
                        FinalAccountsParasHelper.GetInstace().AuditItemOrmPassValues.TryGetValue(shsxOrm, out passValues);
                        // Without configured pass values a field passes on any non-empty value;
                        // with pass values it must equal one of them exactly. Example: pass values
                        // ["1"] and value "2" adds the error text, and no pass values with value
                        // "" adds it as well.
                        if (passValues == null)
                        {
                            if (string.IsNullOrEmpty(shsxItem))
                            {
                                errorBuilder.AppendFormat("——{0}<br />", shsxOrm);
                            }
                        }
                        else if (!passValues.Contains(shsxItem))
                        {
                            errorBuilder.AppendFormat("——{0}<br />", shsxOrm);
                        }
                    }
                }
            }

            // No listed errors means null, so a passing check and a missing active form look the
            // same to callers.
            if (errorBuilder.Length < 1)
            {
                return null;
            }

            // Names the active form's title and lists one error text per failing field, each line
            // starting with a dash and ending in <br />.
            return string.Format("操作失败，因【{0}】中有以下审核事项未审核通过：<br />{1}", activeAuditForm.Title, errorBuilder);
        }

        /// <summary>
        /// 获取激活当前审核表单
        /// </summary>
        /// <returns></returns>
        public FormDefine GetActiveAuditForm()
        {
            // Picks the audit form that applies to this entity's row: each configured audit form
            // in the task that has an ActiveCondition adds an expression column to the query, and
            // the first column read as true selects its form.
            IDataQuery query = FinalAccountsHelper.GenerateDataQuery(EntityKey_Self, Task_Self, Period_Self, DataAreaCode_Self);
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<string> codes = FinalAccountsParasHelper.GetInstace().FormInfos["AuditForms"];
            // ShjlzbDefine is the fallback returned when audit forms exist in the task but none
            // carries a condition.
            FormDefine auditTable = FinalAccountsParasHelper.GetInstace().ShjlzbDefine;
            // 若是没有审核表单
            if (codes == null || codes.Count == 0)
            {
                return null;
            }

            Dictionary<int, FormDefine> formDic = new Dictionary<int, FormDefine>();
            bool flag = false;

            FormDefine formInTask;
            int columnIndex;
            foreach (var formCode in codes)
            {
                formInTask = controller.QueryFormByCodeInTask(Task_Self, formCode);
                // 如果当前任务中包含审核表单
                if (formInTask != null)
                {
                    flag = true;
                    if (!string.IsNullOrEmpty(formInTask.ActiveCondition))
                    {
                        columnIndex = query.AddExpressionColumn(formInTask.ActiveCondition, formInTask.Code);
                        formDic.Add(columnIndex, formInTask);
                    }
                }
            }

            // 当前任务中不含有审核表单
            if (!flag)
            {
                return null;
            }
            // 若无激活判断条件
            if (formDic.Count == 0)
            {
                return auditTable;
            }

            using (IReadonlyTable table = FinalAccountsHelper.GenearteDataTable(query))
            {
                // 若是单位未上传
                if (table.Count == 0)
                {
                    return null;
                }

                IDataRow row = table[0];
                for (int i = 0; i < table.FieldsInfo.FieldCount; i++)
                {
                    // A value that fails the bool conversion is reported as a misconfigured use
                    // condition, naming the title and condition of the form stored for that
                    // column.
                    try
                    {
                        bool value = row.GetValue(i).AsBool;
                        if (value)
                        {
                            return formDic[i];
                        }
                    }
                    catch
                    {
                        throw new Exception("表单:" + formDic[i].Title + "使用条件'" + formDic[i].ActiveCondition + "'设置错误。");
                    }
                }
            }

            // No condition evaluated to true for this entity's row.
            return null;
        }

        /// <summary>
        /// 更新操作(更新配置的审核状态字段)
        /// </summary>
        public void PersistData(Dictionary<string, string> paras)
        {
            IDataTable dataTable = null;
            try
            {
                // A null map writes nothing; keys that are not fields of the audit table are
                // dropped, and the remaining values are set on the entity's single row and
                // committed together.
                if (paras == null)
                {
                    return;
                }

                List<FieldDefine> fieldDefines = new List<FieldDefine>();
                List<string> values = new List<string>();
                FieldDefine fdefine;
                foreach (var item in paras)
                {
                    fdefine = QueryFieldInTable(item.Key, _auditTableCode);
                    if (fdefine != null)
                    {
                        fieldDefines.Add(fdefine);
                        values.Add(item.Value);
                    }
                }

                IDataQuery query = FinalAccountsHelper.GenerateDataQuery(EntityKey_Self, Task_Self, Period_Self, DataAreaCode_Self, fieldDefines);
                dataTable = GenearteDataTableForUpdate(query);
                foreach (var field in fieldDefines)
                {
                    // Each value is read back from paras by the resolved field's code.
                    SetValueForTable(dataTable, field, paras[field.Code]);
                }

                dataTable.CommitChanges(true);
            }
            finally
            {
                // The table is disposed even when the query or the commit throws; the exception
                // still reaches the caller.
                if (dataTable != null)
                {
                    dataTable.Dispose();
                }
            }
        }

        /// <summary>
        /// True only when the node is not the YJYSDW node, the action is 102 and a ZGYWC user list
        /// was supplied, even an empty one.
        /// </summary>
        public bool NeedPostNoticeToZGYWC(string nodeName, int actionID, int uKey, List<int> usersInZGYWC)
        {
            // 编制单位节点不发送通知
            if (nodeName == FinalAccountsParasHelper.GetInstace().WorkFlowNode["YJYSDW"])
            {
                return false;
            }

            // 102 is the action that GetWriteBackAuditStateParas and GetEntityState treat as a
            // reject.
            if (actionID != 102)
            {
                return false;
            }

            if (usersInZGYWC == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 为DataTable指定字段赋值
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="field"></param>
        /// <param name="value"></param>
        private void SetValueForTable(IDataTable dataTable, FieldDefine field, object value)
        {
            IDataRow row = null;
            // With no rows a new empty row is created, so the first write for an entity inserts;
            // otherwise the first row is updated.
            if (dataTable.TotalCount < 1)
            {
                row = dataTable.NewEmptyRow(true);
            }
            else
            {
                row = dataTable[0];
            }

            row.SetValue(field, value);
        }

        #region 工作流相关
        /// <summary>
        /// Maps a workflow node and action ID to state field values, written as AuditResult codes
        /// in integer form. 101 at YJYSDW marks YJYSDW passed; 103 at ZGYWC marks ZGYWC passed; 104
        /// at GKC marks GKC passed; 102 at ZGYWC rejects ZGYWC and YJYSDW, and at GKC also GKC. Any
        /// other pairing gives an empty map.
        /// </summary>
        private Dictionary<string, string> GetWriteBackAuditStateParas(string nodeName, int actionID)
        {
            Dictionary<string, string> paras = new Dictionary<string, string>();
            string yjytgValue;
            string zgytgValue;
            string zgybhValue;
            string gkcyjyValue;
            if (nodeName == FinalAccountsParasHelper.GetInstace().WorkFlowNode["YJYSDW"])
            {
                if (actionID == 101)
                {
                    yjytgValue = Convert.ToInt32(AuditResult.Pass).ToString();
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["YJYSDW"], yjytgValue);
                }
            }
            else if (nodeName == FinalAccountsParasHelper.GetInstace().WorkFlowNode["ZGYWC"])
            {
                if (actionID == 103)
                {
                    zgytgValue = Convert.ToInt32(AuditResult.Pass).ToString();
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["ZGYWC"], zgytgValue);
                }
                else if (actionID == 102)
                {
                    zgybhValue = Convert.ToInt32(AuditResult.Reject).ToString();
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["ZGYWC"], zgybhValue);
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["YJYSDW"], zgybhValue);
                }
            }
            else if (nodeName == FinalAccountsParasHelper.GetInstace().WorkFlowNode["GKC"])
            {
                if (actionID == 104)
                {
                    gkcyjyValue = Convert.ToInt32(AuditResult.Pass).ToString();
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["GKC"], gkcyjyValue);
                }
                else if (actionID == 102)
                {
                    string rejectValue = Convert.ToInt32(AuditResult.Reject).ToString();
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["ZGYWC"], rejectValue);
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["YJYSDW"], rejectValue);
                    paras.Add(FinalAccountsParasHelper.GetInstace().WorkNodeStateOrmFields["GKC"], rejectValue);
                }
            }

            return paras;
        }

        /// <summary>
        /// At the YJYSDW node every user gets the all-children-uploaded text without the entity
        /// title; elsewhere membership is tested in the order TPC, ZGYWC, GKC, and anyone else gets
        /// the default text. A non-empty rejectInfo is appended in brackets to every variant.
        /// </summary>
        public string GetToDoItemInfo(string entityTitle, string rejectInfo, string nodeName, int userID, List<int> usersInTPC, List<int> usersInZGYWC, List<int> usersInGKC)
        {
            string toDoInfo = null;
            if (nodeName == FinalAccountsParasHelper.GetInstace().WorkFlowNode["YJYSDW"])
            {
                toDoInfo = string.Format("所有下级单位数据已经"+StaticName.Upload+"，需要您对单位数据进行审核。{0}", string.IsNullOrEmpty(rejectInfo) ? string.Empty : string.Format("【单位数据"+StaticName.Return+"信息：{0}】", rejectInfo));
                return toDoInfo;
            }

            if (usersInTPC != null && usersInTPC.Contains(userID))
            {
                toDoInfo = string.Format("有资产类报表需要您审核。【"+StaticName.Upload+"单位：{0}】 {1}", entityTitle, string.IsNullOrEmpty(rejectInfo) ? string.Empty : string.Format("【单位数据"+StaticName.Return+"信息：{0}】", rejectInfo));
            }
            else if (usersInZGYWC != null && usersInZGYWC.Contains(userID))
            {
                toDoInfo = string.Format("有单位数据已经"+StaticName.Upload+"，需要您审核。【上报单位：{0}】 {1}", entityTitle, string.IsNullOrEmpty(rejectInfo) ? string.Empty : string.Format("【单位数据"+StaticName.Return+"信息：{0}】", rejectInfo));
            }
            else if (usersInGKC != null && usersInGKC.Contains(userID))
            {
                toDoInfo = string.Format("有单位数据需要您确认。【"+StaticName.Upload+"单位：{0}】 {1}", entityTitle, string.IsNullOrEmpty(rejectInfo) ? string.Empty : string.Format("【单位数据"+StaticName.Return+"信息：{0}】", rejectInfo));
            }
            else
            {
                toDoInfo = string.Format("有财政拨款数据需要您审核。【"+StaticName.Upload+"单位：{0}】 {1}", entityTitle, string.IsNullOrEmpty(rejectInfo) ? string.Empty : string.Format("【单位数据"+StaticName.Return+"信息：{0}】", rejectInfo));
            }

            return toDoInfo;
        }

        /// <summary>
        /// For the YJYSDW, ZGYWC or GKC node, takes the configured info fields and, when there are
        /// exactly two, fills the first with the user's name, empty if the user is not found, and
        /// the second with the operation time's default string. Any other node, or a list of
        /// another length, gives an empty map.
        /// </summary>
        private Dictionary<string, string> GetWriteBackAuditInfoParas(string nodeName, int uKey, DateTime operationTime)
        {
            List<string> fields = new List<string>();
            Dictionary<string, string> result = new Dictionary<string, string>();
            FinalAccountsParasHelper instance = FinalAccountsParasHelper.GetInstace();
            if (nodeName == instance.WorkFlowNode["YJYSDW"])
            {
                fields = instance.AuditInfoFields["YJYSDW"];
            }
            else if (nodeName == instance.WorkFlowNode["ZGYWC"])
            {
                fields = instance.AuditInfoFields["ZGYWC"];
            }
            else if (nodeName == instance.WorkFlowNode["GKC"])
            {
                fields = instance.AuditInfoFields["GKC"];
            }

            if (fields.Count == 2)
            {
                ROLUserInfo userInfo = ROLUserInfo.UserInfoQuery.QueryUserInfo(uKey);
                result.Add(fields[0], userInfo == null ? string.Empty : userInfo.Name);
                result.Add(fields[1], operationTime.ToString());
            }

            return result;
        }

        /// <summary>
        /// Merges the info values and then the state values into one map, the state value winning
        /// on a shared key, adds upload statistics for action 101, and writes everything with one
        /// PersistData call. Any failure is rethrown as a new exception with a prefix and only the
        /// original message.
        /// </summary>
        public void DealAuditInfoAndState(string nodeCode, int actionID, int uKey)
        {
            try
            {
                FinalAccountsParasHelper instace = FinalAccountsParasHelper.GetInstace();
                Dictionary<string, string> valueDic = new Dictionary<string, string>();
                Dictionary<string, string> receiveInfoDic = GetWriteBackAuditInfoParas(nodeCode, uKey, DateTime.Now);
                Dictionary<string, string> receiveStateDic = GetWriteBackAuditStateParas(nodeCode, actionID);
                if (receiveInfoDic != null)
                {
                    foreach (var item in receiveInfoDic)
                    {
                        valueDic[item.Key] = item.Value;
                    }
                }

                if (receiveStateDic != null)
                {
                    foreach (var item in receiveStateDic)
                    {
                        valueDic[item.Key] = item.Value;
                    }
                }

                if (actionID == 101)
                {
                    List<string> uploadStaticFields = instace.AuditInfoFields["UploadStatics"];
                    List<string> isfuploadFields = instace.AuditInfoFields["IsFirstUpload"];
                    // A count above 1 selects the first IsFirstUpload value, otherwise the second:
                    // one recorded upload gives the second value, three give the first. The count
                    // itself goes into the first UploadStatics field.
                    int uploadCount = GetUploadCount();
                    valueDic.Add(uploadStaticFields[0], uploadCount.ToString());
                    valueDic.Add(uploadStaticFields[1], uploadCount > 1 ? isfuploadFields[0] : isfuploadFields[1]);
                }

                PersistData(valueDic);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("回写审核记录表数据错误：{0}", ex.Message));
            }
        }

        /// <summary>
        /// 101 and 103 both give Uploaded, 104 gives Passed, 102 gives Rejected and any other ID
        /// gives Invallid, matching the actions GetWriteBackAuditStateParas handles.
        /// </summary>
        public int GetEntityState(int actionID)
        {
            if (actionID == 101)
            {
                return (int)RolDataState.Uploaded;
            }
            else if (actionID == 103)
            {
                return (int)RolDataState.Uploaded;
            }
            else if (actionID == 104)
            {
                return (int)RolDataState.Passed;
            }
            else if (actionID == 102)
            {
                return (int)RolDataState.Rejected;
            }
            else
            {
                return (int)RolDataState.Invallid;
            }
        }

        public int GetUploadCount()
        {
            // Counts the Uploaded history records for this entity; a null history counts as 0.
            List<OperateHistoryRecord> records = DataUploadManager.Instance.GetOperateHistory(Task_Self, Period_Self, DataAreaCode_Self, EntityKey_Self, RolDataState.Uploaded);
            if (records == null)
            {
                return 0;
            }

            return records.Count;
        }
        #endregion

        #region 财务批复
        /// <summary>
        /// 更新财务批复[暂时用于 财务批复相关] 【修改当前单位批复状态（撤销？重新批复？）】
        /// </summary>
        /// <param name="context"></param>
        /// <param name="actionName"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        public static void UpdateRescriptumState(IContext context, string actionName, int taskId, string period, string areaCode, string entityKey)
        {
            // Needs a context and an action name; a name other than the three cases still writes a
            // record whose Status keeps the ApprovalRecord default, with operator and time set.
            if (context == null || string.IsNullOrEmpty(actionName)) 
                return;

            var service = DataStatusManager.FinalAccountsStatusManager;
            FinalAccountsStatus.ApprovalRecord rec = new FinalAccountsStatus.ApprovalRecord();
            switch (actionName)
            {
                case "RescriptumFinish":
                    rec.Status = FinalAccountsStatus.ApprovalStatus.Rescripted;
                    break;
                case "RescriptumRevoke":
                    rec.Status = FinalAccountsStatus.ApprovalStatus.Revoked;
                    break;
                case "RescriptumConfirm":
                    rec.Status = FinalAccountsStatus.ApprovalStatus.Confirmed;
                    break;
            }
            // Prefers the user title and falls back to the user name when the title is empty.
            rec.Operator = string.IsNullOrEmpty(Context.GetRolContext(context).UserTitle) ? Context.GetRolContext(context).UserName : Context.GetRolContext(context).UserTitle;    // 获取当前用户名
            rec.OperateTime = DateTime.Now;
            // 更新数据状态
            service.UpdateApprovalStatus(entityKey, taskId, period, areaCode, rec);
        }

        /// <summary>
        /// 获取批复状态   [暂时用于 财务批复相关]
        /// </summary>
        /// <param name="approvalStatus"></param>
        /// <returns></returns>
        public static string GetApprovalStatusTxt(FinalAccountsStatus.ApprovalStatus approvalStatus)
        {
            string statusTxt = string.Empty;
            // Each known status maps to fixed text, Confirmed built from StaticName.Confirm; any
            // other value gets the unknown-status text.
            switch (approvalStatus)
            {
                case FinalAccountsStatus.ApprovalStatus.UnRescripte:
                    statusTxt = "待批复";
                    break;
                case FinalAccountsStatus.ApprovalStatus.Rescripted:
                    statusTxt = "已批复";
                    break;
                case FinalAccountsStatus.ApprovalStatus.Confirmed:
                    statusTxt = "已" + StaticName.Confirm;
                    break;
                case FinalAccountsStatus.ApprovalStatus.Revoked:
                    statusTxt = "已撤销";
                    break;
                default:
                    statusTxt = "状态未知";
                    break;
            }
            return statusTxt;
        }

        /// <summary>
        /// 是否在只读状态
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="curPeriod"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKeyData"></param>
        /// <param name="isAuditTable"></param>
        /// <returns></returns>
        public bool IsAuditTableReadOnly(int formId, IContext context, int taskId, string curPeriod, string areaCode, string entityKeyData, out bool isAuditTable)
        {
            // Arguments are validated first, and areaCode is the only one allowed to be null or
            // empty.
            if (formId < 1)
            {
                throw new ArgumentOutOfRangeException("formId");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId < 1)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(curPeriod))
            {
                throw new ArgumentOutOfRangeException("curPeriod");
            }
            if (string.IsNullOrEmpty(entityKeyData))
            {
                throw new ArgumentOutOfRangeException("entityKeyData");
            }

            // Set before any false return so a caller can tell a form that is not the audit table
            // from an audit table that is not editable.
            isAuditTable = false;
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<TableDefine> tableDefines = controller.QueryTableDefineByForm(formId);
            // The form counts as the audit table only when it is bound to exactly one table whose
            // code equals AuditTableCode.
            if (tableDefines == null || tableDefines.Count != 1)
            {
                return false;
            }
            if (!tableDefines.ElementAt(0).Code.Equals(AuditTableCode))
            {
                return false;
            }

            isAuditTable = true;

            // 增加限制条件,仅限编制单位可操作
            // 判断是否是下级编制单位
            bool isYJYSDW = FinalAccountsHelper.CheckIsYJYSDW(entityKeyData, taskId, curPeriod, areaCode);
            // From here the method returns true only when the entity passes CheckIsYJYSDW, the
            // user resolves to a ChuShi key, that key's work node is not finished, the key has
            // configured fields and those fields have no data links in the task.
            if (!isYJYSDW)
            {
                return false;
            }

            // 判断当前审核表是否可编辑
            string curWorkRole = this.GetChushiForUser();
            if (string.IsNullOrEmpty(curWorkRole))
            {
                return false;
            }

            // Users whose roles pass IsCZBKRole or IsTPCRole are checked against the ZGYWC node
            // instead of their own key.
            string curWorkNodeCode = curWorkRole;
            List<string> rolsCodeByUser = FinalAccountsHelper.GetRolsCodeByUser(Context.GetRolContext(context).UserID);
            // 出纳、投评中心出纳工作状态均与总工会绑定在一起
            if (FinalAccountsHelper.IsCZBKRole(rolsCodeByUser) || FinalAccountsHelper.IsTPCRole(rolsCodeByUser))
            {
                curWorkNodeCode = "ZGYWC";
            }

            if (FinalAccountsHelper.CheckWorkNodeIsFinished(entityKeyData, taskId, curPeriod, areaCode, curWorkNodeCode))
            {
                return false;
            }

            // 仅限当前出纳可进行编辑
            List<string> curWorkChuShiOrms;
            // The field list still comes from the user's own key, not from ZGYWC; a key with no
            // configured fields gives false.
            if (FinalAccountsParasHelper.GetInstace().ChushiOrmFields.TryGetValue(curWorkRole, out curWorkChuShiOrms))
            {
                List<int> tempDataLinkFields = GetDataLinksMatchFields(curWorkChuShiOrms, AuditTableCode);
                return tempDataLinkFields == null || tempDataLinkFields.Count == 0;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
