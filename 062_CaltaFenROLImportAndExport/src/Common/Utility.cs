/*
 * Gathers the shared constants and static conversion helpers used by import and export: XML
 * element and attribute names, separators, date masks for Oracle and MySQL, and batch limits. The
 * conversion methods translate between the field type enum, the data type enum, plain integer
 * codes and ADO.NET DbType. These mappings are not symmetric, so a value taken through two of them
 * can land on a different type. Field lists come from DboManager and are matched by column name to
 * business field definitions, keeping the system table's column order. GenInSertSql turns a field
 * list into a parameterised insert statement whose value syntax depends on the current database
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Framework.Common;
using CaltaFen.Library.DAO;
using static CaltaFen.Nep.AppUtils;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ImportAndExport.Common;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class Utility
    {
        #region 常量
        //分隔符
        public const string _SplitChar = "09";//分隔符
        //字段结束符
        public const string _EncloseChar ="'" ;
        //日期格式
        public const string _DataFormatChar = "yyyyMMddHHmmss";//日期格式
        //编码
        public const string _EncodingChar = "UTF-8";//编码
        //校验
        public const string _IsErrorCheckChar = "0";//校验

        /// <summary>
        /// This field is static but not readonly, so an assignment anywhere changes the value every
        /// later reader sees.
        /// </summary>
        public static DateTime DefaultDateTime = new DateTime(1900,1,1,0,0,0);
        //对xml中的字符进行转译
        public const string _PrimarySplit = ";";
        public const string _ReplaceChar0 = "&*%;";
        public const string _ReplaceChar1 = "&#$;";//4d3
        public const string _ReplaceChar2 = "@~^";//5b5
        public const string _ReplaceChar3 = "0x24";//5b5

        //行分隔符
        public const string _SplitValueChar = "\r\n";
        public const string _SplitKeyValue = "&:";

        //xml节点
        public const string XML_Root = "compdatas";
        public const string _XmlRoot = "root";
        public const string _PR = "period";
        public const string _TS = "taskSign";
        public const string _SP = "split";
        public const string _EN = "enclose";
        public const string _DF = "dateFormat";
        public const string _EC = "IsErrorCheck";
        public const string _ED = "encoding";
        public const string _ParentTable = "tables";
        public const string _NodePrimary = "primarySplit";//主数据标识
        public const string _DbTableName = "dbTableName";
        public const string _DN = "dataName";//表中文名
        public const string _DTN = "dbTempTableName";//数据库临时表名
        public const string _Primary = "primary";//主数据
        public const string _V = "v";//描述
        public const string _L = "l";//表标识
        public const string _T = "t";//行标识
        public const string _DBF = "dbf";//判断当前字段是否为DBF，时间，字符串需要重新定义一个类型
        public const string _N = "N";//编码方式
        public const string _TY = "T";//类型
        public const string _U = "U";//传递单位
        public const string _ID = "ID";//传递单位
        public const string _Kye = "Key";//数量级
        public const string _P = "P";//周期类型
        public const string _S = "S";//当前字段对应的url中的字段
        public const string _FD = "fd";//列
        public const string _SYN = "SYN";//同步

        public const string _PV = "PV";//数据类型
        public const string _I = "I";//是否导入

        public const string _FN = "FN";
        public const string _TN = "TN";
        public const string _D = "D";
        public const string _B = "B";

        public const string _WHERESQL = "_WHERESQL";//WHERE
        public const string _ENTITYSQL = "_ENTITYSQL";
        public const string _IsEnumOrPeriod = "_IsEnumOrPeriod";
        public const string _IsTaltalix = "_IsTaltalix";
        public const string _ISCFS = "_ISCFS";//是否需要校验表状态
        //需要额外在tables中增加errID和errInfo
        public const string _Err = "Err";


        public const string _Item = "Item";//GetTranInfo的结果转化成fieldlist的二级分割符
        public const string _SplitLine = "\\";// /n/r独立写要计算行偏移量
        #endregion

        #region dateformat

        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";//日期格式
        /// <summary>
        /// This is the Oracle date mask. GenInSertSql writes the same mask as a literal instead of
        /// reading this constant, so editing it here does not alter the generated insert
        /// statements.
        /// </summary>
        public const string DBDateFormat = "yyyy-mm-dd hh24:mi:ss";

        /// <summary>
        /// This is the MySQL counterpart of DBDateFormat; GenInSertSql likewise spells this mask
        /// inline inside str_to_date.
        /// </summary>
        public const string mysqlDBDateFormat = "%Y-%m-%d %H:%i:%s";//日期格式
        
        public const string mysqlDBTimeStamp = "%d-%m-%Y %H:%i:%s";//日期格式

        public const string TimeStampFormat = "dd-MM-yyyy HH:mm:ss";//时间格式
        public const string DBTimeStampFormat = "DD-MM-YYYY HH24:MI:SS";//数据库的时间日期格式

        /// <summary>
        /// GenInSertSql uses this name to wrap Oracle date and time parameters.
        /// </summary>
        public const string DBTodate = "to_date";//数据库的转换时间的函数名
        public const string DBToChar = "to_char";//数据库的修改为时间日期格式字符串的函数名

        public const string mysqlDBToChar = "date_format";
        /// <summary>
        /// GenInSertSql writes str_to_date as a literal rather than using this constant.
        /// </summary>
        public const string mysqlDBTodate = "str_to_date";

        #endregion

        public const string SetStr = "=:";
        public const int DBParaMaxCount = 500;//每次批量多少条插入数据库
        public const int MaxCountPost = 2999;//服务端接受的条数 最大限制数一时无法找到 临时以数组的大小为个数
        public const int MaxStrReaderLength = 50000;

        #region 转换字段类型
        /// <summary>
        /// 转换字段类型
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static DataType FieldTypeToDataType(FieldType fieldType)
        {
            // SMALLINT becomes Boolean and TIMESTAMP becomes Binary here, whereas
            // FieldTypeToDbType gives Int32 and String for them. For example, SMALLINT taken
            // through this method and then DataTypeToDb ends as DbType.Boolean, not Int32.
            // FieldType.Boolean and any other unlisted value fall through to Other.
            switch (fieldType)
            {
                case FieldType.DATE:
                    return DataType.Date;
                case FieldType.DATETIME:
                    return DataType.Timestamp;
                case FieldType.BINARY:
                    return DataType.Binary;
                case FieldType.FLOAT:
                case FieldType.DECIMAL:
                    return DataType.Double;
                case FieldType.UniqueIdentifier:
                    // A unique identifier is carried as Blob, which DataTypeToDb turns into
                    // DbType.Binary, while FieldTypeToDbType gives Guid for the same field type.
                    return DataType.Blob;
                case FieldType.INT:
                    return DataType.Int;
                case FieldType.SMALLINT:
                    return DataType.Boolean;
                case FieldType.TEXT:
                    return DataType.LongVarcchar;
                case FieldType.NVARCHAR:
                    return DataType.Varchar;
                case FieldType.TIMESTAMP:
                    return DataType.Binary;
                case FieldType.TIME:
                    return DataType.Time;
                default:
                    return DataType.Other;  
            }
        }
        /// <summary>
        /// 转换字段类型
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static DbType FieldTypeToDbType(FieldType fieldType)
        {
            // TIME shares DATETIME's DbType. TIMESTAMP, FieldType.Boolean and any unlisted value
            // reach the default and become String, which is also what the NVARCHAR/TEXT case
            // returns.
            switch (fieldType)
            {
                case FieldType.DATE:
                    return  System.Data.DbType.Date;
                case FieldType.DATETIME:
                case FieldType.TIME:
                    return System.Data.DbType.DateTime;
                case FieldType.BINARY:
                    return  System.Data.DbType.Binary;
                case FieldType.FLOAT:
                case FieldType.DECIMAL:
                    return System.Data.DbType.Double;
                case FieldType.UniqueIdentifier:
                    return System.Data.DbType.Guid;
                case FieldType.INT:                    
                case FieldType.SMALLINT:
                    return System.Data.DbType.Int32;                                 
                case FieldType.NVARCHAR:
                case FieldType.TEXT:
                    return System.Data.DbType.String;
                default:
                    return System.Data.DbType.String;
            }
        }

        /// <summary>
        /// Returns null when DboManager has no fields for the table. Otherwise it returns the
        /// column items in the order the returned key/value pairs enumerate, with the keys dropped.
        /// GetTableFields is called a second time for the conversion, so the list comes from that
        /// later call.
        /// </summary>
        public static IList<FieldItem> GetSortedFieldsInSysTable(string tableName)
        {
            var infos = DboManager.GetTableFields(tableName);
            if (infos != null)
            {
                return ConvertCollection(DboManager.GetTableFields(tableName)).ToList();
            }
            return null;
        }
         /// <summary>
         /// Copies only the values into a new list, keeping enumeration order. A null sequence
         /// gives null rather than an empty list; an empty sequence gives an empty list.
         /// </summary>
         public static ICollection<FieldItem> ConvertCollection(IEnumerable<KeyValuePair<string, FieldItem>>  enumlist)
        {

            if (enumlist == null)
            {
                return null;
            }
            ICollection<FieldItem> collections = new List<FieldItem>();
            foreach (var item in enumlist)
            {
                collections.Add(item.Value);
            }
            return collections;

        }

        /// <summary>
        /// Pairs each system-table column with the business field whose FieldName equals its
        /// ColumnDbName, so the result follows the system table's column order. Example: system
        /// columns A, B, C and business fields C, A give [A, C]; B has no match and is skipped.
        /// Business fields with no matching column are left out, and an unknown table code gives an
        /// empty list.
        /// </summary>
        public static IList<FieldDefine> GetSortedFieldsInBusTable(string tableName)
        {
            IList<FieldItem> fieldItems = ConvertCollection(DboManager.GetTableFields(tableName)).ToList();
            List<FieldDefine> fieldDefineList = new List<FieldDefine>();
            IDataDefinitionsManager _manger = DataDefinitionsManagerFactory.NewInstance();  
            IDataDefinitionsRuntimeController _controller = _manger.GetRuntimeController(); 
            
            TableDefine table = _controller.QueryTableDefineByCode(tableName);
            if (table != null)
            {
                // All fields of the matched table are copied into a working list that shrinks as
                // matches are taken from it.
                List<FieldDefine> busFieldDefineList = _controller.GetAllFieldsInTable(table.ID).ToList();
                for (int i = 0; i < fieldItems.Count; i++)
                {
                    for (int j = 0; j < busFieldDefineList.Count; j++)
                    {
                        if (fieldItems[i].ColumnDbName == busFieldDefineList[j].FieldName)
                        {
                            fieldDefineList.Add(busFieldDefineList[j]);
                            // Removing a matched definition lets it pair with only one column,
                            // even when two columns share a name, and later searches scan fewer
                            // items.
                            busFieldDefineList.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            return fieldDefineList;
        }
        #endregion

        #region 获取路径
        /// <summary>
        /// 获取xml的tables节点的路径
        /// </summary>
        /// <returns></returns>
        public static string GetTablesPath()
        {
            // The path is built from _ParentTable: //root//tables selects tables elements at any
            // depth below any root element. GetSNPath builds the SYN path the same way.
            return "//root//" + _ParentTable;
        }
        /// <summary>
        /// 获取xml的Sn节点的路径
        /// </summary>
        /// <returns></returns>
        public static string GetSNPath()
        {
            return "//root//" + _SYN;
        }
        #endregion

        #region int和固定类型转换
        /// <summary>
        /// Maps an integer back to the DataType member with that value; 0 also maps to Varchar, and
        /// any integer with no listed member becomes Other. Because C# rejects duplicate case
        /// labels, no listed member can itself have the value 0.
        /// </summary>
        public static DataType IntToDataType(int type)
        {
            switch (type)
            {
                case (int)DataType.Boolean:
                    return DataType.Boolean;
                case (int)DataType.Double:
                    return DataType.Double;
                case (int)DataType.Decimal:
                    return DataType.Decimal;
                case (int)DataType.Int:
                    return DataType.Int;
                case (int)DataType.LongVarcchar:
                    return DataType.LongVarcchar;
                case (int)DataType.Binary:
                    return DataType.Binary;
                case (int)DataType.Blob:
                    return DataType.Blob;
                case (int)DataType.Time:
                    return DataType.Time;
                case (int)DataType.Date:
                    return DataType.Date;
                case (int)DataType.Timestamp:
                    return DataType.Timestamp;
                case 0:
                case (int)DataType.Varchar:
                    return DataType.Varchar;
                default:
                    return DataType.Other;
            }
        }

        /// <summary>
        /// Uses fixed numeric codes rather than enum values, and only 0 to 9 and 16 to 18 are
        /// mapped. For example, 7 gives UniqueIdentifier and 17 gives TIMESTAMP, while 10 to 15,
        /// negatives and anything else fall back to NVARCHAR.
        /// </summary>
        public static FieldType IntToFieldType(int type)
        {
            switch (type)
            {
                case 0:
                    return FieldType.Boolean;
                case 1:
                    return FieldType.DECIMAL;
                case 2:
                    return FieldType.NVARCHAR;
                case 3:
                    return FieldType.INT;
                case 4:
                    return FieldType.SMALLINT;
                case 5:
                    return FieldType.DATE;
                case 6:
                    return FieldType.DATETIME;
                case 7:
                    return FieldType.UniqueIdentifier;
                case 8:
                    return FieldType.FLOAT;
                case 9:
                    return FieldType.TIME;
                case 16:
                    return FieldType.TEXT;
                case 17:
                    return FieldType.TIMESTAMP;
                case 18:
                    return FieldType.BINARY;
                default:                    
                    return FieldType.NVARCHAR;
            }
        }
        #endregion

        #region 生成插入sql     
        #region 供流导入使用的sql拼接
        /// <summary>
        /// 供流导入使用的sql拼接
        /// </summary>
        /// <returns></returns>
        public static StringBuilder GenInSertSql(IList<FieldItem> fieldDefines, string tableode, bool isFloatTableAndNeedAutoIncrementOrder)
        {
            // Returns null for a null or empty field list, so callers must test the result before
            // use.
            if (Equals(fieldDefines, null) || fieldDefines.Count < 1)
                return null;
            StringBuilder stringBuilder = new StringBuilder();

            // The value syntax depends on the current DAO's database type: Oracle uses :name
            // parameters and MySQL uses ?name. For any other type no value expressions are
            // written, only the commas and the closing bracket.
            DatabaseType databaseType = CurrentContext.Dao.DatabaseType;
            // Example on Oracle with table T, columns A (Varchar) and B (Date), and the flag off:
            // insert into T(A,B )  values(:A,to_date(:B,'yyyy-mm-dd hh24:mi:ss') ) .
            stringBuilder.Append(string.Format("insert into {0}(", tableode));
            // With this flag the statement keeps literal {0} and {1} markers ahead of the first
            // column and the first value. The caller must fill them with string.Format before
            // running the statement.
            if (isFloatTableAndNeedAutoIncrementOrder)
            {
                stringBuilder.Append("{0},");
            }
            for (int count = 0; count < fieldDefines.Count; count++)
            {
                stringBuilder.Append(fieldDefines[count].ColumnDbName);
                // The last column closes the column list instead of adding a comma, so no trailing
                // comma is left.
                if (count + 1 < fieldDefines.Count)
                {
                    stringBuilder.Append(",");
                }
                else
                {
                    stringBuilder.Append(" ) ");
                }
            }
            stringBuilder.Append(" values(");
            if (isFloatTableAndNeedAutoIncrementOrder)
            {
                stringBuilder.Append("{1},");
            }
            for (int count = 0; count < fieldDefines.Count; count++)
            {
                if (databaseType == DatabaseType.Oracle)
                {
                    // Date, Timestamp and Time values are sent as text and converted in SQL; every
                    // other type binds its parameter directly.
                    if (fieldDefines[count].DbDataType != DataType.Timestamp && fieldDefines[count].DbDataType != DataType.Date && fieldDefines[count].DbDataType != DataType.Time)
                    {
                        stringBuilder.Append(":" + fieldDefines[count].ColumnDbName);
                    }
                    else
                    {
                        if (fieldDefines[count].DbDataType == DataType.Timestamp || fieldDefines[count].DbDataType == DataType.Date)
                        {
                            stringBuilder.Append(DBTodate + "(:" + fieldDefines[count].ColumnDbName + ",'yyyy-mm-dd hh24:mi:ss')");
                        }
                        else if (fieldDefines[count].DbDataType == DataType.Time)
                        {
                            // Time uses the same full date-time mask as Date and Timestamp.
                            stringBuilder.Append(DBTodate + "(:" + fieldDefines[count].ColumnDbName + ",'yyyy-mm-dd hh24:mi:ss')");
                        }
                    }
                }
                //支持mysql数据库
                else if (databaseType == DatabaseType.MySql)
                {
                    if (fieldDefines[count].DbDataType != DataType.Timestamp && fieldDefines[count].DbDataType != DataType.Date && fieldDefines[count].DbDataType != DataType.Time)
                    {
                        stringBuilder.Append("?" + fieldDefines[count].ColumnDbName);
                    }
                    else
                    {
                        // All three temporal types get the same str_to_date mask.
                        if (fieldDefines[count].DbDataType == DataType.Timestamp)
                        {                          
                            stringBuilder.Append("str_to_date(?" + fieldDefines[count].ColumnDbName + ",'%Y-%m-%d %H:%i:%s')");
                        }
                        else if (fieldDefines[count].DbDataType == DataType.Time)
                        {
                            stringBuilder.Append("str_to_date(?" + fieldDefines[count].ColumnDbName + ",'%Y-%m-%d %H:%i:%s')");
                        }
                        else if (fieldDefines[count].DbDataType == DataType.Date)
                        {
                            stringBuilder.Append("str_to_date(?" + fieldDefines[count].ColumnDbName + ",'%Y-%m-%d %H:%i:%s')");
                        }
                    }
                }

                if (count + 1 < fieldDefines.Count)
                {
                    stringBuilder.Append(",");
                }
                else
                {
                    stringBuilder.Append(" ) ");
                }
            }

            return stringBuilder;
        }
        #endregion
        #endregion

        #region 分析类型
        /// <summary>
        /// 分析获取时候数值类型
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static bool NumberType(FieldType fieldType)
        {
            // FLOAT, DECIMAL, INT and SMALLINT count as numeric; FieldType.Boolean and the text,
            // date and binary types return false.
            Boolean flag = false;
            switch (fieldType)
            {

                case FieldType.FLOAT:
                case FieldType.DECIMAL:
                case FieldType.INT:
                case FieldType.SMALLINT:
                        flag = true;
                        break;
                default:
                    break;
            }

            return flag;
        }
        /// <summary>
        /// 获取是否为数字类型
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public static bool NumberType(DataType datatype)
        {
            // DataType.Boolean counts as numeric here, which keeps SMALLINT columns numeric on
            // both overloads, since FieldTypeToDataType maps them to Boolean.
            Boolean flag = false;
            switch (datatype)
            {
                case DataType.Int:
                case DataType.Double:
                case DataType.Decimal:
                case DataType.Boolean:
                    flag = true;
                    break;
                default:
                    break;
            }

            return flag;
        }
        #endregion

        #region null值转换
        /// <summary>
        /// 解析null值
        /// </summary>
        /// <param name="dataType"></param>
        public static object TranslateNull(DataType dataType)
        {
            // Gives the value to store for a missing field: DBNull for date, numeric, binary and
            // Boolean types. Varchar, LongVarcchar, Other and any unlisted type get an empty
            // string, so absent text becomes '' rather than NULL.
            switch (dataType)
            {
                case DataType.Timestamp:
                case DataType.Date:
                case DataType.Time:
                case DataType.Binary:
                case DataType.Decimal:
                case DataType.Double:
                case DataType.Blob:
                case DataType.Int:
                case DataType.Boolean:
                    return System.DBNull.Value;
                default:
                    return String.Empty;
            }
        } 
        #endregion

        /// <summary>
        /// DataType类型转化为DBCLASS的类型
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DbType DataTypeToDb(DataType dt)
        {
            // Time and Timestamp both become DateTime while Date stays Date. Decimal is sent as
            // Double, and Other or any unlisted value becomes String.
            switch (dt)
            {
                case DataType.Timestamp:
                    return DbType.DateTime;
                case DataType.Date:
                    return DbType.Date;
                case DataType.Time:
                    return DbType.DateTime;
                case DataType.Boolean:
                    return DbType.Boolean;
                case DataType.LongVarcchar:
                    return DbType.String;
                case DataType.Binary:
                case DataType.Blob:
                    return DbType.Binary;
                case DataType.Double:
                case DataType.Decimal:
                    return DbType.Double;
                case DataType.Int:
                    return DbType.Int32;
                case DataType.Varchar:
                    return DbType.String;
                default:
                    return System.Data.DbType.String; ;
            }
        }
    }
}
