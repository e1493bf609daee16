/*
 * Serves design-time data definitions (tables, fields, enum tables and field groups) plus two
 * standalone helpers for the remoting port and the client update count. Every definition call
 * follows the same path: a fresh DataParamDesignControl is made inside the lambda, web-type
 * arguments are converted to definition types (ToDBTableDefine, ToDBFieldDefine, TransferCopy),
 * the controller runs, and its result is converted back (ToWSTableDefine, ToWSFieldDefines and so
 * on). Queries go through Run, which just returns the value. Commands go through Result, which
 * turns both success and failure into a ReturnObject with HasErr and ErrMessage instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Services;
using CaltaFen.JavaLib.text;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.DataService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 数据服务（webservice/DataService.asmx）：数据表、数据项与数据项分组的各操作交给设计期的
    /// 数据定义控制器。
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class DataService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 服务端发布远程对象（EngineServer.rem 等）所用协议的端口：配置项 "RemotingPort.协议"
        /// </summary>
        [WebMethod]
        public string GetPortByType(string portType)
        {
            // Runs outside Do. For example, "tcp" looks up the key "RemotingPort.tcp". A missing
            // key makes AppSettings return null, and the client receives that as a null string.
            return ConfigurationManager.AppSettings["RemotingPort." + portType];
        }

        /// <summary>
        /// 取得服务端待更新的客户端文件数
        /// </summary>
        [WebMethod]
        public int GetUpDateFileCount()
        {
            // the server's update configuration (CS\ServerUpDateFile.Ini, as 070's CSAssemDefineModel reads it):
            // one section a client file to update, counted as the client counts its own UpDateFile.ini
            string iniFile = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CS"), "ServerUpDateFile.Ini");
            // No file means there is nothing to update, so the count is 0 rather than an error.
            // Like GetPortByType, this method runs outside Do.
            if (!File.Exists(iniFile))
            {
                return 0;
            }
            // ReadSections fills the collection with one entry per section, and only the number of
            // entries is used. An ini file with sections [A] and [B] therefore returns 2.
            StringCollection sections = new StringCollection();
            new IniFiles(iniFile).ReadSections(sections);
            return sections.Count;
        }

        /// <summary>
        /// 新建一个数据表定义
        /// </summary>
        [WebMethod]
        public Ws.TableDefine CreateTableDefine()
        {
            // The conversion to the web type also happens inside Run, so it runs in the same call
            // context as the controller.
            return Run(() => Controller.CreateTableDefine().ToWSTableDefine());
        }

        /// <summary>
        /// 新建一组数据表定义
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] CreateTableDefines(int count)
        {
            // count is handed to the controller unchanged. The list it returns is turned into an
            // array before conversion, so the whole list is read inside the call.
            return Run(() => Controller.CreateTableDefines(count).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 保存新的数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertTableDefine(Ws.TableDefine tableDefine)
        {
            // The web table is converted to the definition type before the controller sees it. If
            // the controller returns a value, Result puts that value's text into ErrMessage; a
            // call that returns nothing leaves ErrMessage null.
            return Result(() => Controller.InsertTableDefine(tableDefine.ToDBTableDefine()));
        }

        /// <summary>
        /// 保存一组新的数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertTableDefines(Ws.TableDefine[] tableDefines)
        {
            // The controller's results are joined with commas into one string; for example,
            // identifiers 5 and 6 give "5,6". An empty result gives an empty string, not null, in
            // ErrMessage.
            return Result(() => string.Join(",", Controller.InsertTableDefines(tableDefines.ToDBTableDefines())));
        }

        /// <summary>
        /// 更新数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTableDefine(Ws.TableDefine tableDefine)
        {
            return Result(() => Controller.UpdateTableDefine(tableDefine.ToDBTableDefine()));
        }

        /// <summary>
        /// 更新一组数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTableDefines(Ws.TableDefine[] tableDefines)
        {
            // The whole array is converted at once and passed in a single controller call, so the
            // controller sees every table together.
            return Result(() => Controller.UpdateTableDefines(tableDefines.ToDBTableDefines()));
        }

        /// <summary>
        /// 删除数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteTableDefine(int tableId, bool delLinkedEnities)
        {
            // delLinkedEnities is passed through unchanged. Whether linked entities are also
            // removed is decided by the controller.
            return Result(() => Controller.DeleteTableDefine(tableId, delLinkedEnities));
        }

        /// <summary>
        /// 删除一组数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteTableDefines(int[] tableIds, bool delFieldDefine)
        {
            // The flag here is delFieldDefine, and it reaches the controller as given, together
            // with every identifier in tableIds.
            return Result(() => Controller.DeleteTableDefines(tableIds, delFieldDefine));
        }

        /// <summary>
        /// 删除任务的全部数据表
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteTableDefineByTask(int taskId)
        {
            // Removes every table by task. As with the other commands, a failure is reported in
            // the ReturnObject.
            return Result(() => Controller.DeleteTableDefineByTask(taskId));
        }

        /// <summary>
        /// 按标识取数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine QueryTableDefineById(int tableId)
        {
            // Run adds no error handling of its own, so an exception from the lookup or the
            // conversion is left to Do. Result, by contrast, catches it.
            return Run(() => Controller.QueryTableDefine(tableId).ToWSTableDefine());
        }

        /// <summary>
        /// 按编码取任务中的数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode)
        {
            // The table is looked up by both task and code, then converted with ToWSTableDefine
            // like the lookup by identifier.
            return Run(() => Controller.QueryTableDefineByCodeInTask(taskId, tableCode).ToWSTableDefine());
        }

        /// <summary>
        /// 按编码取数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine QueryTableDefinesByCode(string tableCode)
        {
            // The controller method has a plural name, but its result is converted with
            // ToWSTableDefine, so the client receives a single table.
            return Run(() => Controller.QueryTableDefinesByCode(tableCode).ToWSTableDefine());
        }

        /// <summary>
        /// 取分组内的数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] QueryTableDefineByGroupId(int groupId)
        {
            // The group's tables are read into an array inside Run and converted as one batch.
            return Run(() => Controller.QueryTableDefineByGroupId(groupId).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 取任务的全部数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] QueryAllTableDefineByTask(int taskId)
        {
            return Run(() => Controller.QueryAllTableDefineByTask(taskId).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 取全部数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] GetAllTableDefines()
        {
            // Reads every table through GetAllTableDefine, with no filter applied.
            return Run(() => Controller.GetAllTableDefine().ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 取表单用到的数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] GetAllTableDefinesByForm(int formId)
        {
            // The result comes from the controller's QueryTableDefineByForm, in the order the
            // controller gives.
            return Run(() => Controller.QueryTableDefineByForm(formId).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 取某类数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] GetAllTableDefinesByTableKind(int tableKind)
        {
            // tableKind is a plain int here and goes to the controller unchanged.
            return Run(() => Controller.GetAllTableDefinesByTableKind(tableKind).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 按标识取一组数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] QueryTableDefines(Ws.ParamObject paramObject, int[] tableIds)
        {
            // tableIds goes to the controller as one array, and the tables come back converted as
            // one batch.
            return Run(() => Controller.QueryTableDefines(tableIds).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 按标识取一组某类数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            return Run(() => Controller.QueryTableDefinesByTableKind(tableIds, tableKind).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 取引用数据项的数据表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine[] GetRefrencedTableByField(Ws.FieldDefine field)
        {
            // The field arrives as a web FieldDefine and is converted with ToDBFieldDefine before
            // the controller searches for tables that reference it.
            return Run(() => Controller.GetRefrencedTableByField(field.ToDBFieldDefine()).ToArray().ToWSTableDefines());
        }

        /// <summary>
        /// 为枚举表增加扩展列
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddExtColumnForEnum(int tableDefineId, Ws.FieldDefine[] extFieldList)
        {
            // The extension fields are converted as a whole array, and tableDefineId names the
            // enum table they are added to.
            return Result(() => Controller.AddExtColumnForEnum(tableDefineId, extFieldList.ToDBFieldDefines()));
        }

        /// <summary>
        /// 为任务建立期间枚举表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine CreateTaskPeriodEnum(int taskId, Ws.EnumDefineInfo enumDefineInfo)
        {
            // TransferCopy.Copy turns the web EnumDefineInfo into the Definitions EnumDefineInfo
            // that the controller takes. The created table comes back as a web TableDefine.
            return Run(() => Controller.CreateTaskPeriodEnum(taskId, TransferCopy.Copy<EnumDefineInfo>(enumDefineInfo)).ToWSTableDefine());
        }

        /// <summary>
        /// 按枚举结构建立枚举表
        /// </summary>
        [WebMethod]
        public Ws.TableDefine CreateTableDefineForEnum(Ws.EnumDefineInfo enumDefineInfo)
        {
            // Uses the same enum-info conversion as CreateTaskPeriodEnum, but creates the table
            // without a task.
            return Run(() => Controller.CreateTableDefineForEnum(TransferCopy.Copy<EnumDefineInfo>(enumDefineInfo)).ToWSTableDefine());
        }

        /// <summary>
        /// 按枚举结构更新枚举表，保留给定编码的数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTableStructureForEnum(int tableId, Ws.EnumDefineInfo enumDefineInfo, string unDelFieldCodes)
        {
            // unDelFieldCodes is a single string passed through unchanged. How it lists the codes
            // to keep is set by the controller.
            return Result(() => Controller.UpdateTableStructureForEnum(tableId, TransferCopy.Copy<EnumDefineInfo>(enumDefineInfo), unDelFieldCodes));
        }

        /// <summary>
        /// 清空枚举表数据
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject ClearTableDataForEnum(int tableDefineId)
        {
            // A failure to clear comes back as HasErr with the exception's message.
            return Result(() => Controller.ClearTableDataForEnum(tableDefineId));
        }

        /// <summary>
        /// 更新枚举表数据
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTableDataForEnum(int tableDefineId, string dataStr)
        {
            // dataStr reaches the controller unchanged, and its format is the controller's
            // concern.
            return Result(() => Controller.UpdateTableDataForEnum(tableDefineId, dataStr));
        }

        /// <summary>
        /// 取枚举表数据，成功时数据在 ErrMessage 中
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject GetEnumData(int tableDefineId)
        {
            return Result(() => Controller.GetEnumData(tableDefineId));
        }

        /// <summary>
        /// 新建一个数据项定义
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine CreateFieldDefine()
        {
            // Field creation mirrors CreateTableDefine: the controller builds the field, and the
            // conversion runs inside Run.
            return Run(() => Controller.CreateFieldDefine().ToWSFieldDefine());
        }

        /// <summary>
        /// 新建一组数据项定义
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] CreateFieldDefines(int count)
        {
            // count is passed through unchanged, and the list is read into an array before
            // conversion.
            return Run(() => Controller.CreateFieldDefines(count).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 为数据表新建序号数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine CreateOrderField(int tableId)
        {
            // tableId picks the table that the order field is created for. The field comes back as
            // a web FieldDefine.
            return Run(() => Controller.CreateOrderField(tableId).ToWSFieldDefine());
        }

        /// <summary>
        /// 保存新的数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFieldDefine(Ws.FieldDefine fieldDefine)
        {
            // Converted with ToDBFieldDefine before saving. Any value the controller returns
            // becomes ErrMessage text.
            return Result(() => Controller.InsertFieldDefine(fieldDefine.ToDBFieldDefine()));
        }

        /// <summary>
        /// 保存一组新的数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFieldDefines(Ws.FieldDefine[] fieldDefines)
        {
            // Joined like InsertTableDefines, so several results become one comma-separated
            // ErrMessage, and no results become an empty string.
            return Result(() => string.Join(",", Controller.InsertFieldDefines(fieldDefines.ToDBFieldDefines())));
        }

        /// <summary>
        /// 更新数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFieldDefine(Ws.FieldDefine fieldDefine)
        {
            // The web field is converted to the definition type before the update.
            return Result(() => Controller.UpdateFieldDefine(fieldDefine.ToDBFieldDefine()));
        }

        /// <summary>
        /// 更新一组数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFieldDefines(Ws.FieldDefine[] fieldDefines)
        {
            return Result(() => Controller.UpdateFieldDefines(fieldDefines.ToDBFieldDefines()));
        }

        /// <summary>
        /// 删除数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFieldDefine(int fieldId)
        {
            // A failed delete comes back as HasErr with the exception's message, not as an
            // exception to the client.
            return Result(() => Controller.DeleteFieldDefine(fieldId));
        }

        /// <summary>
        /// 删除一组数据项
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFieldDefines(int[] fieldIds)
        {
            // Every identifier in fieldIds is handed over in one controller call.
            return Result(() => Controller.DeleteFieldDefines(fieldIds));
        }

        /// <summary>
        /// 按标识取数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine QueryFieldDefineById(int fieldId)
        {
            // A single field is converted with ToWSFieldDefine inside Run.
            return Run(() => Controller.QueryFieldDefine(fieldId).ToWSFieldDefine());
        }

        /// <summary>
        /// 按编码取数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine QueryFieldDefineByCode(string fieldDefineCode)
        {
            return Run(() => Controller.QueryFieldDefineByCode(fieldDefineCode).ToWSFieldDefine());
        }

        /// <summary>
        /// 按编码取全部同编码的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] QueryFieldDefinesByCode(string fieldDefineCode)
        {
            // Unlike QueryFieldDefineByCode, this returns every field with the code, as an array.
            return Run(() => Controller.QueryFieldDefinesByCode(fieldDefineCode).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 按标题取数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] QueryFieldDefinesByTitle(string fieldDefineTitle)
        {
            // Matches by title, so several fields may come back.
            return Run(() => Controller.QueryFieldDefinesByTitle(fieldDefineTitle).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 按编码取数据表中的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId)
        {
            // The code is looked up only within the table given by tableId.
            return Run(() => Controller.QueryFieldDefineByCodeInTable(fieldDefineCode, tableId).ToWSFieldDefine());
        }

        /// <summary>
        /// 按标识取一组数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] QueryFieldDefines(Ws.ParamObject paramObject, int[] fieldIds)
        {
            return Run(() => Controller.QueryFieldDefines(fieldIds).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取一组数据表的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] QueryFieldDefinesByTables(Ws.ParamObject paramObject, int[] tableIds)
        {
            // tableIds goes to the controller as one array, and the fields of all those tables
            // come back in one array.
            return Run(() => Controller.QueryFieldDefinesByTables(tableIds).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取数据表的全部数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetAllFieldsInTable(int tableId)
        {
            return Run(() => Controller.GetAllFieldsInTable(tableId).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取数据表中某类数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            // fieldType is a plain int passed through unchanged, together with tableId.
            return Run(() => Controller.GetAllFieldsInTableByFieldType(tableId, fieldType).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取某种值类别的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetFieldsByFieldValueType(Ws.FieldValueType valueType)
        {
            // TransferCopy.ToEnum maps the web enum to the Definitions FieldValueType before the
            // controller filters by it.
            return Run(() => Controller.GetFieldsByFieldValueType(TransferCopy.ToEnum<FieldValueType>(valueType)).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取表单用到的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetAllFieldsInForm(int formId)
        {
            return Run(() => Controller.GetAllFieldsInForm(formId).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取引用数据项的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetReferencedFieldByField(Ws.FieldDefine field)
        {
            // The web method is spelled Referenced, but it calls the controller's
            // GetRefrencedFieldByField. The field is converted with ToDBFieldDefine first.
            return Run(() => Controller.GetRefrencedFieldByField(field.ToDBFieldDefine()).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取全部数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetAllFields()
        {
            // Every field is read and converted in one batch inside Run.
            return Run(() => Controller.GetAllFields().ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 取全部数据项编码
        /// </summary>
        [WebMethod]
        public string[] GetAllFieldCodes()
        {
            // Codes are plain strings, so no conversion is needed beyond ToArray.
            return Run(() => Controller.GetAllFieldCodes().ToArray());
        }

        /// <summary>
        /// 取字典表中按用户过滤数据的数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            // Returns one field, converted in the same way as the other single lookups.
            return Run(() => Controller.GetFilterUserDataFieldInDictionaryTable(tableId).ToWSFieldDefine());
        }

        /// <summary>
        /// 取数据表的浮动编码数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetFloatCodeFields(int taskId, int tableId)
        {
            // Both taskId and tableId go to the controller.
            return Run(() => Controller.GetFloatCodeFields(taskId, tableId).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// 新建一个数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup CreateFieldGroup()
        {
            // A single group is converted with ToWSFieldGroup, while lists of groups go through
            // the ToWS helper.
            return Run(() => Controller.CreateFieldGroup().ToWSFieldGroup());
        }

        /// <summary>
        /// 保存新的数据项分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertFieldGroup(Ws.FieldGroup fieldGroup)
        {
            // The web group is converted with ToDBFieldGroup before it is saved.
            return Result(() => Controller.InsertFieldGroup(fieldGroup.ToDBFieldGroup()));
        }

        /// <summary>
        /// 更新数据项分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateFieldGroup(Ws.FieldGroup fieldGroup)
        {
            return Result(() => Controller.UpdateFieldGroup(fieldGroup.ToDBFieldGroup()));
        }

        /// <summary>
        /// 删除数据项分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFieldGroup(int fieldGroupId, bool delLinkedEntities)
        {
            // delLinkedEntities is passed through unchanged. A failure is reported in the
            // ReturnObject.
            return Result(() => Controller.DeleteFieldGroup(fieldGroupId, delLinkedEntities));
        }

        /// <summary>
        /// 删除任务的全部数据项分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteFieldGroupByTask(int taskId)
        {
            return Result(() => Controller.DeleteFieldGroupByTask(taskId));
        }

        /// <summary>
        /// 把数据项加入分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            // Links a field and a group by their identifiers. The outcome comes back through
            // Result.
            return Result(() => Controller.AddFieldToGroup(fieldId, fieldGroupId));
        }

        /// <summary>
        /// 把数据项移出分组
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            // Removes the link by the same two identifiers that AddFieldToGroup takes.
            return Result(() => Controller.RemoveFieldFromGroup(fieldId, fieldGroupId));
        }

        /// <summary>
        /// 按标识取数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup QueryFieldGroupById(int fieldGroupId)
        {
            return Run(() => Controller.QueryFieldGroup(fieldGroupId).ToWSFieldGroup());
        }

        /// <summary>
        /// 按标题取任务中的数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle)
        {
            // ToWS converts each group in the controller's sequence, so groups matching the title
            // keep the controller's order.
            return Run(() => ToWS(Controller.QueryFieldGroupByTitleInTask(taskId, fieldGroupTitle)));
        }

        /// <summary>
        /// 取任务的根数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetRootFieldGroupsByTask(int taskId)
        {
            return Run(() => ToWS(Controller.QueryAllRootFieldGroupsInTask(taskId)));
        }

        /// <summary>
        /// 取全部根数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetRootFieldGroups()
        {
            return Run(() => ToWS(Controller.QueryAllRootFieldGroups()));
        }

        /// <summary>
        /// 取子分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetChildFieldGroups(int fieldGroupId)
        {
            // Returns only the direct children the controller gives for fieldGroupId.
            return Run(() => ToWS(Controller.GetChildFieldGroups(fieldGroupId)));
        }

        /// <summary>
        /// 取全部数据项分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetALLFieldGroups()
        {
            return Run(() => ToWS(Controller.GetAllFieldGroups()));
        }

        /// <summary>
        /// 取数据项所在的分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetAllFieldGroupByFieldId(int fieldId)
        {
            // A field can belong to several groups, so an array comes back.
            return Run(() => ToWS(Controller.GetAllFieldGroupByFieldId(fieldId)));
        }

        /// <summary>
        /// 按数据项编码取其所在的分组
        /// </summary>
        [WebMethod]
        public Ws.FieldGroup[] GetAllFieldGroupByFieldCode(string fieldCode)
        {
            return Run(() => ToWS(Controller.GetAllFieldGroupByFieldCode(fieldCode)));
        }

        /// <summary>
        /// 取全部数据项与分组的关联
        /// </summary>
        [WebMethod]
        public Ws.GroupDefine[] GetAllFieldGroupLink()
        {
            // TransferCopy.CopyAll turns the links, read into one array, into web GroupDefine
            // objects.
            return Run(() => TransferCopy.CopyAll<Ws.GroupDefine>(Controller.GetAllFieldGroupLink().ToArray()));
        }

        /// <summary>
        /// 取分组内的全部数据项
        /// </summary>
        [WebMethod]
        public Ws.FieldDefine[] GetAllFieldsInGroup(int fieldGroupId)
        {
            // The group's fields are read into an array and converted as one batch.
            return Run(() => Controller.GetAllFieldsInGroup(fieldGroupId).ToArray().ToWSFieldDefines());
        }

        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IDataDefinitionsDesignController Controller
        {
            // Because this property is read inside each lambda handed to Run or Result, the
            // controller is always created within Do.
            get { return new DataParamDesignControl(); }
        }

        private static Ws.FieldGroup[] ToWS(IEnumerable<FieldGroup> groups)
        {
            // Converts the groups one by one, keeping their order. An empty sequence gives an
            // empty array, and a null one makes Select throw ArgumentNullException.
            return groups.Select(g => g.ToWSFieldGroup()).ToArray();
        }

        private T Run<T>(Func<T> call)
        {
            // Hands the call to Do and ignores the context argument, because these calls reach the
            // context through the controller they create.
            return Do(c => call());
        }

        /// <summary>
        /// A failure comes back as HasErr with its message (the context of the call has seen it);
        /// what the call gives (an identifier, a count), when any, comes back as ErrMessage.
        /// </summary>
        private Ws.ReturnObject Result(Func<object> call)
        {
            // Do runs inside the try. Any exception that leaves it, whether from argument
            // conversion, the controller or result conversion, is caught below.
            try
            {
                object value = Do(c => call());
                // On success HasErr keeps its default value. A result such as 42 becomes
                // ErrMessage "42", and a null result leaves ErrMessage null. Clients must check
                // HasErr before reading ErrMessage, since it carries either a value or an error
                // text.
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Only the message travels back, without the exception's type or stack. The client
                // receives a normal response, not a SOAP fault.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        /// <summary>
        /// C# prefers the Func&lt;object&gt; overload for lambdas that yield a value, so only calls
        /// that return nothing bind here. The wrapper returns null, so a void success gives
        /// ErrMessage null.
        /// </summary>
        private Ws.ReturnObject Result(Action call)
        {
            return Result(() =>
            {
                call();
                return null;
            });
        }
    }
}
