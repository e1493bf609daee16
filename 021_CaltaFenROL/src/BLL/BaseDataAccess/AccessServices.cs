/*
 * Applies batches of insert, update and delete requests for users, roles, base-entity rows and
 * user links, and reads each of these back. Each public Operate method sizes a result array from
 * the input count and passes every request to a private Inner method inside its own try/catch, so
 * a failing request becomes an error result in its slot and the batch goes on. The Inner methods
 * branch on the requested operation, call the shared managers from Integration.Default, or the
 * entity table for base entities, and log through WriteUpdateLog only on success. For base
 * entities, PrepareEntityKey must run before the per-row loop so that update and delete rows carry
 * the RowKeyData used to find them. QueryBaseEntity turns each row into attributes by publishing
 * the row's fields as context variables and then evaluating the configured expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Security.Permissions;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.@var;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.BLL.BaseDataAccess.AccessConfig;
using com.miletra.expression.common;
using com.miletra.authority.actors;
using com.miletra.authority;
using CaltaFen.Nep;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.BLL.BaseDataAccess;
using CaltaFen.JavaLib.src.authority.actors;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    /// <summary>
    /// Has no members, so only the type name itself can be used.
    /// </summary>
    public class InitiativeAccessServiceProvider
    {
    }
}

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    /// <summary>
    /// 提供给接入服务使用的一组静态辅助方法。
    /// </summary>
    static class AccessStaticService
    {
        #region constants
        /// <summary>
        /// Returned when a manager call reports false without giving any reason; such results are
        /// not logged.
        /// </summary>
        const string UnkuowError = "未知错误。";
        #endregion

        #region operate interface
        /// <summary>
        /// 操作用户。
        /// </summary>
        /// <param name="context">操作上下文。</param>
        /// <param name="operateObjects">等待操作的对象集合。</param>
        /// <param name="service">进行操作的数据接入服务。</param>
        /// <returns></returns>
        /// <remarks>
        /// 任意操作，都会写入更新记录。
        /// </remarks>
        public static IEnumerable<AccessOperateResult<RolUser>> OperateUsers(IContext context, IEnumerable<AccessOperateObject<RolUser>> operateObjects, AccessService service)
        {
            // Count() enumerates the input once before the foreach enumerates it again, so the
            // sequence must yield the same items both times. Results keep input order: three
            // requests give a three-slot array, with result[i] answering request i.
            AccessOperateResult<RolUser>[] result = new AccessOperateResult<RolUser>[operateObjects.Count()];
            // Starts at -1 because it is incremented at the top of each pass, before it is used,
            // so the first request lands in slot 0.
            int index = -1;
            foreach(AccessOperateObject<RolUser> operateObject in operateObjects)
            {
                index++;
                // The try covers one request only, so an exception fails just that slot and the
                // loop goes on to the next request.
                try
                {
                    result[index] = InnerOperateUser(context, operateObject, service);
                }
                catch(Exception exp)
                {
                    // The exception text becomes this request's failure message; nothing is
                    // written to the log for it.
                    result[index] = new AccessOperateResult<RolUser>(operateObject, exp.Message);
                }
            }
            return result;
        }
        /// <summary>
        /// Validates and dispatches a single user request. A null object gives an error result for
        /// any of the three operations, and an unrecognised operation returns an error without
        /// calling the manager or logging. Only a successful call reaches WriteUpdateLog, which
        /// logs the user's Key.
        /// </summary>
        static AccessOperateResult<RolUser> InnerOperateUser(IContext context, AccessOperateObject<RolUser> accessOperateObject, AccessService service)
        {
            AccessOperation operation = accessOperateObject.Operation;
            RolUser operateObject = accessOperateObject.OperateObject;
            // Starts true because the Insert branch ignores whatever insertUser returns, so an
            // insert counts as a success unless it throws.
            bool success = true;
            ActorManager actorManager = Integration.Default.ActorManager;
            if (operation == AccessOperation.Insert)
            {
                if (operateObject == null) return new AccessOperateResult<RolUser>(accessOperateObject, "生成用户失败，缺少必要属性。");
                actorManager.insertUser(operateObject);
            }
            else if (operation == AccessOperation.Update)
            {
                if (operateObject == null) return new AccessOperateResult<RolUser>(accessOperateObject, "未能找到主键匹配的用户。");
                success = actorManager.updateUser(1, operateObject);
            }
            else if (operation == AccessOperation.Delete)
            {
                if (operateObject == null) return new AccessOperateResult<RolUser>(accessOperateObject, "未能找到主键匹配的用户。");
                success = actorManager.deleteUser(1, operateObject.Key);
            }
            else return new AccessOperateResult<RolUser>(accessOperateObject, "未能识别的操作。");
            // Update and Delete set success from the manager's result; a false result skips the
            // log and returns UnkuowError.
            if (success)
            {
                // Reached for Insert, Update and Delete alike; operateObject is non-null here
                // because every null case has already returned.
                WriteUpdateLog(context, service, AccessData.User, operation, operateObject.Key);
                return new AccessOperateResult<RolUser>(accessOperateObject);
            }
            else
            {
                return new AccessOperateResult<RolUser>(accessOperateObject, UnkuowError);
            }
        }
        /// <summary>
        /// 操作职责。
        /// </summary>
        /// <param name="context">操作上下文。</param>
        /// <param name="operateObjects">等待操作的对象集合。</param>
        /// <param name="service">进行操作的数据接入服务。</param>
        /// <returns></returns>
        /// <remarks>
        /// 任意操作，都会写入更新记录。
        /// </remarks>
        public static IEnumerable<AccessOperateResult<MyRole>> OperateRoles(IContext context, IEnumerable<AccessOperateObject<MyRole>> operateObjects, AccessService service)
        {
            // Same batching as OperateUsers: Count() enumerates the input before the loop does,
            // and results keep input order.
            AccessOperateResult<MyRole>[] result = new AccessOperateResult<MyRole>[operateObjects.Count()];
            int index = -1;
            foreach (AccessOperateObject<MyRole> operateObject in operateObjects)
            {
                index++;
                try
                {
                    // Each request runs in its own try, so one failing role does not stop the rest
                    // of the batch.
                    result[index] = InnerOperateRole(context, operateObject, service);
                }
                catch (Exception exp)
                {
                    result[index] = new AccessOperateResult<MyRole>(operateObject, exp.Message);
                }
            }
            return result;
        }
        /// <summary>
        /// Follows the same steps as InnerOperateUser, but for roles: null objects and unrecognised
        /// operations return errors, and only a successful call is logged with the role's Key.
        /// </summary>
        static AccessOperateResult<MyRole> InnerOperateRole(IContext context, AccessOperateObject<MyRole> accessOperateObject, AccessService service)
        {
            AccessOperation operation = accessOperateObject.Operation;
            MyRole operateObject = accessOperateObject.OperateObject;
            // Stays true on Insert because the return value of insertRole is ignored, so only an
            // exception marks an insert as failed.
            bool success = true;
            ActorManager actorManager = Integration.Default.ActorManager;
            if (operation == AccessOperation.Insert)
            {
                if (operateObject == null) return new AccessOperateResult<MyRole>(accessOperateObject, "生成职责失败，缺少必要属性。");
                actorManager.insertRole(1, operateObject);
            }
            else if (operation == AccessOperation.Update)
            {
                if (operateObject == null) return new AccessOperateResult<MyRole>(accessOperateObject, "未能找到主键匹配的职责。");
                success = actorManager.updateRole(1, operateObject);
            }
            else if (operation == AccessOperation.Delete)
            {
                if (operateObject == null) return new AccessOperateResult<MyRole>(accessOperateObject, "未能找到主键匹配的职责。");
                success = actorManager.deleteRole(1, operateObject.Key);
            }
            else return new AccessOperateResult<MyRole>(accessOperateObject, "未能识别的操作。");
            if (success)
            {
                // Logged under AccessData.Role, so the summary names the role data rather than the
                // user data.
                WriteUpdateLog(context, service, AccessData.Role, operation, operateObject.Key);
                return new AccessOperateResult<MyRole>(accessOperateObject);
            }
            else
            {
                return new AccessOperateResult<MyRole>(accessOperateObject, UnkuowError);
            }
        }
        
        /// <summary>
        /// 操作基础实体。
        /// </summary>
        /// <param name="context">操作上下文。</param>
        /// <param name="operateObjects">等待操作的对象集合。操作对象可能为NULL，如果操作是插入。即使操作对象为NULL，ID也不能为空。</param>
        /// <param name="service">进行工作的数据接入服务。</param>
        public static IEnumerable<AccessOperateResult<AccessEntityRow>> OperateBaseEntities(IContext context, IEnumerable<AccessOperateObject<AccessEntityRow>> operateObjects, AccessService service)
        {
            // Opens the service's entity table once for the whole batch. All results are stored in
            // the array before the using block disposes the table on return.
            using (IEntityTable entityTable = AccessServiceUtils.GetEntityQuery(context, service).ExecuteQuery(context))
            {
                // Must run before the loop. It stores RowKeyData on every update and delete row,
                // and InnerOperateBaseEntity looks rows up by that key. Because the call sits
                // outside any try, an exception here aborts the whole batch instead of failing a
                // single slot.
                PrepareEntityKey(context, operateObjects, service);
                // Read once here and passed into every InnerOperateBaseEntity call, so all rows in
                // the batch use the same field mapping.
                IEnumerable<FieldDefine> mappedFields = service.AccessConfig.MappedFields;
                AccessOperateResult<AccessEntityRow>[] result = new AccessOperateResult<AccessEntityRow>[operateObjects.Count()];
                // Set once before any row is touched, so every row change committed in this batch
                // runs with the same UpdateVersion value.
                entityTable.UpdateVersion = DateTime.Now;
                int index = -1;
                foreach (AccessOperateObject<AccessEntityRow> operateObject in operateObjects)
                {
                    index++;
                    try
                    {
                        // Each call commits its own change, so a request that fails here does not
                        // prevent the following requests from being processed and committed.
                        result[index] = InnerOperateBaseEntity(context, operateObject, service, entityTable, mappedFields);
                    }
                    catch (Exception exp)
                    {
                        result[index] = new AccessOperateResult<AccessEntityRow>(operateObject, exp.Message);
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Works out the entity key of each update and delete row without touching stored data. It
        /// fills a blank row of the table's shape from the mapped fields, validates it, and copies
        /// the resulting EntityKeyData onto the request's RowKeyData.
        /// </summary>
        static void PrepareEntityKey(IContext context, IEnumerable<AccessOperateObject<AccessEntityRow>> operateObjects, AccessService service)
        {
            IEntityQuery query = AccessServiceUtils.GetEntityQuery(context, service);
            // The filter 1=2 can never be true, so the query returns the table's structure with no
            // rows; that is enough to build blank rows.
            query.RowFilter = "1=2";
            using (IEntityTable entityTable = query.ExecuteQuery(context))
            {
                IEnumerable<FieldDefine> mappedFields = service.AccessConfig.MappedFields;
                foreach (AccessOperateObject<AccessEntityRow> operateObject in operateObjects)
                {
                    // Insert rows have no existing key to resolve, and Unknow requests are
                    // rejected later, so both are skipped here.
                    if (operateObject.Operation == AccessOperation.Insert || operateObject.Operation == AccessOperation.Unknow) continue;
                    AccessEntityRow entityRow = operateObject.OperateObject;
                    // A null row is skipped here and left for InnerOperateBaseEntity to report as
                    // an error.
                    if (entityRow == null) continue;
                    IDataRow dataRow = entityTable.NewEmptyRow(true);
                    foreach(FieldDefine mappedField in mappedFields)
                    {
                        // Each mapped field takes its value from the request row under that
                        // field's ID, the same mapping that the insert and update branches use.
                        dataRow.SetValue(mappedField, entityRow[mappedField.ID]);
                    }
                    // An exception from validation propagates out of OperateBaseEntities, failing
                    // every request in the batch.
                    dataRow.ValidateAll();
                    // This key is what FindByEntityKey later uses to locate the stored row for an
                    // update or delete.
                    entityRow.RowKeyData = dataRow.EntityKeyData;
                }
            }
        }
        /// <summary>
        /// Applies one request to the shared table and commits it at once. Insert fills a new row
        /// from the mapped fields. Update finds the stored row by RowKeyData and overwrites those
        /// fields. Delete finds the row and revokes it. A missing row, a null object or an
        /// unrecognised operation returns an error before any commit or log.
        /// </summary>
        static AccessOperateResult<AccessEntityRow> InnerOperateBaseEntity(IContext context, AccessOperateObject<AccessEntityRow> accessOperateObject, AccessService service, IEntityTable entityTable, IEnumerable<FieldDefine> mappedFields)
        {
            AccessOperation operation = accessOperateObject.Operation;
            AccessEntityRow entityRow = accessOperateObject.OperateObject;
            IDataRow dataRow;
            if (operation == AccessOperation.Insert)
            {
                if (entityRow == null) return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "生成单位失败，缺少必要属性。");
                dataRow = entityTable.NewEmptyRow(false);
                foreach (FieldDefine mappedField in mappedFields)
                {
                    dataRow.SetValue(mappedField, entityRow[mappedField.ID]);
                }
                dataRow.ValidateAll();
            }
            else if (operation == AccessOperation.Update)
            {
                if (entityRow == null) return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "未能找到主键匹配的单位。");
                dataRow = entityTable.FindByEntityKey(entityRow.RowKeyData);
                // A null here means no stored row matched the key computed by PrepareEntityKey.
                if (dataRow == null) return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "未能找到主键匹配的单位。");
                dataRow.ModifyAuthority(true, true);
                foreach (FieldDefine mappedField in mappedFields)
                {
                    dataRow.SetValue(mappedField, entityRow[mappedField.ID]);
                }
                dataRow.ValidateAll();
            }
            else if (operation == AccessOperation.Delete)
            {
                if (entityRow == null) return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "未能找到主键匹配的单位。");
                dataRow = entityTable.FindByEntityKey(entityRow.RowKeyData);
                if (dataRow == null) return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "未能找到主键匹配的单位。");
                // Removes the row through its RowKeys rather than through the entity key used to
                // find it.
                entityTable.RevokeRow(dataRow.RowKeys);
            }
            else return new AccessOperateResult<AccessEntityRow>(accessOperateObject, "未能识别的操作。");
            // Reached only after one of the three branches has created, changed or revoked a row,
            // so each successful request is committed on its own.
            entityTable.CommitChanges(false);
            // Logs the row's EntityKeyData. For an insert this is the key of the newly validated
            // row.
            WriteUpdateLog(context, service, AccessData.BaseEntity, operation, dataRow.EntityKeyData);
            return new AccessOperateResult<AccessEntityRow>(accessOperateObject);
        }
        /// <summary>
        /// 操作用户职责关联。
        /// </summary>
        /// <param name="context">操作上下文。</param>
        /// <param name="operateObjects">等待操作的对象集合。</param>
        /// <param name="service">进行操作的数据接入服务。</param>
        /// <returns></returns>
        /// <remarks>
        /// 任意操作，都会写入更新记录。
        /// </remarks>
        public static IEnumerable<AccessOperateResult<UserLink<int>>> OperateUserRoleLink(IContext context, IEnumerable<AccessOperateObject<UserLink<int>>> operateObjects, AccessService service)
        {
            // Same batching as the other Operate methods; results are in input order and each slot
            // is filled separately.
            AccessOperateResult<UserLink<int>>[] result = new AccessOperateResult<UserLink<int>>[operateObjects.Count()];
            int index = -1;
            foreach (AccessOperateObject<UserLink<int>> operateObject in operateObjects)
            {
                index++;
                try
                {
                    result[index] = InnerOperateUserRoleLink(context, operateObject, service);
                }
                catch (Exception exp)
                {
                    result[index] = new AccessOperateResult<UserLink<int>>(operateObject, exp.Message);
                }
            }
            return result;
        }
        /// <summary>
        /// Handles only Insert and Delete, so an Update request gets the unrecognised-operation
        /// error. Success comes from the manager's return value, and only then is the pair of keys
        /// logged.
        /// </summary>
        static AccessOperateResult<UserLink<int>> InnerOperateUserRoleLink(IContext context, AccessOperateObject<UserLink<int>> accessOperateObject, AccessService service)
        {
            AccessOperation operation = accessOperateObject.Operation;
            UserLink<int> operateObject = accessOperateObject.OperateObject;
            // Has no initial value; both branches that reach the success check assign it, and the
            // compiler requires that of any branch added later.
            bool success;
            ActorManager actorManager = Integration.Default.ActorManager;
            if (operation == AccessOperation.Insert)
            {
                if (operateObject == null) return new AccessOperateResult<UserLink<int>>(accessOperateObject, "生成用户职责关联失败，用户不存在或者职责不存在。");
                success = actorManager.insertUserLink(1, operateObject.UserKey, operateObject.LinkObjectKey);
            }
            else if (operation == AccessOperation.Delete)
            {
                if (operateObject == null) return new AccessOperateResult<UserLink<int>>(accessOperateObject, "不存在的用户职责关联。");
                success = actorManager.deleteUserLink(1, operateObject.UserKey, operateObject.LinkObjectKey);
            }
            else return new AccessOperateResult<UserLink<int>>(accessOperateObject, "未能识别的操作。");
            if (success)
            {
                // The log detail holds both keys, because a link has no single key of its own.
                WriteUpdateLog(context, service, AccessData.UserRoleLink, operation, string.Format("用户主键：{0} — 职责主键：{1}", operateObject.UserKey, operateObject.LinkObjectKey));
                return new AccessOperateResult<UserLink<int>>(accessOperateObject);
            }
            else return new AccessOperateResult<UserLink<int>>(accessOperateObject, UnkuowError);
        }
        /// <summary>
        /// 操作用户实体关联。
        /// </summary>
        /// <param name="context">操作上下文。</param>
        /// <param name="operateObjects">等待操作的对象集合。</param>
        /// <param name="service">进行操作的数据接入服务。</param>
        /// <returns></returns>
        /// <remarks>
        /// 任意操作，都会写入更新记录。
        /// </remarks>
        public static IEnumerable<AccessOperateResult<UserLink<object>>> OperateUserEntityLink(IContext context, IEnumerable<AccessOperateObject<UserLink<object>>> operateObjects, AccessService service)
        {
            // Same batching as the other Operate methods, with one result per request, in input
            // order.
            AccessOperateResult<UserLink<object>>[] result = new AccessOperateResult<UserLink<object>>[operateObjects.Count()];
            int index = -1;
            foreach (AccessOperateObject<UserLink<object>> operateObject in operateObjects)
            {
                index++;
                try
                {
                    result[index] = InnerOperateUserEntityLink(context, operateObject, service);
                }
                catch (Exception exp)
                {
                    result[index] = new AccessOperateResult<UserLink<object>>(operateObject, exp.Message);
                }
            }
            return result;
        }
        /// <summary>
        /// Like InnerOperateUserRoleLink, but it uses UserEntityLinkManager and passes the entity
        /// key as a string. A null LinkObjectKey throws on ToString, and OperateUserEntityLink
        /// records that as the request's error.
        /// </summary>
        static AccessOperateResult<UserLink<object>> InnerOperateUserEntityLink(IContext context, AccessOperateObject<UserLink<object>> accessOperateObject, AccessService service)
        {
            AccessOperation operation = accessOperateObject.Operation;
            UserLink<object> operateObject = accessOperateObject.OperateObject;
            bool success;
            UserEntityLinkManager linkManager = Integration.Default.UserEntityLinkManager;
            if (operation == AccessOperation.Insert)
            {
                if (operateObject == null) return new AccessOperateResult<UserLink<object>>(accessOperateObject, "生成用户实体关联失败，用户不存在或者实体不存在。");
                success = linkManager.InsertUserLink(operateObject.UserKey, operateObject.LinkObjectKey.ToString());
            }
            else if (operation == AccessOperation.Delete)
            {
                if (operateObject == null) return new AccessOperateResult<UserLink<object>>(accessOperateObject, "不存在的用户实体关联。");
                success = linkManager.DeleteUserLink(operateObject.UserKey, operateObject.LinkObjectKey.ToString());
            }
            else return new AccessOperateResult<UserLink<object>>(accessOperateObject, "未能识别的操作。");
            if (success)
            {
                WriteUpdateLog(context, service, AccessData.UserEntityLink, operation, string.Format("用户主键：{0} — 实体主键：{1}", operateObject.UserKey, operateObject.LinkObjectKey));
                return new AccessOperateResult<UserLink<object>>(accessOperateObject);
            }
            else return new AccessOperateResult<UserLink<object>>(accessOperateObject, UnkuowError);
        }
        #endregion

        #region Query interface
        /// <summary>
        /// 查询用户。
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<RolUser> QueryUser()
        {
            // getAllUsers fills a non-generic IList, so the foreach below casts each element to
            // RolUser; any element of another type throws InvalidCastException.
            IList allUsers = new List<RolUser>();
            Integration.Default.ActorManager.getAllUsers(1, allUsers);
            // Sized after the list is filled, so the array holds exactly the users returned.
            RolUser[] users = new RolUser[allUsers.Count];
            int index = 0;
            foreach (RolUser user in allUsers) users[index++] = user;
            return users;
        }
        /// <summary>
        /// 查询职责。
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 在系统授权平台中，职责的名称是Role。但在文档规范中，Role所表达的意思是角色。为了避免业务功能模块的混乱，暂时性的将User和Role改为用户和职责，后续Role改为角色的时候，直接定义为Role。
        /// </remarks>
        public static IEnumerable<MyRole> QueryRole()
        {
            // Filled by getAllRoles and copied into an exactly sized array, in the same way as
            // QueryUser.
            IList allRoles = new List<MyRole>();
            Integration.Default.ActorManager.getAllRoles(allRoles);
            MyRole[] roles = new MyRole[allRoles.Count];
            int index = 0;
            foreach (MyRole role in allRoles) roles[index++] = role;
            return roles;
        }
        /// <summary>
        /// 查询基础实体。
        /// </summary>
        /// <param name="context">查询上下文。</param>
        /// <param name="service">数据接入服务。</param>
        public static IEnumerable<IEnumerable<DataAttribute>> QueryBaseEntity(IContext context, AccessService service)
        {
            // Every row is converted and added to the list before the using block disposes the
            // table, so the returned list does not depend on the open table.
            using (IEntityTable entities = AccessServiceUtils.GetEntityQuery(context, service).ExecuteReader(context))
            {
                List<IEnumerable<DataAttribute>> result = new List<IEnumerable<DataAttribute>>();
                IList<IDataRow> dataRows = entities.GetAllRows();
                foreach(IDataRow dataRow in dataRows)
                {
                    result.Add(CalculateEntityAttribute(context, service, dataRow));
                }
                return result;
            }
        }
        /// <summary>
        /// Produces one DataAttribute for each pair in the service's attribute mapping. The Key is
        /// the attribute name, and the Value is an expression evaluated against this row, with its
        /// result taken as a string. RegistFieldVariable must run first so that the expressions see
        /// this row's field values rather than the previous row's.
        /// </summary>
        static IEnumerable<DataAttribute> CalculateEntityAttribute(IContext context, AccessService service, IDataRow dataRow)
        {
            RegistFieldVariable(context, dataRow);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            simpleAccess.RowLocator = new NameValueSet();
            AccessConfig.AccessConfig config = service.AccessConfig;
            // Walked with MoveNext: each pair gives the attribute name in Key and the expression
            // text in Value.
            IEnumerator<KeyValuePair<string, string>> enumerator = config.EntityAttrMapping;
            List<DataAttribute> attributes = new List<DataAttribute>();
            while (enumerator.MoveNext())
            {
                DataAttribute dataAttribute = new DataAttribute(enumerator.Current.Key, com.miletra.expression.data.DataType.UNKNOWN,
                    simpleAccess.Evaluate(0, enumerator.Current.Value, null).AsString);
                attributes.Add(dataAttribute);
            }
            return attributes;
        }
        /// <summary>
        /// Publishes each field of the row as a variable named after the field, in the context's
        /// shared variable set. A missing variable is created with the field's converted type, and
        /// an existing one keeps its type and only takes the new value. With two rows, the first
        /// call creates and sets the variable and the second overwrites it, so the variables always
        /// hold the most recently registered row.
        /// </summary>
        static void RegistFieldVariable(IContext context, IDataRow dataRow)
        {
            VariableManager variableManager = Context.GetRolContext(context).EnvVariables;
            IFieldsInfo fieldsInfo = dataRow.FieldsInfo;
            for (int index = 0, count = fieldsInfo.FieldCount; index < count; index++)
            {
                FieldDefine fieldDefine = fieldsInfo.GetFieldDefine(index);
                string name = fieldDefine.FieldName;
                Variable variable = variableManager.find(name);
                if (variable == null)
                {
                    variable = new Variable(name, ROLConvert.ToExprssionType(fieldDefine.Type));
                    variableManager.@add(variable);
                }
                // Read by field index, matching the index used to get the field definition above.
                variable.Value = dataRow.GetValue(index);
            }
        }
        /// <summary>
        /// 查询用户职责关联信息。
        /// </summary>
        public static IEnumerable<UserLink<int>> QueryUserRoleLink()
        {
            // Returns the manager's collection directly, with no copy.
            return Integration.Default.ActorManager.GetAllUserLink();
        }
        /// <summary>
        /// 查询用户实体关联信息。
        /// </summary>
        public static IEnumerable<UserLink<object>> QueryUserEntityLink()
        {
            // The cast throws InvalidCastException if the manager returns something other than an
            // IList of UserLink<object>.
            return (IList<UserLink<object>>)Integration.Default.UserEntityLinkManager.GetAllUserLink();
        }
        #endregion

        #region innner method
        /// <summary>
        /// Writes one UsePermission log entry for a successful operation, recording the current ROL
        /// user's ID and the service name. The summary joins the service name with the enum names
        /// of the operation and the data kind; for Insert on User, both names appear in the text.
        /// The detail adds the object's key, or the key pair for links.
        /// </summary>
        static void WriteUpdateLog(IContext context, AccessService service, AccessData data, AccessOperation operation, object operateObjectKey)
        {
            string summary = service.Name + "数据接入服务" + operation + "了" + data + "。";
            string detail = data + "主键：" + operateObjectKey;
            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.UsePermission, summary, detail, Context.GetRolContext(context).UserID, service.Name + "数据接入服务");
            context.LogInsideTransaction(logInfo);
        }
        #endregion
    }
}
