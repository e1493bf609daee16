/*
 * Provides static helpers that the data-transfer code uses for four jobs: turning storage-table
 * field definitions into publish FieldItem lists, resolving a task's master entity and period
 * views, locating the unit (DW) entity table and its code fields by following field reference
 * chains, and writing enum dictionaries to text files. Almost every lookup goes through the
 * runtime controllers from DataDefinitionsManagerFactory or ViewDefinitionsManagerFactory. The
 * helpers build on one another: GetDwFieldDefine calls GetDwTableDefine, which calls
 * GetEntityTableDefine and then GetEntityViewDefine, so each call re-runs that whole chain with no
 * caching. Reference checks walk ReferField links until they reach a field whose ReferField is 0.
 * All members are static, and the only fields are constants, so calls share no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration;
using CaltaFen.Framework;
using CaltaFen.JavaLib;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.UI.Common;
using CaltaFen.Util;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.SystemOption;


namespace CaltaFen.ROL.DataTransfer.PublicClass {
    /// <summary>
    /// XML数据转移功能常用方法集合。
    /// </summary>
    public class XmlDataTransform {

        #region 静态字段
        /// <summary>
        /// 单位类型字段代码。
        /// </summary>
        private const string Field_DwLx = "DWLX";
        /// <summary>
        /// 单位代码字段代码。
        /// </summary>
        private const string Field_Dwdm = "DWDM";
        /// <summary>
        /// 代理编码字段
        /// </summary>
        private const string Field_Dwzdm = "DWZDM";
        /// <summary>
        /// 上级单位字段代码。
        /// </summary>
        private const string Field_Sjdw = "SJDW";
        /// <summary>
        /// 单位名称字段代码。
        /// </summary>
        private const string Field_Dwmc = "DWMC";
        /// <summary>
        /// ini文件中枚举配置段。
        /// </summary>
        private const string EnumSectionInIniFile = "[Enum]";
        /// <summary>
        /// ini文件中配置中等号。
        /// </summary>
        private const string EqualsInIni = "=";
        #region 时期和实体的XML节点定义

        /// <summary>
        /// 时期节点名称
        /// </summary>
        public const string SqStr = "时期";

        /// <summary>
        /// 非时期主控实体的代码
        /// </summary>
        public const string EntityStr = Field_Dwzdm;

        #endregion
        #endregion


        /// <summary>
        /// 获取ROL存储表中指标信息对应的发布指标信息。
        /// </summary>
        /// <param name="fieldDefines">ROL存储表中指标信息。</param>
        /// <returns>发布数据库中对应的指标信息。</returns>
        public static IList<FieldItem> GetTableFields(IList<FieldDefine> fieldDefines, List<FieldDefine> bizFieldDefines, int taskId) {
            //生成业务主键信息
            Dictionary<string, int> bizFieldIdDic = new Dictionary<string, int>(bizFieldDefines.Count);
            // Builds a set of business-key field names. Only ContainsKey is read later, to set the
            // key flag on each FieldItem. Dictionary.Add throws ArgumentException if two
            // business-key fields share a FieldName, so duplicate names fail here, before any
            // field is converted.
            foreach (FieldDefine fieldDefine in bizFieldDefines) {
                bizFieldIdDic.Add(fieldDefine.FieldName, fieldDefine.ID);
            }

            //生成指标信息
            FieldItem fieldItem;
            // The capacity is only an upper bound. Fields whose type has no mapping below are
            // skipped, so the result can be shorter than fieldDefines, and a position in the
            // result need not match the same position in the input.
            List<FieldItem> tableFields = new List<FieldItem>(fieldDefines.Count);
            foreach (FieldDefine fieldDefine in fieldDefines) {
                fieldItem = null;
                // Each mapped case builds a FieldItem from the field name, a length argument, a
                // DataType, whether the name is in the business-key set, two further numeric
                // arguments, the owning table name and nullability. For example, a
                // FIELD_TYPE_STRING field of Size 50 that appears in bizFieldDefines yields a Char
                // item with length 50, the key flag true and both later numbers 0.
                switch (fieldDefine.Type) {
                    case FieldType.FIELD_TYPE_DATE:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Date,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName,
                            string.Empty, fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_DATETIME:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Timestamp,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName,
                            string.Empty, fieldDefine.Nullable);
                        break;
                    // For decimals the third argument stays 0, and Size is passed into both
                    // numeric slots after the key flag. A decimal field of Size 18 therefore
                    // produces 0, 18, 18 in those three positions.
                    case FieldType.FIELD_TYPE_DECIMAL:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Numeric, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldDefine.FieldName), fieldDefine.Size, fieldDefine.Size,
                            fieldDefine.TableName, string.Empty, fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_ERROR:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Other, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName, string.Empty,
                            fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_FLOAT:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Char, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldDefine.FieldName), fieldDefine.Size, fieldDefine.Size,
                            fieldDefine.TableName, string.Empty, fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_GUID:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, fieldDefine.Size, DataType.Boolean,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName, string.Empty,
                            fieldDefine.Nullable);
                        break;
                    // Integers carry Size in the length slot and 0 in both later numeric slots, as
                    // strings and dates do.
                    case FieldType.FIELD_TYPE_INTEGER:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, fieldDefine.Size, DataType.Integer,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName,
                            string.Empty, fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_LOGIC:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, 0, DataType.Bit, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName, string.Empty,
                            fieldDefine.Nullable);
                        break;
                    case FieldType.FIELD_TYPE_STRING:
                        fieldItem = new FieldItem(fieldDefine.FieldName, string.Empty, fieldDefine.Size, DataType.Char, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldDefine.FieldName), 0, 0, fieldDefine.TableName,
                            string.Empty, fieldDefine.Nullable);
                        break;
                    // This case and every case below it leave fieldItem null. Such fields get no
                    // entry in the returned list rather than an error.
                    case FieldType.FIELD_TYPE_TEXT:
                        break;
                    case FieldType.FIELD_TYPE_PICTURE:
                        break;
                    case FieldType.FIELD_TYPE_BINARY:
                        break;
                    case FieldType.FIELD_TYPE_BIGDECIMAL:
                        break;
                    case FieldType.FIELD_TYPE_CLOB:
                        break;
                    case FieldType.FIELD_TYPE_UNIVERSAL:
                        break;
                    case FieldType.FIELD_TYPE_TIMESTAMP:
                        break;
                    case FieldType.FIELD_TYPE_DATETIME_MI:
                        break;
                    case FieldType.FIELD_TYPE_DATETIME_SS:
                        break;
                    case FieldType.FIELD_TYPE_UNDEFINE:
                        break;
                }
                // The null check is what drops unmapped types. An enum value with no case at all
                // also leaves fieldItem null and is dropped in the same way.
                if (fieldItem != null) {
                    tableFields.Add(fieldItem);
                }
            }
            return tableFields;
        }

        /// <summary>
        /// 获取ROL存储表中指标信息对应的发布指标信息。
        /// </summary>
        /// <param name="info">ROL存储表中指标信息。</param>
        /// <returns>发布数据库中对应的指标信息。</returns>
        public static IList<FieldItem> GetTableFields(ServerTableInfo info, int taskId) {
            // A null table info yields null rather than an empty list, so callers must check for
            // null before iterating.
            if (info == null) {
                return null;
            }
            // Business keys are resolved by table code within the task.
            // GetTableBizFieldDefine(string, int) throws ROLDataException when the table or any of
            // its key fields cannot be found, so an unknown table fails before any field is
            // mapped.
            FieldDefine[] bizFieldDefines = XmlDataTransform.GetTableBizFieldDefine(info.Code, taskId);
            Dictionary<string, int> bizFieldIdDic = new Dictionary<string, int>(bizFieldDefines.Length);
            foreach (FieldDefine fieldDefine in bizFieldDefines) {
                bizFieldIdDic.Add(fieldDefine.FieldName, fieldDefine.ID);
            }
            FieldItem fieldItem;
            // This overload reads the uploaded table description. Names come from DbFieldName, the
            // table name from DbTableName and nullability from CanNull, instead of from
            // FieldDefine.
            List<FieldItem> tableFields = new List<FieldItem>(info.Fields.Count);
            foreach (ServerFieldInfo fieldInfo in info.Fields) {
                fieldItem = null;
                switch (fieldInfo.DbType) {
                    case FieldInfoDbType.Type.ft_Date:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Date,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName,
                            string.Empty, fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_DateTime:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Timestamp,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName,
                            string.Empty, fieldInfo.CanNull);
                        break;
                    // Len fills the first numeric slot and Precise fills the second. An empty or
                    // null Precise becomes 0. A non-numeric Precise makes Convert.ToInt32 throw
                    // FormatException, which is not caught here. For example, Len 18 and Precise
                    // "2" give 18 and 2.
                    case FieldInfoDbType.Type.ft_Decimal:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Numeric, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), fieldInfo.Len,
                            (string.IsNullOrEmpty(fieldInfo.Precise) ? 0 : Convert.ToInt32(fieldInfo.Precise)),
                            info.DbTableName, string.Empty, fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_Error:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Other, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName, string.Empty,
                            fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_Float:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Char, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), fieldInfo.Len,
                            (string.IsNullOrEmpty(fieldInfo.Precise) ? 0 : Convert.ToInt32(fieldInfo.Precise)), info.DbTableName,
                            string.Empty, fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_Guid:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, fieldInfo.Len, DataType.Boolean,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName, string.Empty,
                            fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_Integer:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, fieldInfo.Len, DataType.Integer,
                            string.Empty, bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName, string.Empty,
                            fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_Logic:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, 0, DataType.Bit, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName, string.Empty,
                            fieldInfo.CanNull);
                        break;
                    case FieldInfoDbType.Type.ft_String:
                        fieldItem = new FieldItem(fieldInfo.DbFieldName, string.Empty, fieldInfo.Len, DataType.Char, string.Empty,
                            bizFieldIdDic.ContainsKey(fieldInfo.DbFieldName), 0, 0, info.DbTableName,
                            string.Empty, fieldInfo.CanNull);
                        break;
                    // Text, Picture and Binary fields, and any DbType not listed, leave fieldItem
                    // null and are left out of the result.
                    case FieldInfoDbType.Type.ft_Text:
                        break;
                    case FieldInfoDbType.Type.ft_Picture:
                        break;
                    case FieldInfoDbType.Type.ft_Binary:
                        break;
                }

                if (fieldItem != null) {
                    tableFields.Add(fieldItem);
                }
            }
            return tableFields;
        }

        /// <summary>
        /// 获取发布打数据包的记录数设置。
        /// </summary>
        /// <returns>发布打数据包的记录数</returns>
        public static int GetOrderCount() {
            // Reads the package record count from the application settings. A missing or empty
            // setting returns 10. Any exception, such as a FormatException for "abc" or an
            // OverflowException for a very large number, is swallowed and also returns 10. Values
            // such as "0" or "-5" parse successfully and are returned unchanged.
            try {
                string strOrderCount = ConfigurationManager.AppSettings[TransferConfig.TaskOrderCount];
                if (string.IsNullOrEmpty(strOrderCount)) {
                    return 10;
                }
                return Convert.ToInt32(strOrderCount);
            } catch {
                return 10;
            }
        }

        /// <summary>
        /// 按照表单ID查询对应的表单
        /// </summary>
        /// <param name="formIdObjs">表单ID的数据</param>
        /// <returns>表单信息(键为表单代码，值为表单定义)</returns>
        public static Dictionary<string, FormDefine> GetFormDefines(IList formIdObjs) {
            // The runtime view controller is fetched once and reused for every form ID in the
            // loop.
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            Dictionary<string, FormDefine> formDefines = new Dictionary<string, FormDefine>(formIdObjs.Count);
            int formId;
            FormDefine formDefine;
            // Each element goes through Convert.ToInt32, so boxed integers and numeric strings
            // both work, and a non-numeric element throws. An empty list returns an empty
            // dictionary.
            foreach (object objFormDefineId in formIdObjs) {
                formId = Convert.ToInt32(objFormDefineId);
                formDefine = viewController.QueryFormById(formId);
                // A form ID that the controller cannot find stops the whole lookup, so the
                // dictionary is never returned with only some of the forms in it.
                if (formDefine == null) {
                    throw new ROLDataException(string.Format("无法查询到表单{0}", formId));
                }
                // The dictionary is keyed by form code. If two IDs resolve to forms with the same
                // Code, Add throws ArgumentException.
                formDefines.Add(formDefine.Code, formDefine);
            }
            return formDefines;
        }

        /// <summary>
        /// 查询非时期主控实体视图对应的存储表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>非时期主控实体视图对应的存储表，如果不存在则返回<c>null</c></returns>
        /// <exception cref="ROLDataException">未找到任务对应的视图</exception>
        /// <exception cref="ROLDataException">未找到【时期】指标所在的存储表</exception>
        public static TableDefine GetDwTableDefine(int taskId, IContext rolContext) {
            // Resolves the DW table in three steps. First it finds the table behind the task's
            // first non-period master entity view. Then it takes that table's single business key
            // and follows the key's reference chain to its root field. The table that owns the
            // root field must be an entity table, and that table is returned.
            TableDefine masterEntityTableDefine = GetEntityTableDefine(taskId, rolContext);
            FieldDefine[] bizkeyFieldDefines = GetTableBizFieldDefine(masterEntityTableDefine.ID);
            // A table with zero or several business keys gives no single key to follow. Zero keys
            // already throws inside GetTableBizFieldDefine, and two or more throw
            // NotSupportedException here.
            if (bizkeyFieldDefines.Length != 1) {
                throw new NotSupportedException("请修改方法XmlDataTransform.GetDwTableDefine，此方法只支持非时期主控实体视图对应的存储表中主键个数为1的情况");
            }
            // GetRefField follows ReferField links until the end. For example, if key K refers to
            // field 40 and field 40 refers to nothing, field 40 is used and its OwnerTableID names
            // the DW table.
            FieldDefine masterEntityDWZDMFieldDefine = GetRefField(bizkeyFieldDefines[0]);

            //查询DW表
            TableDefine dwTableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(masterEntityDWZDMFieldDefine.OwnerTableID);
            if (dwTableDefine == null) {
                throw new ROLDataException(string.Format("无法查询到指标{0}对应的存储表{1}", masterEntityDWZDMFieldDefine.ID, masterEntityDWZDMFieldDefine.OwnerTableID));
            }
            // Returning a table of another kind would send the DWDM, DWZDM, DWMC and related code
            // lookups to the wrong table, so it throws instead.
            if (dwTableDefine.Kind != TableKind.TABLEKIND_ENTITY) {
                throw new ROLDataException(string.Format("存储表{0}[{1}]的类型不是实体表类型", dwTableDefine.ID, dwTableDefine.Code));
            }
            return dwTableDefine;
        }

        /// <summary>
        /// 查询实体表的代理编码对应的指标定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>实体表的代理编码对应的指标定义</returns>
        public static FieldDefine GetDwDwzdmFieldDefine(int taskId, IContext rolContext) {
            // Each of these five public getters checks the context for null and then passes one
            // constant field code to GetDwFieldDefine. Every call resolves the DW table again from
            // the task, so a caller that needs several DW fields repeats all the definition
            // queries for each one.
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            return GetDwFieldDefine(Field_Dwzdm, taskId, rolContext);
        }

        /// <summary>
        /// 查询实体表的单位代码对应的指标定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>实体表的单位代码对应的指标定义</returns>
        public static FieldDefine GetDwDwdmFieldDefine(int taskId, IContext rolContext) {
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            return GetDwFieldDefine(Field_Dwdm, taskId, rolContext);
        }

        /// <summary>
        /// 查询实体表的单位类型对应的指标定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>实体表的单位类型对应的指标定义</returns>
        public static FieldDefine GetDwDwlxFieldDefine(int taskId, IContext rolContext) {
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            return GetDwFieldDefine(Field_DwLx, taskId, rolContext);
        }

        /// <summary>
        /// 查询实体表的单位名称对应的指标定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>实体表的单位名称对应的指标定义</returns>
        public static FieldDefine GetDwDwmcFieldDefine(int taskId, IContext rolContext) {
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            return GetDwFieldDefine(Field_Dwmc, taskId, rolContext);
        }

        /// <summary>
        /// 查询实体表的上级单位对应的指标定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>实体表的上级单位对应的指标定义</returns>
        public static FieldDefine GetDwSjdwFieldDefine(int taskId, IContext rolContext) {
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            return GetDwFieldDefine(Field_Sjdw, taskId, rolContext);
        }

        /// <summary>
        /// 查询DW表中指定指标编码对应的指标定义
        /// </summary>
        /// <param name="fieldCode">指定指标编码</param>
        /// <returns>对应的指标定义，如果参数fieldCode为空，则返回null；如果fieldCode对应的指标不存在，则抛出异常</returns>
        private static FieldDefine GetDwFieldDefine(string fieldCode, int taskId, IContext rolContext) {
            // An empty code returns null without touching the definitions. The public wrappers
            // always pass non-empty constants, so for them this branch does not apply.
            if (string.IsNullOrEmpty(fieldCode)) {
                return null;
            }
            TableDefine dwTableDefine = GetDwTableDefine(taskId, rolContext);
            //查询DW表中的代理码指标
            FieldDefine dwFieldDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldByCodeInTable(fieldCode, dwTableDefine.ID);
            if (dwFieldDefine == null) {
                throw new ROLDataException(string.Format("无法查找到DW表中的指标{0}", fieldCode));
            }
            return dwFieldDefine;
        }

        /// <summary>
        /// 检查时期是否合法，如果不合法则抛出异常
        /// </summary>
        /// <param name="period">被检查的时期</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataArea">数据域代码</param>
        /// <param name="context">上下文</param>
        /// <exception cref="ArgumentException">时期【<paramref name="period"/>】不存在。</exception>
        public static void CheckPeriod(string period, int taskId, string dataArea, IContext context) {
            // Builds an entity query over the task's period view, limited to the task and the data
            // area. ExecuteReader runs only after DefaultTaskId, EntityView and DataAreaCode are
            // set. The using block disposes the result table even when the check throws.
            IEntityQuery periodQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            periodQuery.DefaultTaskId = taskId;
            periodQuery.EntityView = GetPeriodViewDefine(taskId, context);
            periodQuery.DataAreaCode = dataArea;
            using (IEntityTable periodTable = periodQuery.ExecuteReader(context)) {
                // The period string is matched as an entity key of the period view. A key that is
                // not found throws ArgumentException, and a found key returns without a value.
                if (periodTable.FindByEntityKey(period) == null) {
                    throw new ArgumentException(string.Format("时期【{0}】不存在。", period));
                }
            }
        }

        /// <summary>
        /// 获取指标引用了DW表中DWZDM的指标信息。
        /// </summary>
        /// <param name="fieldDefines">指标定义列表对象。</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">上下文</param>
        /// <returns>被引用的指标列表，键为列索引，值为指标ID</returns>
        public static Dictionary<int, int> GetFieldRefIndexDwDwzdm(List<FieldDefine> fieldDefines, int taskId,
                                                                   IContext rolContext) {
            // A null or empty list returns null rather than an empty dictionary, and this happens
            // before the context is checked. A null context with an empty list therefore does not
            // throw.
            if (fieldDefines == null || fieldDefines.Count == 0) {
                return null;
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }

            // Keys are zero-based positions in fieldDefines and values are field IDs. For example,
            // if fields [A, B, C] are passed and only B references DWZDM, the result is {1: B.ID}.
            Dictionary<int, int> fieldRefDwField = new Dictionary<int, int>();

            // The DWZDM field is resolved once, before the loop. A failure while resolving the DW
            // table or field throws before any field is checked.
            FieldDefine DwDwzdmField = GetDwDwzdmFieldDefine(taskId, rolContext);

            int index = 0;
            foreach (FieldDefine fieldDefine in fieldDefines) {
                if (IsFieldReferDwDwzdm(fieldDefine, DwDwzdmField)) {
                    fieldRefDwField.Add(index, fieldDefine.ID);
                }
                index++;
            }
            return fieldRefDwField;
        }

        /// <summary>
        /// 查询被引用的指标ID。
        /// </summary>
        /// <param name="fieldDefines">要检验是否被引用的指标ID集合。</param>
        /// <param name="dwFieldCode">DW表字段代码[单位代码字段DWDM或者代理码字段DWZDM]</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="rolContext">rol框架环境上下文</param>
        /// <returns>被引用的指标ID，键为被引用的指标ID，值为指标定义(引用关系)。</returns>
        private static Dictionary<int, FieldDefine> GetFieldRefDwField(List<FieldDefine> fieldDefines,
                                                                       string dwFieldCode, int taskId,
                                                                       IContext rolContext) {
            // The result is keyed by field ID, so two entries in fieldDefines with the same ID
            // make Add throw. Fields that do not reach the target field are simply left out.
            Dictionary<int, FieldDefine> fieldRefDwField = new Dictionary<int, FieldDefine>();
            // The IsFieldReferDwDwdm check below only compares IDs along the reference chain. It
            // therefore works for whichever DW field dwFieldCode resolves to, whether DWDM or
            // DWZDM.
            FieldDefine dwFieldDefine = GetDwFieldDefine(dwFieldCode, taskId, rolContext);
            foreach (FieldDefine fieldDefine in fieldDefines) {
                if (IsFieldReferDwDwdm(fieldDefine, dwFieldDefine)) {
                    fieldRefDwField.Add(fieldDefine.ID, fieldDefine);
                }
            }
            return fieldRefDwField;
        }

        /// <summary>
        /// 查询被引用的指标ID。
        /// </summary>
        /// <param name="fieldDefines">要检验是否被引用的指标ID集合。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="rolContext">rol框架环境上下文</param>
        /// <returns>被引用的指标ID，键为被引用的指标ID，值为指标定义(引用关系)。</returns>
        public static Dictionary<int, FieldDefine> GetFieldRefDwDwzdm(List<FieldDefine> fieldDefines, int taskId,
                                                                      IContext rolContext) {
            // Null or empty input returns null before the context is checked. Otherwise this
            // delegates with the DWZDM code.
            if (fieldDefines == null || fieldDefines.Count == 0) {
                return null;
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }

            return GetFieldRefDwField(fieldDefines, Field_Dwzdm, taskId, rolContext);
        }

        /// <summary>
        /// 查询被引用的指标ID。
        /// </summary>
        /// <param name="fieldDefines">要检验是否被引用的指标ID集合。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="rolContext">rol框架环境上下文</param>
        /// <returns>被引用的指标ID，键为被引用的指标ID，值为指标定义(引用关系)。</returns>
        public static Dictionary<int, FieldDefine> GetFieldRefDwDwdm(List<FieldDefine> fieldDefines, int taskId,
                                                                     IContext rolContext) {
            // Same contract as GetFieldRefDwDwzdm, but it matches fields whose reference chain
            // reaches the DW table's DWDM field.
            if (fieldDefines == null || fieldDefines.Count == 0) {
                return null;
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }

            return GetFieldRefDwField(fieldDefines, Field_Dwdm, taskId, rolContext);
        }

        /// <summary>
        /// 指标fieldDefine是否引用指标dwdmField。
        /// </summary>
        /// <param name="fieldDefine">要检验的指标。</param>
        /// <param name="dwdmField">DWDM字段定义。</param>
        /// <returns>如果指标fieldDefine引用实体表的代码指标，则返回true；否则返回false。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldDefine"/>为空。</exception>
        /// <exception cref="ArgumentNullException"><paramref name="dwdmField"/>为空。</exception>
        /// <exception cref="ArgumentException"><paramref name="dwdmField"/>等于0。</exception>
        /// <exception cref="ROLDataException">指标【<paramref name="fieldDefine"/>】引用的指标【{0}】不存在。</exception>
        public static bool IsFieldReferDwDwdm(FieldDefine fieldDefine, FieldDefine dwdmField) {
            // Checks both arguments and rejects a target whose ID is 0, then delegates to
            // IsFieldRefOtherField for the chain walk.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            if (dwdmField == null) {
                throw new ArgumentNullException("dwdmField");
            }
            if (dwdmField.ID == 0) {
                throw new ArgumentException("dwdmFieldId == 0");
            }
            return IsFieldRefOtherField(fieldDefine, dwdmField);
        }

        /// <summary>
        /// 指标fieldDefine是否引用指标refFieldDefine。
        /// </summary>
        /// <param name="fieldDefine">要检验的指标。</param>
        /// <param name="refFieldDefine">引用指标定义。</param>
        /// <returns>如果指标fieldDefine引用实体表的代码指标，则返回true；否则返回false。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldDefine"/>为空。</exception>
        /// <exception cref="ArgumentNullException"><paramref name="refFieldDefine"/>为空。</exception>
        /// <exception cref="ROLDataException">指标【<paramref name="fieldDefine"/>】引用的指标【{0}】不存在。</exception>
        internal static bool IsFieldRefOtherField(FieldDefine fieldDefine, FieldDefine refFieldDefine) {
            // First compares the field with the target directly, so a field that is the target
            // itself counts as referring to it. After that, each hop loads the field named by
            // ReferField and compares its ID with the target. For example, X refers to 7, field 7
            // refers to 12, and the target ID is 12: the second hop returns true. A chain that
            // ends at a ReferField of 0 without a match returns false.
            if (fieldDefine.ID == refFieldDefine.ID) {
                return true;
            }
            // This internal method does no null checks of its own. The public callers validate
            // both arguments before calling it.
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine currentFieldDefine = null;
            //寻找本指标直接或间接引用的指标中的DWDM指标
            while (fieldDefine.ReferField != 0) {
                currentFieldDefine = fieldDefine;
                fieldDefine = runtimeController.QueryFieldDefine(fieldDefine.ReferField);
                // A ReferField that names a field which does not exist stops the walk with
                // ROLDataException. The message reports the title and ID of the last field that
                // could be loaded and the missing reference ID.
                if (fieldDefine == null) {
                    throw new ROLDataException("指标" + currentFieldDefine.Title + "[" + currentFieldDefine.ID + "]的引用指标" + currentFieldDefine.ReferField + " 查询不到，请检查参数");
                }
                if (fieldDefine.ID == refFieldDefine.ID) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指标fieldDefine是否引用实体表中的DWZDM指标。
        /// </summary>
        /// <param name="fieldDefine">要检验的指标。</param>
        /// <param name="dwDwzdmField">DWZDM字段定义。</param>
        /// <returns>如果指标fieldDefine引用实体表的DWZDM指标，则返回true；否则返回false。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldDefine"/>为空。</exception>
        /// <exception cref="ROLDataException">指标【<paramref name="fieldDefine"/>】引用的指标【{0}】不存在。</exception>
        public static bool IsFieldReferDwDwzdm(FieldDefine fieldDefine, FieldDefine dwDwzdmField) {
            // Same validation as IsFieldReferDwDwdm. The two methods differ only in their
            // parameter names and messages, and both end in the same chain walk.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            if (dwDwzdmField == null) {
                throw new ArgumentNullException("dwDwzdmField");
            }
            if (dwDwzdmField.ID == 0) {
                throw new ArgumentException("dwDwzdmField == 0");
            }
            return IsFieldRefOtherField(fieldDefine, dwDwzdmField);
        }

        /// <summary>
        /// 返回指标<paramref name="fieldDefine"/>间接引用的指标的定义。
        /// </summary>
        /// <param name="fieldDefine">被查询引用的指标</param>
        /// <returns>间接引用的指标的定义</returns>
        public static FieldDefine GetRefField(FieldDefine fieldDefine) {
            // Returns the root of the reference chain. A field whose ReferField is already 0 is
            // returned as it is. For A→B→C, where C has ReferField 0, the result is C. A broken
            // link throws ROLDataException, as in IsFieldRefOtherField.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            FieldDefine currentFieldDefine = null;
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //循环读出被直接或间接引用的指标的定义
            while (fieldDefine.ReferField != 0) {
                currentFieldDefine = fieldDefine;
                fieldDefine = runtimeController.QueryFieldDefine(fieldDefine.ReferField);
                if (fieldDefine == null) {
                    throw new ROLDataException("指标" + currentFieldDefine.Title + "[" + currentFieldDefine.ID + "]的引用指标" + currentFieldDefine.ReferField + " 查询不到，请检查参数");
                }
            }
            return fieldDefine;
        }

        /// <summary>
        /// 查询指定指标的默认基础数据字典视图ID。
        /// </summary>
        /// <param name="fieldDefine">指标定义。</param>
        /// <returns>如果存在则返回视图ID；否则返回-1。</returns>
        public static int QueryDefaultEntityViewIdByField(FieldDefine fieldDefine) {
            // -1 means the root field's table is not a dictionary table. A dictionary table
            // without a default view throws inside QueryDefaultEntityViewByField instead of
            // returning -1.
            EntityViewDefine dimViewDefine = QueryDefaultEntityViewByField(fieldDefine);
            if (dimViewDefine == null) {
                return -1;
            }
            return dimViewDefine.ID;
        }

        /// <summary>
        /// 按照指标查询行的维度视图
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <returns>行维度表</returns>
        public static TableDefine GetDicTableByField(FieldDefine fieldDefine) {
            // Finds the root of the field's reference chain, then loads the table that owns it. A
            // missing table throws. A table that exists but is not a dictionary table gives null.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            FieldDefine defineField = GetRefField(fieldDefine);

            TableDefine dimTableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(defineField.OwnerTableID);
            if (dimTableDefine == null) {
                throw new ROLDataException(string.Format("无法查询到指标{0}所在的存储表{1}", defineField.ID, defineField.OwnerTableID));
            }
            if (dimTableDefine.Kind != TableKind.TABLEKIND_DICTIONARY) {
                return null;
            }
            return dimTableDefine;
        }

        /// <summary>
        /// 按照指标查询行的视图代码
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <returns>视图代码</returns>
        public static string GetEntityViewCodeByField(FieldDefine fieldDefine) {
            // Maps the null "not a dictionary" result of GetDicTableByField to an empty string.
            // Callers therefore test for an empty string, not for null.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            TableDefine tableDefine = GetDicTableByField(fieldDefine);
            if (tableDefine != null) {
                return tableDefine.Code;
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据枚举代码获取表示枚举信息的数据文件名称。
        /// </summary>
        /// <param name="enumCode">枚举代码。</param>
        /// <returns>表示枚举信息的数据文件名称。</returns>
        public static string GetEnumFileName(string enumCode) {
            // Builds "Enum_" + code + ".txt" and passes it through FileUtil to replace characters
            // that are not valid in file names. For example, code XB gives Enum_XB.txt.
            // GenerateEnumFiles writes files under exactly this name, so anything that reads them
            // back must use this method too.
            return FileUtil.ReplaceInvalidCharsInFilename("Enum_" + enumCode + ".txt");
        }

        /// <summary>
        /// 获取枚举字典信息列表（键为枚举代码：值为枚举字典对应的视图ID）。
        /// </summary>
        /// <param name="schemeGuid">数据方案GUID。</param>
        /// <param name="rolContext">上下文。</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>枚举字典信息列表（键为枚举代码：值为枚举字典对应的视图ID）。</returns>
        public static Dictionary<string, int> GetEnumInfoDic(Guid schemeGuid, IContext rolContext, int taskId) {
            // Loads the transfer configuration for the scheme. If it says enum content is not
            // shown, the config string stays empty and GetConfigViewIdDic returns an empty
            // dictionary at once. Otherwise, any collected error message, even one for a single
            // bad entry among valid ones, is thrown as ApplicationException. The inner exception
            // names the configured string.
            string errorMsg = string.Empty;
            TransferConfig config = new TransferConfig(schemeGuid);
            bool isShowEnumContent = config.IsEnumShowContent(rolContext);
            string enumShowCodeTitles = string.Empty;
            if (isShowEnumContent) {
                enumShowCodeTitles = config.GetEnumShowCodeTitles(rolContext);
            }
            Dictionary<string, int> enumInfoDic = GetConfigViewIdDic(taskId, enumShowCodeTitles, ref errorMsg);
            if (!string.IsNullOrEmpty(errorMsg)) {
                throw new ApplicationException(errorMsg, new ApplicationException(string.Format("获取枚举信息{0}出错", enumShowCodeTitles)));
            }
            return enumInfoDic;
        }

        /// <summary>
        /// 生成枚举内容数据文件。
        /// </summary>
        /// <param name="enumInfoDic">枚举信息列表（键为枚举代码：值为枚举字典对应的视图ID）。</param>
        /// <param name="dataFileFolder">数据文件夹路径。</param>
        /// <param name="rolContext">上下文。</param>
        /// <returns>枚举中枚举含义重复提示信息。</returns>
        public static string GenerateEnumFiles(Dictionary<string, int> enumInfoDic, string dataFileFolder, IContext rolContext) {
            // The three arguments are checked before the empty-dictionary shortcut, so a null
            // folder throws even when there is nothing to write.
            if (enumInfoDic == null) {
                throw new ArgumentNullException("enumInfoDic");
            }
            if (string.IsNullOrEmpty(dataFileFolder)) {
                throw new ArgumentNullException("dataFileFolder");
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            // An empty dictionary writes no files and returns an empty string, meaning no
            // duplicate warning.
            if (enumInfoDic.Count == 0) {
                return string.Empty;
            }
            Definitions.IEntityViewRuntimeController entityViewRuntimeController = Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            StringBuilder repeatTip = new StringBuilder();
            HashSet<string> repeatEnums = new HashSet<string>();
            // Each entry is handled in turn: its view is queried, all rows are read, and one file
            // is written. repeatEnums spans every entry and collects the codes of enums that have
            // duplicate captions.
            foreach (KeyValuePair<string, int> enumInfo in enumInfoDic) {
                string enumCode = enumInfo.Key;
                int enumViewId = enumInfo.Value;

                DataAccess.IEntityQuery enumIdEntityQuery = DataAccess.DefaultDataAccessProvider.NewEntityQuery(rolContext);
                Definitions.EntityViewDefine enumEntityViewDefine = entityViewRuntimeController.QueryEntityView(enumViewId);
                // An unknown view ID throws at once. Files already written for earlier entries
                // stay in the folder, and later entries are not processed.
                if (enumEntityViewDefine == null) {
                    throw new DataAccess.ROLDataException("无法查询到视图 " + enumViewId + "，可能是配置中的枚举配置有误！");
                }
                enumIdEntityQuery.EntityView = enumEntityViewDefine;

                string enumFileName = GetEnumFileName(enumCode);
                string enumDataFilePath = Path.Combine(dataFileFolder, enumFileName);
                using (DataAccess.IEntityTable enumEntityTable = enumIdEntityQuery.ExecuteQuery(rolContext)) {
                    // The file is overwritten, because append is false, and written in the
                    // system's default encoding. Its first line is the [Enum] section header, and
                    // each following line is key=caption.
                    using (StreamWriter enumFileWriter = new StreamWriter(enumDataFilePath, false, Encoding.Default)) {
                        enumFileWriter.WriteLine(EnumSectionInIniFile);

                        int rowCount = enumEntityTable.Count;
                        // enumCaptions is created anew for each enum, so the same caption in two
                        // different enums does not count as a repeat.
                        HashSet<string> enumCaptions = new HashSet<string>();
                        for (int i = 0; i < rowCount; i++) {
                            DataAccess.IDataRow enumIdRow = enumEntityTable[i];
                            string enumEntityKey = enumIdRow.EntityKeyData;
                            string enumRowCaption = enumIdRow.RowCaption;
                            enumFileWriter.Write(enumEntityKey);
                            enumFileWriter.Write(EqualsInIni);
                            enumFileWriter.WriteLine(enumRowCaption);
                            // A caption already seen within this enum flags the enum code once,
                            // and later repeats for a flagged code change nothing. For example,
                            // rows 01=A, 02=B, 03=A: row 03 flags the code. Every row is still
                            // written to the file, whatever the outcome of this check.
                            if (enumCaptions.Contains(enumRowCaption) && !repeatEnums.Contains(enumCode)) {
                                repeatEnums.Add(enumCode);
                            } else {
                                enumCaptions.Add(enumRowCaption);
                            }
                        }
                    }
                }
            }
            // The flagged codes are joined with a full-width comma into one warning. The order
            // follows the HashSet enumeration. An empty result means no enum had repeated
            // captions.
            if (repeatEnums.Count > 0) {
                repeatTip.Append("枚举字典 ").Append(string.Join("，", EnumerableHelper.ToArray(repeatEnums))).Append(" 含义存在重复，无法确定准确的枚举编码，可能导致上传数据有误，请查看详细日志");
            }
            return repeatTip.ToString();
        }

        /// <summary>
        /// 根据指标查询默认行的维度视图
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <returns>行维度视图定义</returns>
        public static EntityViewDefine QueryDefaultEntityViewByField(FieldDefine fieldDefine) {
            // Follows the reference chain to the root field and loads the table that owns it. A
            // table that is not a dictionary gives null. A dictionary table with no default view
            // throws, which is stricter than GetDicTableByField.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            FieldDefine defineField = GetRefField(fieldDefine);

            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(defineField.OwnerTableID);
            if (tableDefine == null) {
                throw new ROLDataException(string.Format("无法查询到指标{0}所在的存储表{1}", defineField.ID, defineField.OwnerTableID));
            }
            if (tableDefine.Kind == TableKind.TABLEKIND_DICTIONARY) {
                EntityViewDefine viewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID);
                if (viewDefine == null) {
                    throw new ROLDataException(string.Format("无法查询到存储表{0}对应的默认视图", tableDefine.ID));
                }
                return viewDefine;
            }
            return null;
        }

        /// <summary>
        /// 按照字段，获取视图定义列表
        /// </summary>
        /// <param name="fieldDefine">字段定义</param>
        /// <returns>视图定义列表</returns>
        public static IList<EntityViewDefine> GetEntityViewsByField(FieldDefine fieldDefine) {
            // A field whose root table is not a dictionary table gets a new empty list, never
            // null. Callers can therefore iterate the result without checking it.
            if (fieldDefine == null) {
                throw new ArgumentNullException("fieldDefine");
            }
            TableDefine dimTableDefine = GetDicTableByField(fieldDefine);
            if (dimTableDefine == null) {
                //说明字段不是属于存储表或属于查询表
                return new List<EntityViewDefine>(0);
            }

            return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetEntityViewByTable(dimTableDefine.ID);
        }

        /// <summary>
        /// 根据配置串，返回【表编码-视图】词典
        /// </summary>
        /// <param name="showViewCodes">配置串（例如：FieldCode，表格标题1,表格标题2;其他的类似）</param>
        /// <param name="errorMsg">错误信息。</param>
        /// <returns>【指标指定的枚举-视图定义】词典</returns>
        /// <remarks>说明，配置串有如下约定：多个指标的配置用分号分隔开，指标和枚举标题之间用逗号分隔开；枚举标题也可以有多个，用逗号分隔开，没有配置则为默认配置。</remarks>
        public static Dictionary<string, int> GetConfigViewIdDic(int taskId, string showViewCodes, ref string errorMsg) {
            // Parses entries separated by ";", each with the form code or code,view title, using
            // the ASCII comma. For example, "XB,Main;MZ" maps XB to the view titled Main and MZ to
            // its default view. An empty string returns an empty dictionary before errorMsg is
            // reset, so the caller's value stays as it was.
            if (string.IsNullOrEmpty(showViewCodes)) {
                return new Dictionary<string, int>(0);
            }

            errorMsg = string.Empty;
            StringBuilder errorBuilder = new StringBuilder();
            // RemoveEmptyEntries means that stray separators, as in "XB;;MZ;", produce no entries
            // and no error messages.
            string[] codeList = showViewCodes.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, int> enumCodeViewIdDic = new Dictionary<string, int>();
            char[] SEPERATORS = ",".ToCharArray();
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // If the task is missing, errorMsg is set and an empty dictionary is returned. None of
            // the entries are examined.
            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            if (taskDefine == null) {
                errorMsg = "任务" + taskId + "不存在";
                return new Dictionary<string, int>(0);
            }
            foreach (string codeItem in codeList) {
                string[] temp = codeItem.Split(SEPERATORS, StringSplitOptions.RemoveEmptyEntries);
                // Zero parts, or more than two, are recorded as a format error and that entry is
                // skipped. For example, "XB,a,b" splits into three parts, is reported and is
                // ignored, while the remaining entries are still processed.
                if (temp.Length == 0 || temp.Length > 2) {
                    errorBuilder.Append("枚举项配置：").Append(codeItem).AppendLine("格式或者数据不正确。");
                    continue;
                }
                string tableCode = temp[0];
                string viewCaption = temp.Length == 2 ? temp[1] : string.Empty;

                // The table is looked up by code within the task. An unknown code records an error
                // and the entry is skipped.
                TableDefine enumTableDefine = runtimeController.QueryTableDefineByCodeInTask(taskId, tableCode);
                if (enumTableDefine == null) {
                    errorBuilder.Append("枚举项配置：").Append(codeItem).Append("的Code，在任务").Append(taskId).AppendLine("查询不到其枚举存储表。");
                    continue;
                }

                EntityViewDefine enumViewDefine = null;
                // With no title, the table's default view is used. With a title, the first view
                // whose Title matches exactly, case-sensitively, is taken.
                if (string.IsNullOrEmpty(viewCaption)) {
                    enumViewDefine = entityViewRuntimeController.GetDefaultEntityViewByTable(enumTableDefine.ID);
                } else {
                    IList<EntityViewDefine> enumViewDefines = entityViewRuntimeController.GetEntityViewByTable(enumTableDefine.ID);

                    foreach (EntityViewDefine viewDefine in enumViewDefines) {
                        if (viewCaption == viewDefine.Title) {
                            enumViewDefine = viewDefine;
                            break;
                        }
                    }
                }

                // The key is the Code of the resolved table. A later entry for the same table
                // overwrites the earlier view ID instead of throwing.
                if (enumViewDefine != null) {
                    enumCodeViewIdDic[enumTableDefine.Code] = enumViewDefine.ID;
                } else {
                    errorBuilder.Append("枚举项配置：").Append(codeItem).AppendLine("查询不到对应的枚举字典视图。");
                }
            }
            // All problems are gathered into one message, with one line per bad entry. The
            // dictionary is still returned with every entry that could be resolved, and deciding
            // whether to fail is left to the caller.
            errorMsg = errorBuilder.ToString();
            return enumCodeViewIdDic;
        }

        /// <summary>
        /// 通过当前表中指标信息生成对应的FieldDefine。
        /// </summary>
        /// <param name="serverTableInfos">上传表中指标信息。</param>
        /// <param name="rolContext">上下文。</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>ROL指标定义列表。</returns>
        public static List<FieldDefine> GetAllFieldDefinesByTables(List<ServerTableInfo> serverTableInfos, IContext rolContext, int taskId) {
            // Null or empty input returns null. Fields that cannot be resolved are skipped without
            // error, unlike GetAllFieldDefinesByTable, which throws. The result may therefore hold
            // fewer fields than the tables describe.
            if (serverTableInfos == null || serverTableInfos.Count == 0) {
                return null;
            }
            List<FieldDefine> fileFieldDefines = new List<FieldDefine>();
            FieldDefine fieldDefine;
            foreach (ServerTableInfo info in serverTableInfos) {
                // Tables with a null Fields collection are passed over, so only the tables that
                // carry field lists contribute to the result.
                if (info.Fields != null) {
                    foreach (ServerFieldInfo fieldInfo in info.Fields) {
                        fieldDefine = QueryFieldDefineByFieldInfo(fieldInfo, rolContext, taskId);
                        if (fieldDefine != null) {
                            fileFieldDefines.Add(fieldDefine);
                        }
                    }
                }
            }
            return fileFieldDefines;
        }

        /// <summary>
        /// 根据全路径编码获取指标。
        /// </summary>
        /// <param name="rolContext">上下文对象</param>
        /// <param name="fieldFullCode">指标代码</param>
        /// <param name="taskId">任务Id</param>
        /// <returns>指标对象，如果不存在则返回为空。</returns>
        public static FieldDefine GetFieldDefineByFullName(IContext rolContext, string fieldFullCode, int taskId) {
            // Any exception from resolving the full field name is swallowed and reported as null.
            // A missing field and a failed lookup therefore look the same to callers.
            try {
                FieldDefine fieldDefine = DefaultDataAccessProvider.NewSimpleAccess(rolContext).ExtractFieldDefine(fieldFullCode, taskId);
                return fieldDefine;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 通过code获取存储表定义。
        /// </summary>
        /// <param name="code">配置串（例如：FieldCode，表格标题1,表格标题2;其他的类似）</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>表结构定义</returns>
        public static TableDefine GetTableDefineByCode(string code, int taskId) {
            // Returns whatever the controller returns for the code within the task. No null check
            // is made here, so callers handle a missing table themselves.
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCodeInTask(taskId, code);
        }

        /// <summary>
        /// 获取存储表中业务字段。
        /// </summary>
        /// <param name="tableDefine">存储表定义</param>
        /// <param name="fieldDefines">存储表中字段</param>
        /// <returns>业务相关字段，键是业务关键字中的指标代码，所谓的业务相关字段，就是存储表主键中的指标相关的字段，包含时期或者非时期主控实体</returns>
        public static Dictionary<string, FieldDefine> GetBizDetailFieldDefineInTable(TableDefine tableDefine, List<FieldDefine> fieldDefines) {
            // Returns up to two entries. The field whose ID equals the table's PeriodFieldID is
            // stored under the period key. The first other field whose target table is an entity
            // table is stored under DWZDM. Null or empty input throws ApplicationException.
            if (fieldDefines == null || fieldDefines.Count == 0 || tableDefine == null) {
                throw new ApplicationException("XmlDataTransform.GetEntityFieldDefineInTable参数不合法！");
            }
            IDataDefinitionsRuntimeController definitionManager = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            Dictionary<string, FieldDefine> bizDetailFieldDefines = new Dictionary<string, FieldDefine>();
            bool isEntityFieldExist = false;
            foreach (FieldDefine fieldDefine in fieldDefines) {
                if (fieldDefine.ID == tableDefine.PeriodFieldID) {
                    // This uses Add, so a second field with the period field ID would throw
                    // ArgumentException, because the key already exists.
                    bizDetailFieldDefines.Add(SqStr, fieldDefine);
                } else {
                    // Only one hop is followed. The field's own ReferField is used, or the field's
                    // own ID when ReferField is 0, unlike the full chain walk in GetRefField. A
                    // referenced field that cannot be found is skipped.
                    int referField = fieldDefine.ReferField == 0 ? fieldDefine.ID : fieldDefine.ReferField;
                    FieldDefine defineField = definitionManager.QueryFieldDefine(referField);
                    if (defineField == null) {
                        continue;
                    }
                    TableDefine dimTableDefine = definitionManager.QueryTableDefine(defineField.OwnerTableID);
                    // isEntityFieldExist limits the DWZDM entry to the first entity-table field in
                    // list order. Later entity fields are ignored and do not cause a duplicate-key
                    // error.
                    if (dimTableDefine.Kind == TableKind.TABLEKIND_ENTITY && !isEntityFieldExist) {
                        bizDetailFieldDefines.Add(Field_Dwzdm, fieldDefine);
                        isEntityFieldExist = true;
                    }
                }
            }
            return bizDetailFieldDefines;
        }

        /// <summary>
        /// 获取存储表中业务字段
        /// </summary>
        /// <param name="tableInfo">存储表信息</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>业务相关字段，键是业务关键字中的指标代码，所谓的业务相关字段，就是存储表主键中的指标相关的字段，包含时期或者非时期主控实体</returns>
        public static Dictionary<string, FieldDefine> GetDwzdmBizKey(ServerTableInfo tableInfo, int taskId) {
            // Same classification as GetBizDetailFieldDefineInTable, but the fields come from the
            // table's business key, looked up by code within the task, not from a list supplied by
            // the caller.
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCodeInTask(taskId, tableInfo.Code);
            //查询存储表的业务键指标
            FieldDefine[] bizFieldDefines = GetTableBizFieldDefine(tableInfo.Code, taskId);

            IDataDefinitionsRuntimeController definitionManager = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            Dictionary<string, FieldDefine> dawnfields = new Dictionary<string, FieldDefine>();
            bool isEntityFieldExist = false;
            foreach (FieldDefine fieldDefine in bizFieldDefines) {
                //添加时期
                if (fieldDefine.ID == tableDefine.PeriodFieldID) {
                    dawnfields.Add(SqStr, fieldDefine);
                } else {
                    //添加非时期主控实体
                    //注意：这里只修改了业务主键中非时期主控实体。其兄弟表的其他非时期主控实体或者穿透的非时期主控实体不修改
                    int referField = fieldDefine.ReferField == 0 ? fieldDefine.ID : fieldDefine.ReferField;
                    FieldDefine defineField = definitionManager.QueryFieldDefine(referField);
                    if (defineField == null) {
                        continue;
                    }
                    TableDefine dimTableDefine = definitionManager.QueryTableDefine(defineField.OwnerTableID);
                    if (dimTableDefine.Kind == TableKind.TABLEKIND_ENTITY && !isEntityFieldExist) {
                        dawnfields.Add(Field_Dwzdm, fieldDefine);
                        isEntityFieldExist = true;//只修改一个代理编码指标
                    }
                }
            }
            return dawnfields;
        }

        /// <summary>
        /// 通过当前表中指标信息生成对应的FieldDefine。
        /// </summary>
        /// <param name="serverTableInfo">上传表中指标信息。</param>
        /// <param name="rolContext">上下文。</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>ROL指标定义列表。</returns>
        /// <exception cref="System.ApplicationException">表节点【<paramref name="serverTableInfo.Code"></paramref>】中的指标节点【<paramref name="serverTableInfo.FieldInfo.FieldFullName"></paramref>】不存在，请检查</exception>
        public static List<FieldDefine> GetAllFieldDefinesByTable(ServerTableInfo serverTableInfo, IContext rolContext, int taskId) {
            // Unlike GetAllFieldDefinesByTables, any field that cannot be resolved throws. The
            // message names the field first and the table second, which is why the format
            // placeholders are {1} then {0}.
            if (serverTableInfo == null) {
                return null;
            }
            List<FieldDefine> fileFieldDefines = new List<FieldDefine>(serverTableInfo.Fields.Count);
            FieldDefine fieldDefine;
            foreach (ServerFieldInfo fieldInfo in serverTableInfo.Fields) {
                fieldDefine = QueryFieldDefineByFieldInfo(fieldInfo, rolContext, taskId);
                if (fieldDefine == null) {
                    throw new ApplicationException(string.Format("表节点【{1}】中的指标节点【{0}】不存在，请检查", fieldInfo.FieldFullName, serverTableInfo.Code));
                }
                fileFieldDefines.Add(fieldDefine);
            }
            return fileFieldDefines;
        }

        /// <summary>
        /// 通过当前表中指标信息生成对应的FieldDefine。
        /// </summary>
        /// <param name="serverTableInfo">上传表中指标信息。</param>
        /// <param name="rolContext">上下文。</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>ROL指标定义列表。</returns>
        /// <exception cref="System.ApplicationException">指标不存在，请检查</exception>
        public static List<FieldDefine> GetAllFieldDefinesByTable(ClientFormInfo serverTableInfo, IContext rolContext, int taskId) {
            // Handles client form fields the same way. Each field is resolved, and the first
            // failure throws a generic message that does not say which field failed.
            if (serverTableInfo == null) {
                return null;
            }
            List<FieldDefine> fileFieldDefines = new List<FieldDefine>(serverTableInfo.Fields.Count);
            FieldDefine fieldDefine;
            foreach (ClientFieldInfoImpl fieldInfo in serverTableInfo.Fields) {
                fieldDefine = QueryFieldDefineByFieldInfo(fieldInfo, rolContext, taskId);
                if (fieldDefine == null) {
                    throw new ApplicationException("指标不存在，请检查");
                }
                fileFieldDefines.Add(fieldDefine);
            }
            return fileFieldDefines;
        }

        /// <summary>
        /// 根据工作区域和指标信息查询对应的指标信息。
        /// </summary>
        /// <param name="fieldInfo">指标信息。</param>
        /// <param name="rolContext">上下文。</param>
        /// <param name="taskId">任务Id</param>
        /// <returns>指标定义对象，如果不存在则返回空。</returns>
        public static FieldDefine QueryFieldDefineByFieldInfo(IFieldInfo fieldInfo, IContext rolContext, int taskId) {
            // When the field has a relation, its RelationFieldFullName is resolved instead of
            // FieldFullName. Any exception from the lookup becomes null, while null arguments
            // still throw ArgumentNullException.
            if (fieldInfo == null) {
                throw new ArgumentNullException("fieldInfo");
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }
            try {
                FieldDefine fieldDefine = DefaultDataAccessProvider.NewSimpleAccess(rolContext).ExtractFieldDefine(fieldInfo.HasRelation ? fieldInfo.RelationFieldFullName : fieldInfo.FieldFullName, taskId);
                return fieldDefine;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 根据表代码[Fields]中得到该表的所有主键代码；
        /// </summary>
        /// <param name="tableCode">表代码</param>
        /// <param name="taskId">任务Id</param>
        /// <returns>表中所有业务主键的代码集合</returns>
        public static int[] GetTableBizKey(string tableCode, int taskId) {
            // Returns BizKeyFieldsID unchanged. Unlike GetTableBizKey(int), it does not reject a
            // null or empty key array, so callers iterating the result depend on what the table
            // definition holds.
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCodeInTask(taskId, tableCode);
            if (tableDefine == null) {
                throw new ROLDataException(string.Format("无法查询到任务{0}下的存储表{1}", taskId, tableCode));
            }
            return tableDefine.BizKeyFieldsID;
        }

        /// <summary>
        /// 根据表代码[Fields]中得到该表的所有主键代码；
        /// </summary>
        /// <param name="tableCode">表代码</param>
        /// <param name="taskId">任务Id</param>
        /// <returns>表中所有的业务主键的字段代码集合</returns>
        public static string[] GetTableBizKeyCode(string tableCode, int taskId) {
            // Converts key IDs to field codes while keeping their order, so keyCodes[i]
            // corresponds to the i-th business key. Any key whose field is missing throws.
            int[] bizKeys = XmlDataTransform.GetTableBizKey(tableCode, taskId);
            IDataDefinitionsRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            string[] keyCodes = new string[bizKeys.Length];
            int index = 0;
            foreach (int key in bizKeys) {
                FieldDefine fieldDefine = viewRuntimeController.QueryFieldDefine(key);
                if (fieldDefine == null) {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableCode, key));
                }
                keyCodes[index] = fieldDefine.Code;
                index++;
            }

            return keyCodes;
        }

        /// <summary>
        /// 获取表中的业务主键
        /// </summary>
        /// <param name="tableDefine">存储表定义</param>
        /// <returns>业务主键</returns>
        public static string[] GetTableBizKey(TableDefine tableDefine) {
            // Does the same conversion straight from a table definition. It has no null check on
            // tableDefine or on its key array.
            int[] bizKeys = tableDefine.BizKeyFieldsID;
            IDataDefinitionsRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            string[] keyCodes = new string[bizKeys.Length];
            int index = 0;
            foreach (int key in bizKeys) {
                FieldDefine fieldDefine = viewRuntimeController.QueryFieldDefine(key);
                if (fieldDefine == null) {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableDefine.Code, key));
                }
                keyCodes[index] = fieldDefine.Code;
                index++;
            }

            return keyCodes;
        }

        /// <summary>
        /// 根据表ID得到存储表的业务主键对应的指标定义
        /// </summary>
        /// <param name="tableId">存储表ID</param>
        /// <returns>主键对应的指标定义</returns>
        public static FieldDefine[] GetTableBizFieldDefine(int tableId) {
            // GetTableBizKey(int) already throws ROLDataException for a missing table or an empty
            // key array, so the length check below is not reached in that case.
            int[] keys = XmlDataTransform.GetTableBizKey(tableId);
            if (keys.Length == 0) {
                throw new ArgumentException(string.Format("存储表【{0}】没有任何主键。",tableId));
            }
            IDataDefinitionsRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine[] keysDefines = new FieldDefine[keys.Length];
            int index = 0;
            foreach (int key in keys) {
                // Each key ID is resolved to its field definition in place. A missing definition
                // throws, and the table ID and key ID are reported.
                keysDefines[index] = viewRuntimeController.QueryFieldDefine(key);
                if (keysDefines[index] == null) {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableId, key));
                }
                index++;
            }
            return keysDefines;
        }

        /// <summary>
        /// 根据表ID得到存储表的业务主键
        /// </summary>
        /// <param name="tableId">存储表ID</param>
        /// <returns>主键</returns>
        public static int[] GetTableBizKey(int tableId) {
            // Looks the table up by ID. It throws both when the table is missing and when its key
            // array is null or empty, so a non-empty array is always returned.
            var tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(tableId);
            if (tableDefine == null) {
                throw new ROLDataException(string.Format("无法查询到存储表{0}", tableId));
            }
            int[] keys = tableDefine.BizKeyFieldsID;
            if (keys == null || keys.Length == 0) {
                throw new ROLDataException(string.Format("存储表{0}没有主键", tableId));
            }
            return keys;
        }

        /// <summary>
        /// 根据表代码[Fields]中得到该表的所有主键对应的指标；
        /// </summary>
        /// <param name="tableCode">表代码</param>
        /// <param name="taskId">任务Id</param>
        /// <returns> 该表的所有主键对应的指标</returns>
        public static FieldDefine[] GetTableBizFieldDefine(string tableCode, int taskId) {
            //取得DW表中的所有业务主键代码
            int[] keys = XmlDataTransform.GetTableBizKey(tableCode, taskId);
            // Builds the FieldDefine array in key order from the code-based lookup. This is the
            // overload that GetTableFields(ServerTableInfo, int) and GetDwzdmBizKey rely on.
            IDataDefinitionsRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine[] keysDefines = new FieldDefine[keys.Length];
            int index = 0;
            foreach (int key in keys) {
                keysDefines[index] = viewRuntimeController.QueryFieldDefine(key);
                if (keysDefines[index] == null) {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableCode, key));
                }
                index++;
            }
            return keysDefines;
        }

        /// <summary>
        /// 查询指定表定义中的业务主键
        /// </summary>
        /// <param name="tableDefine">表定义</param>
        /// <returns>business keys</returns>
        /// <exception cref="ArgumentNullException"><paramref name="tableDefine"/> is null.</exception>
        public static string GetTableBizFieldCode(TableDefine tableDefine) {
            // Joins the key field codes with ";" in key order. For example, keys with codes A and
            // B give "A;B", and a table with no keys gives an empty string.
            if (tableDefine == null) {
                throw new ArgumentNullException("tableDefine");
            }
            //取得DW表中的所有业务主键代码
            int[] keys = tableDefine.BizKeyFieldsID;
            FieldDefine[] keysDefines = new FieldDefine[keys.Length];
            int index = 0;
            string[] keysCodes = new string[keys.Length];
            IDataDefinitionsRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (int key in keys) {
                keysDefines[index] = viewRuntimeController.QueryFieldDefine(key);
                if (keysDefines[index] == null) {
                    throw new ROLDataException(string.Format("查询不到存储表{0}的主键指标{1}", tableDefine.Code, key));
                }
                keysCodes[index] = keysDefines[index].Code;
                index++;
            }
            return string.Join(";", keysCodes);
        }

        /// <summary>
        /// <para>查询成员对应的视图定义</para>
        /// <para>查询机制如下：遍历任务下的所有实体视图，从中查询到第一个非时期主控实体的视图定义，以此进行关联查询。</para>
        /// </summary>
        /// <param name="taskSign">任务标识</param>
        /// <param name="context">上下文环境</param>
        /// <returns>成员对应的视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(string taskSign, IContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            // The task is looked up through the authority-checking controller, so a null result
            // can mean either that the task does not exist or that the current user has no rights
            // to it. The exception message states both possibilities and includes the user ID.
            Framework.ROLContext rolContext = Nep.Context.GetRolContext(context);
            DataAccess.IRunTimeViewCtlWithAuthority authorityCtl = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = authorityCtl.QueryTaskDefineByCode(taskSign);
            if (taskDefine == null) {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskSign));
            }

            return GetEntityViewDefine(taskDefine, context);
        }

        /// <summary>
        /// Same as the task-sign overload, but it looks the task up by ID. Both overloads end in
        /// the TaskDefine overload.
        /// </summary>
        public static EntityViewDefine GetEntityViewDefine(int taskId, IContext context) {
            DataAccess.IRunTimeViewCtlWithAuthority authorityCtl = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = authorityCtl.QueryTaskDefine(taskId);
            Framework.ROLContext rolContext = Nep.Context.GetRolContext(context);
            if (taskDefine == null) {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskId));
            }

            return GetEntityViewDefine(taskDefine, context);
        }

        /// <summary>
        /// 查询成员对应的视图定义
        /// </summary>
        /// <remarks>
        /// 查询机制如下：遍历任务下的所有实体视图，从中查询到第一个非时期主控实体的视图定义，以此进行关联查询。
        /// </remarks>
        /// <param name="taskDefine">任务定义</param>
        /// <param name="context">上下文环境</param>
        /// <returns>成员对应的视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext context) {
            if (taskDefine == null) {
                throw new ArgumentNullException("taskDefine");
            }
            if (context == null) {
                throw new ArgumentNullException("context");
            }

            // The master entity views are checked in the order given by MasterEntitiesID. A view
            // ID that cannot be loaded throws, and the loop stops at the first view whose table is
            // not a period entity.
            DataAccess.ISimpleAccess simpleAccess = DataAccess.DefaultDataAccessProvider.NewSimpleAccess(context);

            //获取所有主控实体 
            int[] masterEntityIDs = taskDefine.MasterEntitiesID;
            // A task without master entities cannot have a unit view, so it throws
            // ROLDataException naming the task title.
            if (masterEntityIDs == null || masterEntityIDs.Length == 0) {
                throw new ROLDataException(string.Format("任务{0}没有设置主控实体", taskDefine.Title));
            }

            //查找满足条件的主控实体
            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController viewController = definitionManager.GetEntityViewRuntimeController();
            EntityViewDefine datalinkOfEntity = null;
            for (int i = 0; i < masterEntityIDs.Length; i++) {
                datalinkOfEntity = viewController.QueryEntityView(masterEntityIDs[i]);
                if (datalinkOfEntity == null) {
                    throw new ROLDataException(string.Format("无法查询到主控实体视图{0}", masterEntityIDs[i]));
                }

                if (!simpleAccess.IsPeriodEntity(datalinkOfEntity.TableID)) {
                    break;
                }
            }

            if (datalinkOfEntity == null) { throw new ROLDataException("没有查找非时期主控实体"); } // 这个对象不可能为NULL,绝对不可能

            return datalinkOfEntity;
        }

        /// <summary>
        /// 查询【单位】指标对应的存储表定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">执行环境</param>
        /// <returns>实体视图对应的存储表定义</returns>
        /// <exception cref="ROLDataException">无法查找到任务<paramref name="taskId"/>对应的实体视图对应的存储表。</exception>
        public static TableDefine GetEntityTableDefine(int taskId, IContext rolContext) {
            // Loads the table behind the non-period master entity view. GetDwTableDefine starts
            // from this table to find the DW table.
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, rolContext);
            TableDefine tableDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(entityViewDefine.TableID);
            if (tableDefine == null) {
                throw new ROLDataException(string.Format("无法查找到任务{0}对应的非时期主控实体视图对应的存储表", taskId));
            }
            return tableDefine;
        }

        /// <summary>
        /// <para>获取任务<paramref name="taskSign"/>中的实体名称</para>
        /// <remarks>
        /// <para>查询机制如下：遍历任务下的所有实体视图，从中查询到第一个非时期主控实体的视图定义，以此进行关联查询。</para>
        /// </remarks>
        /// </summary>
        /// <param name="taskSign">任务标识</param>
        /// <param name="rolContext">ROL框架环境</param>
        /// <exception cref="ROLDataException">无法查询到任务<paramref name="taskSign"/>对应的维度信息</exception>
        public static string GetEntityDimension(string taskSign, IContext rolContext) {
            // Returns the master dimension name of the first non-period master entity view found
            // through the task sign. Access and existence errors come from GetEntityViewDefine.
            DataAccess.ISimpleAccess simpleAccess = DataAccess.DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine datalinkOfEntity = GetEntityViewDefine(taskSign, rolContext);
            return simpleAccess.GetMasterDimensionName(datalinkOfEntity.ID);
        }

        /// <summary>
        /// <para>获取任务<paramref name="taskId"/>中的实体名称</para>
        /// <remarks>
        /// <para>查询机制如下：遍历任务下的所有实体视图，从中查询到第一个非时期主控实体的视图定义，以此进行关联查询。</para>
        /// </remarks>
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="rolContext">ROL框架环境</param>
        /// <returns>实体维度名称</returns>
        public static string GetEntityDimension(int taskId, IContext rolContext) {
            // Same as the task-sign overload, but it starts from the task ID.
            DataAccess.ISimpleAccess simpleAccess = DataAccess.DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine datalinkOfEntity = GetEntityViewDefine(taskId, rolContext);
            return simpleAccess.GetMasterDimensionName(datalinkOfEntity.ID);
        }

        /// <summary>
        /// <para>查询任务<paramref name="taskId"/>对应的时期维度名称</para>
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="context">执行环境</param>
        /// <returns>时期维度名称</returns>
        /// <exception cref="DataAccess.ROLDataException">用户<paramref name="context"/>对任务<paramref name="taskId"/>没有权限，或者任务<paramref name="taskId"/>不存在。</exception>
        public static string GetPeriodDimension(int taskId, IContext context) {
            // Looks the task up by ID to get its sign, then calls the sign overload, which looks
            // the task up again by code. The task is therefore fetched twice with the same
            // authority checks.
            DataAccess.IRunTimeViewCtlWithAuthority authorityCtl = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = authorityCtl.QueryTaskDefine(taskId);
            if (taskDefine == null) {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Nep.Context.GetRolContext(context).UserID, taskId));
            }
            return GetPeriodDimension(taskDefine.TaskSign, context);
        }

        /// <summary>
        /// <para>查询任务<paramref name="taskSign"/>对应的时期维度名称</para>
        /// </summary>
        /// <param name="taskSign">任务标识</param>
        /// <param name="context">执行环境</param>
        /// <returns>时期维度名称</returns>
        /// <exception cref="DataAccess.ROLDataException">用户<paramref name="context"/>对任务<paramref name="taskSign"/>没有权限，或者任务<paramref name="taskSign"/>不存在。</exception>
        public static string GetPeriodDimension(string taskSign, IContext context) {
            DataAccess.ISimpleAccess simpleAccess = DataAccess.DefaultDataAccessProvider.NewSimpleAccess(context);
            // The dimension name comes from the period view chosen by GetPeriodViewDefine.
            EntityViewDefine datalink = GetPeriodViewDefine(taskSign, context);
            return simpleAccess.GetMasterDimensionName(datalink.ID);
        }

        /// <summary>
        /// 查询任务<paramref name="taskSign"/>对应的时期视图
        /// </summary>
        /// <param name="taskSign">任务标识</param>
        /// <param name="context">执行环境</param>
        /// <returns>时期视图</returns>
        public static EntityViewDefine GetPeriodViewDefine(string taskSign, IContext context) {
            // A task sign that cannot be found, or that the user has no rights to, throws with the
            // user ID. Otherwise the search is handed to the TaskDefine overload.
            DataAccess.IRunTimeViewCtlWithAuthority authorityCtl = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = authorityCtl.QueryTaskDefineByCode(taskSign);
            if (taskDefine == null) {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Nep.Context.GetRolContext(context).UserID, taskSign));
            }
            return GetPeriodViewDefine(taskDefine, context);
        }

        /// <summary>
        /// 查询任务<paramref name="taskId"/>对应的时期视图
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="context">执行环境</param>
        /// <returns>时期视图</returns>
        public static EntityViewDefine GetPeriodViewDefine(int taskId, IContext context) {
            // Same as the sign overload, but the task is looked up by ID.
            DataAccess.IRunTimeViewCtlWithAuthority authorityCtl = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = authorityCtl.QueryTaskDefine(taskId);
            if (taskDefine == null) {
                throw new ROLDataException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Nep.Context.GetRolContext(context).UserID, taskId));
            }
            return GetPeriodViewDefine(taskDefine, context);
        }

        /// <summary>
        /// 查询任务<paramref name="taskDefine"/>对应的时期视图
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <param name="rolContext">执行环境</param>
        /// <returns>时期视图</returns>
        public static EntityViewDefine GetPeriodViewDefine(TaskDefine taskDefine, IContext rolContext) {
            // Scans the master entity views in order and stops at the first whose table is a
            // period entity. A task with an empty master entity array leaves datalink null, which
            // throws below.
            DataAccess.ISimpleAccess simpleAccess = DataAccess.DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] masterEntityIDs = taskDefine.MasterEntitiesID;
            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController viewController = definitionManager.GetEntityViewRuntimeController();
            EntityViewDefine datalink = null;
            for (int i = 0; i < masterEntityIDs.Length; i++) {
                datalink = viewController.QueryEntityView(masterEntityIDs[i]);
                if (simpleAccess.IsPeriodEntity(datalink.TableID)) {
                    break;
                }
            }
            if (datalink == null) {
                throw new ROLDataException(string.Format("未查询到任务{0}对应的时期主控实体", taskDefine.Title));
            }
            return datalink;
        }

        /// <summary>
        /// 从业务主键中查询出任务<paramref name="taskId"/>的DW表中的单位类型指标
        /// </summary>
        /// <param name="bizKeyFieldDefine">DW表中的业务主键</param>
        /// <param name="tableCode">表代码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="rolContext">rol框架环境上下文</param>
        /// <returns>单位指标所在的位置</returns>
        /// <exception cref="ArgumentNullException"><paramref name="bizKeyFieldDefine"/>为空</exception>
        /// <exception cref="ROLDataException">无法查询到存储表{0}主键中的非时期主控实体指标</exception>
        public static FieldDefine GetDwEntityField(FieldDefine[] bizKeyFieldDefine, string tableCode, int taskId, string dataAreaCode, IContext rolContext) {
            // Returns the first business-key field, in array order, whose reference chain reaches
            // the DW table's DWZDM field. tableCode appears only in the error message. If no key
            // field matches, ROLDataException is thrown.
            if (bizKeyFieldDefine == null) {
                throw new ArgumentNullException("bizKeyFieldDefine");
            }
            if (rolContext == null) {
                throw new ArgumentNullException("rolContext");
            }

            // The DWZDM field is resolved once for the task, and then each key is checked against
            // it.
            FieldDefine DwDwzdmField = GetDwDwzdmFieldDefine(taskId, rolContext);
            foreach (FieldDefine fieldDefine in bizKeyFieldDefine) {
                if (IsFieldReferDwDwzdm(fieldDefine, DwDwzdmField)) {
                    return fieldDefine;
                }
            }
            throw new ROLDataException(string.Format("无法查询到存储表{0}主键中的非时期主控实体指标", tableCode));
        }

        /// <summary>
        /// 查询Dw表的主键中的代理编码指标
        /// </summary>
        /// <param name="tableCode">DW表的代码</param>
        /// <returns>Dw表的主键中的代理编码指标</returns>
        public static FieldDefine GetDwzdmFieldInBizkey(string tableCode) {
            // Delegates to DataInputCommon. The result and any errors are exactly those of that
            // method.
            return DataInputCommon.GetDwzdmFieldInBizkey(tableCode);
        }

        /// <summary>
        /// 查询Dw表的主键中的代理编码指标
        /// </summary>
        /// <param name="tableDefine">DW表的定义</param>
        /// <returns>Dw表的主键中的代理编码指标</returns>
        public static FieldDefine GetDwzdmFieldInBizkey(TableDefine tableDefine) {
            return DataInputCommon.GetDwzdmFieldInBizkey(tableDefine);
        }

        /// <summary>
        /// 获取读取的实体表中所有主方案的数据
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="rolContext">rol框架环境上下文</param>
        /// <returns>选择的树形结构视图中的数据</returns>
        public static IEntityTable GetEntityTableWithAllRow(int taskId, IContext rolContext) {
            // Queries the task's first non-period master entity view with an empty master key set,
            // the LARGECOUNT load mode and row filtering by the user's authority, and without
            // loading entity CSS. The returned IEntityTable is disposable, and the caller must
            // dispose it, as other code here does with using.
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskId, rolContext);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            entityQuery.LoadEntityCss = false;
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.LARGECOUNT;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = entityViewDefine;
            return entityQuery.ExecuteReader(rolContext);
        }

        /// <summary>
        /// 根据传入期间获取期间开始时间。
        /// </summary>
        /// <param name="period">时期。</param>
        /// <param name="taskId">任务Id。</param>
        /// <returns>时期开始日期。</returns>
        public static DateTime GetPeriodBeginDay(string period, int taskId) {
            // The DateTime.Now value is replaced straight away by the StartDate of the task's
            // period duration definition for the given period string.
            DateTime beginDate = DateTime.Now;
            beginDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).StartDate;
            return beginDate;
        }
    }
}
