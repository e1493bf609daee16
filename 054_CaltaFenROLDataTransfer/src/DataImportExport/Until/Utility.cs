/*
 * Shared helpers for the data import/export code: constants for file extensions, CSV delimiters
 * and an Oracle-style date mask, plus static methods that build timestamped file names, validate
 * import and middle-database settings, look up table and form metadata through the runtime
 * definition controllers, and generate parameterized INSERT text. Mapping rewrites a loaded
 * Project in place, replacing third-party table and column codes with the codes given by the
 * mapping file, so any code that reads those codes sees the mapped values only after it has run.
 * None of the methods keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using System.IO;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class Utility
    {
        public const string STATUNIT = "";//统计单位
        public const string STATUNITNAME = "";
        public const int UNITTOTAL = 3;
        /// <summary>
        ///1表示不需要转换，默认都不需要转换
        /// </summary>
        public const int EXTERNAL = 1;
        /// <summary>
        /// csv字段分割符
        /// </summary>
        public const string SPLITSYM = ",";
        /// <summary>
        /// csv包括符
        /// </summary>
        public const string ENCLOSESYM = "\"\"";
        /// <summary>
        /// csv行分隔符
        /// </summary>
        public const string LINESYM = "\\r\\n";
        /// <summary>
        /// 时期格式
        /// </summary>
        public const string DATEFORMAT = "yyyy-mm-dd HH24:mi:ss";
        /// <summary>
        /// 文件夹目录分隔符
        /// </summary>
        public const string SPLITLINE = "\\";
        /// <summary>
        /// Extensions carry their leading dot because GetFormatFileName appends ext directly after
        /// the timestamp with no separator.
        /// </summary>
        public const string FileExt_XML = ".xml";
        public const string FileExt_CSV = ".csv";
        public const string DATABASELINK = "THIRDDATABASELINK";

        /// <summary>
        /// Builds code, an optional "-formCode", then "-" and DateTime.Now as 18 digits (year down
        /// to ten-thousandths of a second), then ext. For code "A01", formCode "F1" and ext ".csv"
        /// the result is "A01-F1-" plus those 18 digits plus ".csv"; a null or empty formCode drops
        /// its segment and its dash. Two calls within the same ten-thousandth of a second produce
        /// the same name.
        /// </summary>
        public static string GetFormatFileName(string code, string formCode, string ext)
        {
            var sb = new StringBuilder(code);
            if (!string.IsNullOrEmpty(formCode))
            {
                sb.Append("-").Append(formCode);
            }
            sb.Append("-").Append(String.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now)).Append(ext);
            return sb.ToString();
        }

        /// <summary>
        /// 验证中间库信息是否为空
        /// </summary>
        /// <param name="configInfo"></param>
        /// <exception cref="DataImportException" />
        public static void CheckMiddleInformation(ConfigInfo configInfo)
        {
            // Checks run in the order account, address, password, and the first empty value
            // throws, so only one missing setting is reported per call.
            if (string.IsNullOrEmpty(configInfo.UserName))
            {
                throw new DataImportException("中间库账号不能为空");
            }
            if (string.IsNullOrEmpty(configInfo.Ip))
            {
                throw new DataImportException("中间库地址不能为空");
            }
            if (string.IsNullOrEmpty(configInfo.PassWord))
            {
                throw new DataImportException("中间库密码不能为空");
            }
        }

        /// <summary>
        /// 验证必要参数是否已经存在
        /// </summary>
        /// <param name="context"><see cref="CaltaFen.Nep.IContext"/></param>
        /// <param name="importPara"><see cref="ImportPara"/></param>
        public static void CheckPara(CaltaFen.Nep.IContext context, ImportPara importPara)
        {
            // The context is stored on importPara before the remaining checks run, so it stays
            // assigned even when a later check throws.
            if (context != null)
            {
                importPara.Context = context;
            }
            else
            {
                throw new DataImportException("导入错误：上下文信息对象为空");
            }
            if (importPara == null)
            {
                throw new DataImportException("导入错误：导入参数为空");
            }
            var p = importPara.FilePath;
            // File.Exists also returns false for a null or empty path, so those cases report the
            // same missing-file error.
            if (!File.Exists(p))
            {
                throw new DataImportException("导入错误：导入格式文件不存在");
            }
            if (string.IsNullOrEmpty(importPara.Period))
            {
                throw new DataImportException("导入错误：所在时期不能为空");
            }
            if (string.IsNullOrEmpty(importPara.TaskId.ToString()))
            {
                throw new DataImportException("导入错误：所在任务不能为空");
            }

        }
        /// <summary>
        /// 取得tableCode对应的时期字段
        /// </summary>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        public static String GetFieldName_Sq(string tableCode)
        { 
            // Returns the period field name only for PeriodIndicator tables and an empty string
            // for any other table kind. Any exception on the way is swallowed and "SQ" is
            // returned, including the one raised when the lookup returns null and Kind is read
            // from it.
            try
            {
                var dataRunTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine tableDefine = dataRunTimeController.QueryTableDefineByCode(tableCode);
                if (tableDefine.Kind != TableKind.PeriodIndicator)
                {
                    return string.Empty;
                }
                var periodField = dataRunTimeController.QueryFieldDefine(tableDefine.PeriodFieldID);
                return periodField.FieldName;
            }
            catch (Exception)
            {
                return "SQ";

            }
        }
       

        /// <summary>
        /// 数据类型对应转换(只用于insert语句)
        /// </summary>
        /// <param name="dt"> <see cref="DjbDataType"/></param>
        /// <returns><see cref="System.Data.DbType"/></returns>
        public static DbType DataTypeToDb(DjbDataType dt)
        {
            // Several source types share one DbType, so this mapping cannot be reversed; guid goes
            // to Binary rather than a string type, and any member not listed falls through to
            // String.
            switch (dt)
            {
                case DjbDataType.dec:
                case DjbDataType.f:
                    return DbType.Double;
                case DjbDataType.n:
                    return DbType.Int32;
                case DjbDataType.b:
                case DjbDataType.guid:
                    return DbType.Binary;
                case DjbDataType.l:
                    return DbType.Boolean;
                case DjbDataType.text:
                case DjbDataType.v:
                    return DbType.String;
                case DjbDataType.date:
                    return DbType.Date;
                case DjbDataType.datetime:
                case DjbDataType.timeStamp:
                    return DbType.DateTime;
                default:
                    return DbType.String;
            }
        }

        /// <summary>
        /// 外部数据转换
        /// </summary>
        /// <param name="project"></param>
        public static void Mapping(Project project)
        {
            // Mapping rows are loaded once and reused for every table and column below. Each
            // lookup takes the first row whose ThirdTable, and ThirdField for columns, matches; a
            // code with no matching row is left unchanged.
            var mappingInfos = new MappingFile().Load("","");
            //mapping单位对应关系
            var unitcat = project.unitcat;
            if (unitcat != null)
            { 
                //表名转换
                var unitcatTableCode = unitcat.Code;
                var unitcatTableRes = mappingInfos.Where(m => m.ThirdTable == unitcatTableCode);
                if (unitcatTableRes.FirstOrDefault() != null)
                {
                    unitcat.Code =unitcatTableRes.FirstOrDefault().RoTable;
                }
                //字段转换
                foreach (var column in unitcat.Column)
                {
                    var unitcatColumnCode = column.Code;
                    // unitcat.Code has already been converted at this point, so field mapping rows
                    // are matched against the third-party table code.
                    var unitcatColumnRes = mappingInfos.Where(m => m.ThirdTable == unitcatTableCode && m.ThirdField == unitcatColumnCode);
                    if (unitcatColumnRes.FirstOrDefault() != null)
                    {
                        // For table X and column C, a row with ThirdTable X, ThirdField C and
                        // RoField R turns the column code into R; that row's RoTable is not used
                        // here.
                        column.Code = unitcatColumnRes.FirstOrDefault().RoField;
                    }
                }
            }

            //mapping基表和子表关系 
            var reports = project.report;
            // Each report is handled on its own: its base table and then each subtable go through
            // the same table-then-column renaming as the unit table.
            if (reports != null && reports.Count > 0)
            {
                foreach (CaltaFen.ROL.DataTransfer.DataImportExport.Until.Report report in reports)
                {
                    //表名转换
                    var baseTable = report.basetable;
                    // A report without a base table still has its subtables remapped.
                    if (baseTable != null)
                    {
                        var baseTableTableCode = baseTable.Code;
                        var baseTableRes = mappingInfos.Where(m => m.ThirdTable == baseTableTableCode);
                        if (baseTableRes.FirstOrDefault() != null)
                        {
                            baseTable.Code = baseTableRes.FirstOrDefault().RoTable;
                        }
                        //字段转换
                        foreach (var column in baseTable.Column)
                        {
                            var baseTableColumnCode = column.Code;
                            // Same as the unit table: columns are matched against the
                            // third-party base table code.
                            var baseTableColumnRes = mappingInfos.Where(m => m.ThirdTable == baseTableTableCode && m.ThirdField == baseTableColumnCode);
                            if (baseTableColumnRes.FirstOrDefault() != null)
                            {
                                column.Code = baseTableColumnRes.FirstOrDefault().RoField;
                            }
                        }
                    }
                    var subtables = report.subtable;
                    if (subtables != null && subtables.Count > 0)
                    {
                        foreach (var subtable in subtables)
                        {
                            //表名转换
                            var subtableTableCode = subtable.Code;
                            var subtableRes = mappingInfos.Where(m => m.ThirdTable == subtableTableCode);
                            if (subtableRes.FirstOrDefault() != null)
                            {
                                subtable.Code = subtableRes.FirstOrDefault().RoTable;
                            }
                            //字段转换
                            foreach (var column in subtable.Column)
                            {
                                var subTableColumnCode = column.Code;
                                // Columns are matched against the third-party subtable code.
                                var subTableColumnRes = mappingInfos.Where(m => m.ThirdTable == subtableTableCode && m.ThirdField == subTableColumnCode);
                                if (subTableColumnRes.FirstOrDefault() != null)
                                {
                                    column.Code = subTableColumnRes.FirstOrDefault().RoField;
                                }
                            }

                        }
                    }
                }
            }


        }

        /// <summary>
        /// 按照一定的格式生成对应的insert语句
        /// </summary>
        /// <param name="fieldDefines"> <see cref="CaltaFen.Library.DAO.FieldItem"/></param>
        /// <param name="tableode"></param>
        /// <returns></returns>
        public static System.Text.StringBuilder GenInSertSql(IList<FieldItem> fieldDefines, string tableode)
        {
            // Returns null, not an empty builder, for a null or empty field list, so callers must
            // check the result before using it.
            if (object.Equals(fieldDefines, null) || fieldDefines.Count < 1)
            {
                return null;
            }
            var sqlStr = new StringBuilder();
            // The table name and column names are written into the text as given, and each
            // column's ColumnDbName also serves as its parameter name.
            sqlStr.Append(string.Format("INSERT INTO {0}(", tableode));
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                sqlStr.Append(fieldDefines[i].ColumnDbName);
                // The last column closes the list with " ) " instead of a comma.
                if (i + 1 < fieldDefines.Count)
                {
                    sqlStr.Append(",");
                }
                else
                {
                    sqlStr.Append(" ) ");
                }
            }
            sqlStr.Append(" VALUES(");
            // Values follow the column order. For table T with string column A and Date column B,
            // the full text is "INSERT INTO T(A,B )  VALUES(:A,TO_DATE (:B,'yyyy-mm-dd
            // HH24:mi:ss') ) ".
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                // Date and DateTime columns are wrapped in TO_DATE with the same mask as
                // DATEFORMAT, so their values must be bound as text in that layout; every other
                // type, Binary included, is bound directly.
                if (fieldDefines[i].DbDataType != DataType.Date && fieldDefines[i].DbDataType != DataType.DateTime && fieldDefines[i].DbDataType != DataType.Binary)
                {
                    sqlStr.Append(":" + fieldDefines[i].ColumnDbName);
                }
                else if (fieldDefines[i].DbDataType == DataType.Date || fieldDefines[i].DbDataType == DataType.DateTime)
                {
                    //针对特殊类型的日期数据格式。例如clob类型，必须要用如下方式导入。
                    sqlStr.Append("TO_DATE (:" + fieldDefines[i].ColumnDbName + ",'yyyy-mm-dd HH24:mi:ss')");
                }
                else
                {
                    sqlStr.Append(":" + fieldDefines[i].ColumnDbName);
                }
                if (i + 1 < fieldDefines.Count)
                {
                    sqlStr.Append(",");
                }
                else
                {
                    sqlStr.Append(" ) ");
                }
            }
            return sqlStr;

        }

          /// <summary>
        /// 根据表单编号集合获取  表单编码
        /// </summary>
        /// <param name="formIds"></param>
        /// <returns></returns>
        public static List<string> GetFormCodes(IEnumerable<int> formIds)
        {

            // Ids are looked up one at a time, and ids with no form define are skipped. The result
            // can therefore be shorter than formIds and no longer line up with it by index, though
            // the codes that remain keep the input order.
            var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var lists = new List<string>();
            foreach (var formId in formIds)
            {
                var formDefine = runtimeController.QueryFormById(formId);
                if (formDefine != null)
                {
                    lists.Add(formDefine.Code);
                }                
            }
            return lists;
        }

    }
}
