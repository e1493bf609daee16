/*
 * Implements the designer-side controller interface on the client. It forwards every operation on
 * table definitions, field definitions, field groups and enum tables to one DataService
 * web-service proxy, which is the only state it holds. Methods that take domain objects first
 * convert them to the web-service types through ViewTypeConvert or its extension methods, then
 * call the matching service method and convert any returned definitions back with the ToDB
 * converters. Most write operations receive a ReturnObject and turn HasErr into a plain Exception
 * carrying ErrMessage, in some cases prefixed with a Chinese context string. Batch methods check
 * their id or object arrays before any network call. The proxy endpoint is fixed when the instance
 * is built, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Client.Webservice.DataService;
using TableDefine = CaltaFen.ROL.Definitions.TableDefine;
using FieldDefine = CaltaFen.ROL.Definitions.FieldDefine;
using FieldGroup = CaltaFen.ROL.Definitions.FieldGroup;
using FieldValueType = CaltaFen.ROL.Definitions.FieldValueType;
using WsTableDefine = CaltaFen.ROL.Client.Webservice.DataService.TableDefine;
using WsFieldDefine = CaltaFen.ROL.Client.Webservice.DataService.FieldDefine;
using WsFieldGroup = CaltaFen.ROL.Client.Webservice.DataService.FieldGroup;
using ReturnObject = CaltaFen.ROL.Client.Webservice.DataService.ReturnObject;
using ParamObject = CaltaFen.ROL.Client.Webservice.DataService.ParamObject;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    /// <summary>
    /// 设计器DAO接口的实现
    /// </summary>
    public partial class DataDefinitionsDesignCtrlWSImpl : IDataDefinitionsDesignController
    {
        #region 属性..

        /// <summary>
        /// 获取或设置客户端连接调用的服务器端WebService对象
        /// </summary>
        DataService dataService;

        #endregion

        #region..构造函数

        /// <summary>
        /// Leaves the proxy on whatever Url DataService sets itself, so every call on this instance
        /// goes to that default endpoint.
        /// </summary>
        public DataDefinitionsDesignCtrlWSImpl()
        {
            // Each controller instance owns its own proxy object; instances never share a
            // DataService.
            dataService = new DataService();
        }

        /// <summary>
        /// Lets callers point this instance at a specific service endpoint. A null or empty url is
        /// ignored and the proxy's default Url is kept.
        /// </summary>
        public DataDefinitionsDesignCtrlWSImpl(string url)
        {
            dataService = new DataService();
            if (!String.IsNullOrEmpty(url))
            {
                // Set once here and never changed afterwards, so all later calls on this instance
                // use this endpoint.
                this.dataService.Url = url;
            }
        }

        #endregion

        #region IDataDefinitionsDesignController 成员

        #region 表定义数据库控制器
        /// <summary>
        /// 插入表定义信息
        /// 
        /// </summary>
        /// <param name="tableDefine">需要插入的表定义信息</param>
        /// <returns>插入成功后，表定义ID</returns>
        public int InsertTableDefine(CaltaFen.ROL.Definitions.TableDefine tableDefine)
        {
            // The domain TableDefine is converted to the web-service TableDefine before sending. A
            // flagged error surfaces as a bare System.Exception holding the server's text, so
            // callers cannot tell kinds of failure apart by exception type.
            ReturnObject result = dataService.InsertTableDefine(ViewTypeConvert.ToWSTableDefine(tableDefine));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            return 0;
        }

        /// <summary>
        /// 更新表定义信息
        /// 
        /// </summary>
        /// <param name="tableDefine">需要更新的表定义信息</param>
        public void UpdateTableDefine(CaltaFen.ROL.Definitions.TableDefine
            tableDefine)
        {
            ReturnObject result = dataService.UpdateTableDefine(ViewTypeConvert.ToWSTableDefine(tableDefine));

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除表定义信息
        /// 
        /// </summary>
        /// <param name="tableId">需要删除的表定义信息ID</param>
        public void DeleteTableDefine(int tableId, bool delLinkedEnities)
        {
            // delLinkedEnities is passed through unchanged. The client does nothing else with
            // linked entities; any cascade is up to the service.
            ReturnObject result = dataService.DeleteTableDefine(tableId, delLinkedEnities);

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除某个任务下的所有表定义信息
        /// 
        /// </summary>
        /// <param name="taskId">需要删除的任务ID</param>
        public void DeleteTableDefineByTask(int taskId)
        {
            // Works on a task id alone, so no table definition objects are loaded or converted on
            // the client before the service removes them.
            ReturnObject result = dataService.DeleteTableDefineByTask(taskId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }
        #endregion

        #region 字段定义数据库控制器
        /// <summary>
        /// 插入字段定义信息
        /// 
        /// </summary>
        /// <param name="fieldDefine">需要插入的字段定义信息</param>
        /// <returns>插入成功后，字段定义ID</returns>
        public int InsertFieldDefine(CaltaFen.ROL.Definitions.FieldDefine fieldDefine)
        {
            // Same pattern as InsertTableDefine: convert to WsFieldDefine, send, and throw on
            // HasErr with the service's message as the exception text.
            ReturnObject result = dataService.InsertFieldDefine(ViewTypeConvert.ToWSFieldDefine(fieldDefine));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            return 0;
        }

        /// <summary>
        /// 更新字段定义信息
        /// 
        /// </summary>
        /// <param name="fieldDefine">需要更新的字段定义信息</param>
        public void UpdateFieldDefine(CaltaFen.ROL.Definitions.FieldDefine
            fieldDefine)
        {
            ReturnObject result = dataService.UpdateFieldDefine(ViewTypeConvert.ToWSFieldDefine(fieldDefine));

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除字段定义信息
        /// 
        /// </summary>
        /// <param name="fieldId">需要删除的字段定义信息ID</param>
        public void DeleteFieldDefine(int fieldId)
        {
            // Only the id travels. Unlike DeleteFieldGroup and DeleteTableDefine, this call has no
            // flag for linked entities.
            ReturnObject result = dataService.DeleteFieldDefine(fieldId);

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }
        #endregion

        #region 字段组数据接口
        /// <summary>
        /// 插入字段组定义信息
        /// 
        /// </summary>
        /// <param name="fieldGroup">需要插入的字段组定义信息</param>
        /// <returns>插入成功后，字段组定义ID</returns>
        public int InsertFieldGroup(CaltaFen.ROL.Definitions.FieldGroup
            fieldGroup)
        {
            // The group is converted with ToWSFieldGroup before sending. A flagged error throws
            // without any client-side context prefix.
            ReturnObject result = dataService.InsertFieldGroup(ViewTypeConvert.ToWSFieldGroup(fieldGroup));

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }

            return 0;
        }

        /// <summary>
        /// 更新字段组定义信息
        /// 
        /// </summary>
        /// <param name="fieldGroup">需要更新的字段组定义信息</param>
        public void UpdateFieldGroup(CaltaFen.ROL.Definitions.FieldGroup
            fieldGroup)
        {
            ReturnObject result = dataService.UpdateFieldGroup(ViewTypeConvert.ToWSFieldGroup(fieldGroup));

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除字段组定义信息
        /// 
        /// </summary>
        /// <param name="fieldGroupId">需要删除的字段组定义信息ID</param>
        public void DeleteFieldGroup(int fieldGroupId, bool delLinkedEntities)
        {
            // delLinkedEntities is forwarded unchanged alongside the id, as in DeleteTableDefine.
            ReturnObject result = dataService.DeleteFieldGroup(fieldGroupId,delLinkedEntities);

            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 删除任务下所有的字段组
        /// </summary>
        /// <param name="tasId">任务Id</param>
        public void DeleteFieldGroupByTask(int tasId)
        {
            ReturnObject result = dataService.DeleteFieldGroupByTask(tasId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// 往字段组中添加字段
        /// 添加前需要判断是否已经存在该组中，如存在则不需再添加
        /// </summary>
        /// <param name="fieldId">需要添加的fieldId</param>
        /// <param name="fieldGroupId">需要添加到的fieldGroupId</param>
        public void AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            // The client makes no membership check of its own. The id pair is sent as it is, and
            // only an error flagged in the ReturnObject stops the call.
            ReturnObject result = dataService.AddFieldToGroup(fieldId, fieldGroupId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        /// <summary>
        /// Counterpart of AddFieldToGroup: sends the same id pair to the removal service method and
        /// throws on a flagged error.
        /// </summary>
        public void RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            ReturnObject result = dataService.RemoveFieldFromGroup(fieldId, fieldGroupId);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        #endregion

        #region 表数据接口
        /// <summary>
        /// 创建一个新的表，
        /// 已经生成了TableId，
        /// TaskId默认为0，
        /// TableCode默认为""
        /// </summary>
        /// <returns>表定义结构体实例</returns>
        public TableDefine CreateTableDefine()
        {
            ///这里放置的为调用服务器的代码
            return ViewTypeConvert.ToDBTableDefine(this.dataService.CreateTableDefine());
        }

        /// <summary>
        /// 根据表ID获取表定义信息
        /// 
        /// </summary>
        /// <param name="tableId">要获取的表ID</param>
        /// <returns>表定义结构体</returns>
        public TableDefine QueryTableDefine(int tableId)
        {
            // A null reply, meaning no definition came back for the id, is passed on as null
            // rather than thrown, so callers must check for null.
            WsTableDefine tableDef = this.dataService.QueryTableDefineById(tableId);
            if (tableDef != null)
            {
                return ViewTypeConvert.ToDBTableDefine(tableDef);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据表名和任务号获取表信息，由于表名可以重复，所以需要指定任务号才能用
        /// 
        /// </summary>
        /// <param name="taskId">要获取的任务号，如果设定为0，则表示由控制器自动生成获取连接的任务号</param>
        /// <param name="tableCode">要获取的表名</param>
        /// <returns>表定义结构体实例</returns>
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            // Both arguments go to the service unchanged. A null reply becomes null here, just
            // like the lookup by id.
            WsTableDefine tableDefine = this.dataService.QueryTableDefineByCodeInTask(taskId, tableCode);
            if (tableDefine != null)
            {
                return ViewTypeConvert.ToDBTableDefine(tableDefine);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据表名(形如a.b)获取该表在当前登录企业和任务内下的所有表定义集合。
        /// 
        /// 
        /// </summary>
        /// <param name="tableCode">要获取的表名</param>
        /// <returns>表定义结构体实例集合</returns>
        /// <remarks disuse="true">使用QueryTableDefineByCodeInTask</remarks>
        public TableDefine QueryTableDefinesByCode(string tableCode)
        {
            // Despite the plural name, the service returns a single definition and this method
            // returns it converted, or null.
            WsTableDefine tableDefine = this.dataService.QueryTableDefinesByCode(tableCode);
            if (tableDefine != null)
            {
                return ViewTypeConvert.ToDBTableDefine(tableDefine);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 按字段组ID查询表记录
        /// 
        /// </summary>
        /// <param name="groupId">字段组ID</param>
        /// <returns>该字段组下的表定义结构体实例集合</returns>
        public List<TableDefine> QueryTableDefineByGroupId(int groupId)
        {
            // Converts each returned definition in the order the service gives them. An empty
            // service array yields an empty list.
            List<TableDefine> lstTab = new List<TableDefine>();
            foreach (var tableDef in this.dataService.QueryTableDefineByGroupId(groupId))
            {
                lstTab.Add(ViewTypeConvert.ToDBTableDefine(tableDef));
            }
            return lstTab;
        }

        /// <summary>
        /// 获取所有的表定义
        /// </summary>
        /// <returns>表定义结构体数组</returns>
        public List<TableDefine> GetAllTableDefine()
        {
            // Builds a fresh list on every call. The result is not cached, so repeated calls each
            // reach the service.
            List<TableDefine> tableDefines = new List<TableDefine>();
            foreach (var tableDef in this.dataService.GetAllTableDefines())
            {
                tableDefines.Add(ViewTypeConvert.ToDBTableDefine(tableDef));
            }

            return tableDefines;
        }
        #endregion

        #region 枚举表操作

        /// <summary>
        /// 清空枚举中表数据
        /// </summary>
        /// <param name="tableDefineId"></param>
        public void ClearTableDataForEnum(int tableDefineId)
        {
            // The error text gets a fixed Chinese prefix for the enum-clearing context, unlike the
            // plain rethrow used for definition writes.
            ReturnObject result = dataService.ClearTableDataForEnum(tableDefineId);
            if (result.HasErr)
            {
                throw new Exception("清除枚举数据出错：" + result.ErrMessage);
            }
        }

        /// <summary>
        /// 更新枚举表中数据
        /// </summary>
        public void UpdateTableDataForEnum(int tableDefineId, string dataStr)
        {
            // dataStr is sent as one opaque string. Its format is not parsed or checked on the
            // client.
            ReturnObject result = dataService.UpdateTableDataForEnum(tableDefineId, dataStr);
            if (result.HasErr)
            {
                throw new Exception("保存错误：" + result.ErrMessage);
            }
        }
        /// <summary>
        /// 获取枚举数据
        /// </summary>
        /// <param name="tableDefineId">枚举表定义ID</param>
        /// <returns>枚举表数据，查询不到时，返回空</returns>
        public string GetEnumData(int tableDefineId)
        {
            // On success the enum data is carried back in ReturnObject.ErrMessage rather than in a
            // separate field, so that field does double duty.
            ReturnObject result = dataService.GetEnumData(tableDefineId);
            if (result.HasErr)
            {
                // An error whose text contains the substring "ORA" anywhere is swallowed and
                // turned into an empty string, which matches the summary's note that an empty
                // result means nothing was found. Any other error throws with a fixed Chinese
                // prefix.
                if (result.ErrMessage.IndexOf("ORA") >= 0)
                {
                    return "";
                }
                else
                {
                    throw new Exception("获取数据失败：" + result.ErrMessage);
                }
            }
            // For example, if HasErr is false and ErrMessage holds the serialized enum rows, those
            // rows are exactly what the caller receives.
            return result.ErrMessage;
        }

        #endregion

        #region 字段组操作..
        /// <summary>
        /// The client supplies no values. The service builds the new definition and this method
        /// only converts it to the domain type.
        /// </summary>
        public FieldDefine CreateFieldDefine()
        {
            return
                ViewTypeConvert.ToDBFieldDefine(this.dataService.CreateFieldDefine());
        }

        /// <summary>
        /// A null reply from the service maps to null, the same rule as QueryTableDefine.
        /// </summary>
        public FieldDefine QueryFieldDefine(int fieldId)
        {
            WsFieldDefine wsFiled = this.dataService.QueryFieldDefineById(fieldId);
            if (wsFiled != null)
            {
                return ViewTypeConvert.ToDBFieldDefine(wsFiled);
            }
            else
            {
                return null;
            }
        }

        public FieldDefine QueryFieldDefineByCode(string fieldDefineCode)
        {
            // Lookup by code alone. Unlike QueryFieldDefineByCodeInTable, no table id narrows the
            // search.
            WsFieldDefine wsFiled = this.dataService.QueryFieldDefineByCode(fieldDefineCode);
            if (wsFiled != null)
            {
                return ViewTypeConvert.ToDBFieldDefine(wsFiled);
            }
            else
            {
                return null;
            }
        }

        public FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId)
        {
            // Note the argument order: the code comes first and the table id second, matching the
            // service method.
            WsFieldDefine wsFiled = this.dataService.QueryFieldDefineByCodeInTable(fieldDefineCode, tableId);
            if (wsFiled != null)
            {
                return ViewTypeConvert.ToDBFieldDefine(wsFiled);
            }
            else
            {
                return null;
            }
        }

        public List<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            List<FieldDefine> lstField = new List<FieldDefine>();
            // Each service item is converted one at a time into a new list. The order follows the
            // service reply.
            foreach (var item in this.dataService.GetAllFieldsInTable(tableId))
            {
                lstField.Add(ViewTypeConvert.ToDBFieldDefine(item));
            }

            return lstField;
        }

        public List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            List<FieldDefine> lstField = new List<FieldDefine>();
            // fieldType is sent as a raw int with no enum conversion, unlike
            // GetFieldsByFieldValueType.
            foreach (var item in this.dataService.GetAllFieldsInTableByFieldType(tableId, fieldType))
            {
                lstField.Add(ViewTypeConvert.ToDBFieldDefine(item));
            }

            return lstField;
        }

        public FieldDefine CreateOrderField(int tableId)
        {
            // The service creates the order field for the given table. A null reply is returned as
            // null rather than raised.
            WsFieldDefine wsFiled = this.dataService.CreateOrderField(tableId);
            if (wsFiled != null)
            {
                return ViewTypeConvert.ToDBFieldDefine(wsFiled);
            }
            else
            {
                return null;
            }
        }

        public List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            List<FieldDefine> lstField = new List<FieldDefine>();
            // The domain FieldValueType is mapped to the web-service enum with
            // EnumConvert.ToWSFieldValueType, because the proxy has its own copy of that enum.
            foreach (var item in this.dataService.GetFieldsByFieldValueType(EnumConvert.ToWSFieldValueType(valueType)))
            {
                lstField.Add(ViewTypeConvert.ToDBFieldDefine(item));
            }
            return lstField;
        }
        #endregion

        #region 组操作
        public FieldGroup CreateFieldGroup()
        {
            // As with CreateFieldDefine, the service makes the new group and the client only
            // converts it.
            return
               ViewTypeConvert.ToDBFieldGroup(this.dataService.CreateFieldGroup());
        }


        public FieldGroup QueryFieldGroup(int fieldGroupId)
        {
            // A null reply maps to null, so a missing group id gives null rather than an
            // exception.
            WsFieldGroup wsField = this.dataService.QueryFieldGroupById(fieldGroupId);
            if (wsField != null)
            {
                return ViewTypeConvert.ToDBFieldGroup(wsField);
            }
            else
            {
                return null;
            }
        }

        public List<FieldGroup> QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle)
        {
            List<FieldGroup> lstItem = new List<FieldGroup>();
            // A list is returned because several groups in one task can match the same title.
            foreach (var item in this.dataService.QueryFieldGroupByTitleInTask(taskId, fieldGroupTitle))
            {
                lstItem.Add(ViewTypeConvert.ToDBFieldGroup(item));
            }

            return lstItem;
        }

        /// <summary>
        /// 得到任务下所有的根目录下的字段组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
        {
            List<FieldGroup> lstFieldGroup = new List<FieldGroup>();
            // Forwards to the service method GetRootFieldGroupsByTask, whose name differs from
            // this interface method's name.
            foreach (var item in this.dataService.GetRootFieldGroupsByTask(taskId))
            {
                lstFieldGroup.Add(ViewTypeConvert.ToDBFieldGroup(item));
            }
            return lstFieldGroup;
        }

        public List<FieldGroup> QueryAllRootFieldGroups()
        {
            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            // Same as the task-specific query but with no task filter, so root groups from every
            // task come back.
            foreach (var item in this.dataService.GetRootFieldGroups())
            {
                fieldGroups.Add(ViewTypeConvert.ToDBFieldGroup(item));
            }
            return fieldGroups;
        }

        public List<FieldGroup> GetChildFieldGroups(int fieldGroupId)
        {
            List<FieldGroup> lstFieldGroup = new List<FieldGroup>();
            // Returns only what the service reports for this group id. This method does not
            // recurse into deeper levels itself.
            foreach (var item in this.dataService.GetChildFieldGroups(fieldGroupId))
            {
                lstFieldGroup.Add(ViewTypeConvert.ToDBFieldGroup(item));
            }
            return lstFieldGroup;

        }

        public List<FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
        {
            List<FieldDefine> lstField = new List<FieldDefine>();
            // Fields are converted with ToDBFieldDefine even though the query is keyed by a group
            // id.
            foreach (var item in this.dataService.GetAllFieldsInGroup(fieldGroupId))
            {
                lstField.Add(ViewTypeConvert.ToDBFieldDefine(item));
            }

            return lstField;
        }
        #endregion

        public List<TableDefine> QueryTableDefineByForm(int formId)
        {
            // A null reply becomes an empty list, so this method never returns null to its caller.
            var result = dataService.GetAllTableDefinesByForm(formId);
            if (result != null)
                return ViewTypeConvert.ToDBTableDefines(result).ToList();
            else
                return new List<TableDefine>();
        }
        public List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            List<FieldDefine> fieldDefines = new List<FieldDefine>() ;
            // The empty list created just above is replaced by the converted service result.
            fieldDefines =ViewTypeConvert.ToDBFieldDefines(dataService.GetAllFieldsInForm(formId)).ToList();
                return fieldDefines;
        }

        public List<FieldDefine> GetRefrencedFieldByField(FieldDefine field)
        {
            // The whole field is converted and sent, not just its id. The reply goes through the
            // ToDBFieldDefines extension and is then copied into a list.
            return this.dataService.GetReferencedFieldByField(ViewTypeConvert.ToWSFieldDefine(field)).ToDBFieldDefines().ToList();
        }

        public List<FieldGroup> GetAllFieldGroups()
        {
            // Calls the service method spelled GetALLFieldGroups and converts every returned
            // group.
            return this.dataService.GetALLFieldGroups().ToDBFieldGroups().ToList();
        }


        public List<int> InsertTableDefines(TableDefine[] tableDefines)
        {
            List<int> ids = new List<int>();
            // Null input returns null before any service call is made.
            if (tableDefines == null) return null;

            // The whole array is converted with the ToWSTableDefines extension and sent in a
            // single call.
            ReturnObject result = this.dataService.InsertTableDefines(tableDefines.ToWSTableDefines());
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            return ids;
        }

        public void UpdateTableDefines(TableDefine[] tableDefines)
        {
            // Null input returns silently. An empty array is not guarded against and is still sent
            // to the service.
            if (tableDefines == null)
                return;
            ReturnObject result = dataService.UpdateTableDefines(ViewTypeConvert.ToWSTableDefines(tableDefines));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DeleteTableDefines(int[] tableIds, bool delFieldDefine)
        {
            // Null or empty input skips the call entirely. As with the single-item delete, the
            // ReturnObject is checked and service-side errors are raised as exceptions.
            if (tableIds == null || tableIds.Length == 0)
                return;

            // delFieldDefine is forwarded unchanged together with the id array.
            ReturnObject result = this.dataService.DeleteTableDefines(tableIds, delFieldDefine);
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public List<TableDefine> CreateTableDefines(int count)
        {
            // count goes straight to the service, which creates the definitions. The client only
            // converts the returned array.
            return this.dataService.CreateTableDefines(count).ToDBTableDefines().ToList();
        }

        public List<int> InsertFieldDefines(FieldDefine[] fieldDefines)
        {
            List<int> ids = new List<int>();
            // Null input returns null with no service call, the same as InsertTableDefines.
            if (fieldDefines == null) return null;

            // The whole array is converted with ToWSFieldDefines and sent in one request.
            ReturnObject result = this.dataService.InsertFieldDefines(fieldDefines.ToWSFieldDefines());
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
            return ids;
        }

        public void UpdateFieldDefines(FieldDefine[] fieldDefines)
        {
            // Only null is skipped. An empty array still reaches the service.
            if (fieldDefines == null)
                return;
            ReturnObject result = dataService.UpdateFieldDefines(ViewTypeConvert.ToWSFieldDefines(fieldDefines));
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public void DeleteFieldDefines(int[] fieldIds)
        {
            // The same guard as DeleteTableDefines: a null or empty array means nothing is sent.
            if (fieldIds == null || fieldIds.Length == 0)
                return;

            this.dataService.DeleteFieldDefines(fieldIds);
        }

        public List<FieldDefine> CreateFieldDefines(int count)
        {
            List<FieldDefine> list = new List<FieldDefine>();
            // Converts each created definition one at a time, in the order the service returns
            // them.
            foreach (var field in this.dataService.CreateFieldDefines(count))
            {
                list.Add(ViewTypeConvert.ToDBFieldDefine(field));
            }
            return list;
        }

        public List<TableDefine> QueryTableDefines(int[] tableIds)
        {
            // Null and empty input are handled differently: null gives null, while an empty array
            // gives an empty list. Neither case calls the service.
            if (tableIds == null)
                return null;

            if (tableIds.Length == 0)
                return new List<TableDefine>();

            // A new ParamObject with IsDesign set to true is sent along with the ids. Its other
            // members keep their default values.
            ParamObject paramObj = new ParamObject();
            paramObj.IsDesign = true;
            return this.dataService.QueryTableDefines(paramObj, tableIds).ToDBTableDefines().ToList();
        }

        public List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            if (tableIds == null)
                return null;

            if (tableIds.Length == 0)
                return new List<TableDefine>();
            // Unlike QueryTableDefines, no ParamObject is sent here; only the ids and tableKind go
            // to the service.
            return this.dataService.QueryTableDefinesByTableKind(tableIds, tableKind).ToDBTableDefines().ToList();
        }

        public List<FieldDefine> QueryFieldDefines(int[] fieldIds)
        {
            // The same null and empty rules as QueryTableDefines, checked before any network call.
            if (fieldIds == null)
                return null;

            if (fieldIds.Length == 0)
                return new List<FieldDefine>();
            // The same design-flagged ParamObject as the table query is built for each call.
            ParamObject paramObj = new ParamObject();
            paramObj.IsDesign = true;
            return this.dataService.QueryFieldDefines(paramObj, fieldIds).ToDBFieldDefines().ToList();
        }

        public List<FieldDefine> QueryFieldDefinesByTables(int[] tableIds)
        {
            // A null array gives null and an empty array gives an empty list, both without calling
            // the service.
            if (tableIds == null)
                return null;
            if (tableIds.Length == 0)
                return new List<FieldDefine>();
            // Another fresh ParamObject with IsDesign set to true, sent together with the table
            // ids.
            ParamObject paramObj = new ParamObject();
            paramObj.IsDesign = true;
            return this.dataService.QueryFieldDefinesByTables(paramObj, tableIds).ToDBFieldDefines().ToList();

        }

        public List<FieldDefine> GetAllFields()
        {
            return this.dataService.GetAllFields().ToDBFieldDefines().ToList();
        }

        public List<string> GetAllFieldCodes()
        {
            // Returns only the code strings, so no definition conversion is needed.
            return this.dataService.GetAllFieldCodes().ToList();
        }

        public List<TableDefine> GetAllTableDefinesByTableKind(int tableKind)
        {
            List<TableDefine> tableDefines = new List<TableDefine>();
            // tableKind is passed as a raw int. Each returned definition is converted in service
            // order.
            foreach (var tableDef in this.dataService.GetAllTableDefinesByTableKind(tableKind))
            {
                tableDefines.Add(ViewTypeConvert.ToDBTableDefine(tableDef));
            }

            return tableDefines;
        }
        #endregion

        #region 枚举表结构、按编码与标题的查询、分组关联

        public List<TableDefine> QueryAllTableDefineByTask(int taskId)
        {
            // The whole task's table definitions are converted at once through the
            // ToDBTableDefines extension.
            return this.dataService.QueryAllTableDefineByTask(taskId).ToDBTableDefines().ToList();
        }

        public void AddExtColumnForEnum(int tableDefineId, FieldDefine[] extFieldList)
        {
            // extFieldList is converted as a whole with ToWSFieldDefines. Errors are thrown with
            // no context prefix.
            ReturnObject result = this.dataService.AddExtColumnForEnum(tableDefineId, extFieldList.ToWSFieldDefines());
            if (result.HasErr)
            {
                throw new Exception(result.ErrMessage);
            }
        }

        public TableDefine CreateTaskPeriodEnum(int taskId, CaltaFen.ROL.Definitions.EnumDefineInfo enumDefineInfo)
        {
            // taskId is passed unchanged, and enumDefineInfo is converted with ToWSEnumDefineInfo.
            // The table definition the service creates is converted back before it is returned.
            return ViewTypeConvert.ToDBTableDefine(this.dataService.CreateTaskPeriodEnum(taskId, ViewTypeConvert.ToWSEnumDefineInfo(enumDefineInfo)));
        }

        public TableDefine CreateTableDefineForEnum(CaltaFen.ROL.Definitions.EnumDefineInfo enumDefineInfo)
        {
            // Same as CreateTaskPeriodEnum but with no task id. The definition comes only from
            // enumDefineInfo.
            return ViewTypeConvert.ToDBTableDefine(this.dataService.CreateTableDefineForEnum(ViewTypeConvert.ToWSEnumDefineInfo(enumDefineInfo)));
        }

        public void UpdateTableStructureForEnum(int tableId, CaltaFen.ROL.Definitions.EnumDefineInfo enumDefineInfo, string unDelFieldCodes)
        {
            // unDelFieldCodes travels as one string whose format is not interpreted here. Errors
            // get a fixed Chinese prefix for the structure-update context.
            ReturnObject result = this.dataService.UpdateTableStructureForEnum(tableId, ViewTypeConvert.ToWSEnumDefineInfo(enumDefineInfo), unDelFieldCodes);
            if (result.HasErr)
            {
                throw new Exception("更新枚举表结构出错：" + result.ErrMessage);
            }
        }

        public List<TableDefine> GetRefrencedTableByField(FieldDefine field)
        {
            // The field is converted and sent whole, and the referencing table definitions come
            // back converted.
            return this.dataService.GetRefrencedTableByField(ViewTypeConvert.ToWSFieldDefine(field)).ToDBTableDefines().ToList();
        }

        public ICollection<FieldDefine> QueryFieldDefinesByCode(string fieldDefineCode)
        {
            // Unlike QueryFieldDefineByCode, this returns every matching definition as a
            // collection.
            return this.dataService.QueryFieldDefinesByCode(fieldDefineCode).ToDBFieldDefines().ToList();
        }

        public ICollection<FieldDefine> QueryFieldDefinesByTitle(string fieldDefineTitle)
        {
            // Matches on title rather than code. All results are converted and copied into a list.
            return this.dataService.QueryFieldDefinesByTitle(fieldDefineTitle).ToDBFieldDefines().ToList();
        }

        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            // The service reply goes straight through ToDBFieldDefine with no null check in this
            // method.
            return ViewTypeConvert.ToDBFieldDefine(this.dataService.GetFilterUserDataFieldInDictionaryTable(tableId));
        }

        public List<FieldDefine> GetFloatCodeFields(int taskId, int tableId)
        {
            // Both ids are forwarded unchanged, and the returned fields are converted in bulk.
            return this.dataService.GetFloatCodeFields(taskId, tableId).ToDBFieldDefines().ToList();
        }

        public List<FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
        {
            // Lists every group that contains the given field id, converted with ToDBFieldGroups.
            return this.dataService.GetAllFieldGroupByFieldId(fieldId).ToDBFieldGroups().ToList();
        }

        public List<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
        {
            // Same as GetAllFieldGroupByFieldId but keyed by the field's code string.
            return this.dataService.GetAllFieldGroupByFieldCode(fieldCode).ToDBFieldGroups().ToList();
        }

        public List<CaltaFen.ROL.Definitions.GroupDefine> GetAllFieldGroupLink()
        {
            // Group links are converted with ToDBGroupDefines into domain GroupDefine objects and
            // copied into a list.
            return ViewTypeConvert.ToDBGroupDefines(this.dataService.GetAllFieldGroupLink()).ToList();
        }
        #endregion

    }
}
