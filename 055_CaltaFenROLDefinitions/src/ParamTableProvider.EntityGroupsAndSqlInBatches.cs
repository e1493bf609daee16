/*
 * Creates a table keyed by GID, a link table keyed by GROUPID plus ENTITYKEY, and a sequence, and
 * provides helpers that split long IN lists into OR-joined batches of 1000. Each creator first
 * checks whether the object already exists and returns if it does, so calling it again does
 * nothing. The table creators build a dictionary of FieldItem column definitions keyed by column
 * name and pass it to DboManager.CreateTable. They then join the IsKey columns into a
 * comma-separated list and add it as a primary key constraint named by GetParmaryKeyName. The two
 * static helpers share no state and format each batch through a caller-supplied template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library;
using System.Runtime.Remoting;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数服务处理相关类
    /// </summary>
    public partial class ParamTableProvider
    {
        #region 创建表
        /// <summary>
        /// 创建表[{op}ENTITYGROUP]
        /// </summary>
        /// <param name="tableName"></param>
        private void Create_SYS_ENTITYGROUP(string tableName)
        {
            // Only the table name is checked, so an existing table with different columns is left
            // as it is.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            // Keys are ColumnDbName, so a repeated column name would make Dictionary.Add throw
            // ArgumentException.
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            // GID is the only column here with IsKey set, so the primary key built below is on GID
            // alone.
            var GID = new FieldItem()
            {
                ColumnDbName = "GID",
                ColumnName = "键值",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true,
                IsUnique = true
            };
            dictionary.Add(GID.ColumnDbName, GID);
            var GNAME = new FieldItem()
            {
                ColumnDbName = "GNAME",
                ColumnName = "分组名称",
                DbDataType = DataType.VarChar,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(GNAME.ColumnDbName, GNAME);
            var GDESCRIPTION = new FieldItem()
            {
                ColumnDbName = "GDESCRIPTION",
                ColumnName = "分组描述",
                DbDataType = DataType.VarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(GDESCRIPTION.ColumnDbName, GDESCRIPTION);
            // PARENTID has the same precision and scale as GID (10,0) but allows nulls, so a row
            // may leave it empty.
            var PARENTID = new FieldItem()
            {
                ColumnDbName = "PARENTID",
                ColumnName = "上级分组",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(PARENTID.ColumnDbName, PARENTID);

            // Precision 1 with scale 0 limits ISAUTO to a single digit.
            var ISAUTO = new FieldItem()
            {
                ColumnDbName = "ISAUTO",
                ColumnName = "是否自动分组",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 1,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(ISAUTO.ColumnDbName, ISAUTO);

            var FILTEREXP = new FieldItem()
            {
                ColumnDbName = "FILTEREXP",
                ColumnName = "匹配公式",
                DbDataType = DataType.VarChar,
                ColumnSize = 4000,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(FILTEREXP.ColumnDbName, FILTEREXP);

            var ENTITYTABLE = new FieldItem()
            {
                ColumnDbName = "ENTITYTABLE",
                ColumnName = "实体表ID",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(ENTITYTABLE.ColumnDbName, ENTITYTABLE);

            var ENTITYVIEW = new FieldItem()
            {
                ColumnDbName = "ENTITYVIEW",
                ColumnName = "实体视图ID",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(ENTITYVIEW.ColumnDbName, ENTITYVIEW);

            // GORDER is VarChar(10), so any sort on this column is textual: "10" comes before "9".
            var GORDER = new FieldItem()
            {
                ColumnDbName = "GORDER",
                ColumnName = "顺序号",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(GORDER.ColumnDbName, GORDER);

            var SERVERCODE = new FieldItem()
            {
                ColumnDbName = "SERVERCODE",
                ColumnName = "服务器标示",
                DbDataType = DataType.VarChar,
                ColumnSize = 10,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(SERVERCODE.ColumnDbName, SERVERCODE);

            var UPDATETIME = new FieldItem()
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "时间戳",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(UPDATETIME.ColumnDbName, UPDATETIME);
            // The catch rethrows with a bare throw, which keeps the stack trace, so this block
            // behaves as if there were no catch.
            try
            {
                // If CreateTable succeeds and AddConstraint then fails, the table stays without a
                // key. The next call returns at the existence check, so the constraint is not
                // added then either.
                DboManager.CreateTable(tableName, dictionary);
                var describe = new TableDescribe();
                describe.Name = tableName;

                // Collects the IsKey columns. Here that is only GID, so keyStr becomes "GID".
                List<string> keys = new List<string>();
                foreach (var kv in dictionary)
                {
                    if (kv.Value.IsKey)
                    {
                        keys.Add(kv.Value.ColumnDbName);
                    }
                }
                string keyStr = string.Join(",", keys.ToArray());

                // If no column were marked IsKey, keyStr would be empty and no constraint would be
                // added.
                if (!string.IsNullOrEmpty(keyStr))
                {
                    DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, describe, keyStr);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 创建表[{op}ENTITYGROUPLINK]
        /// </summary>
        /// <param name="tableName"></param>
        private void CreateTable_SYS_ENTITYGROUPLINK(string tableName)
        {
            // Same early return as the other table creator: only the name is compared.
            if (DboManager.TableExsist(tableName))
            {
                return;
            }
            Dictionary<string, FieldItem> dictionary = new Dictionary<string, FieldItem>();
            // GROUPID and ENTITYKEY both set IsKey, so they form a composite primary key and each
            // pair can appear only once.
            var GROUPID = new FieldItem()
            {
                ColumnDbName = "GROUPID",
                ColumnName = "分组ID",
                DbDataType = DataType.Decimal,
                ColumnSize = 0,
                NumericPrecision = 10,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            dictionary.Add(GROUPID.ColumnDbName, GROUPID);

            var ENTITYKEY = new FieldItem()
            {
                ColumnDbName = "ENTITYKEY",
                ColumnName = "实体key",
                DbDataType = DataType.VarChar,
                ColumnSize = 200,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            dictionary.Add(ENTITYKEY.ColumnDbName, ENTITYKEY);

            var UPDATETIME = new FieldItem()
            {
                ColumnDbName = "UPDATETIME",
                ColumnName = "时间戳",
                DbDataType = DataType.DateTime,
                ColumnSize = 0,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            dictionary.Add(UPDATETIME.ColumnDbName, UPDATETIME);

            DboManager.CreateTable(tableName, dictionary);
            var describe = new TableDescribe() { Name = tableName };
            // Builds the key list with a trailing comma, for example "GROUPID,ENTITYKEY,", which
            // TrimEnd removes before the constraint is added.
            string key = "";//主键

            foreach (var kv in dictionary)
            {
                if (kv.Value.IsKey)
                {
                    key += kv.Value.ColumnDbName + ",";
                }
            }

            if (!string.IsNullOrEmpty(key))
            {
                // TrimEnd strips every trailing comma, which turns "GROUPID,ENTITYKEY," into
                // "GROUPID,ENTITYKEY".
                DboManager.AddConstraint(GetParmaryKeyName(tableName), ConstraintType.PrimaryKey, describe, key.TrimEnd(new char[] { ',' }));
            }
        }
        #endregion

        #region 创建系列
        /// <summary>
        /// 创建系列
        /// </summary>
        private void Create_SEQ_SYS_ENTITYGROUP()
        {
            // Only Name is set; every other SequenceDescribe property keeps its default for
            // CreateSequence.
            SequenceDescribe SeqENTITYGROUP = new SequenceDescribe();
            SeqENTITYGROUP.Name = "SEQ_SYS_ENTITYGROUP";
            // The existence check is by name and by DataBaseObjectType.Sequence, so a non-sequence
            // object with this name does not stop creation here.
            if (DboManager.ObjectExsist(SeqENTITYGROUP.Name, DataBaseObjectType.Sequence))
            {
                return;
            }
            DboManager.CreateSequence(SeqENTITYGROUP);
        }
        #endregion

        #region 公共处理

        /// <summary>
        /// 处理参数构造的特大sql. 通过分批 替换in(1,2,3,4,5,...x)为(in(1,2,3,4 ... 999 ) or in(1000,....x))防止达到sql长度上限
        /// </summary>
        /// <typeparam name="T">表达式构造用的值对象类型</typeparam>
        /// <param name="objID">表达式构造用的值最象数组</param>
        /// <param name="expFormat">表达式模板</param>
        /// <returns></returns>
        public static string HandlerSQLINExpReachMaxSize<T>(T[] objID, string expFormat)
        {
            // The result starts with three spaces, so it can be appended right after a keyword
            // such as WHERE.
            string str = "   ";
            int maxLength = 1000;
            // Ceiling division: 2500 items give (2499/1000)+1 = 3 batches covering indexes 0-999,
            // 1000-1999 and 2000-2499. An empty array gives (-1/1000)+1 = 1 batch with no items,
            // because C# integer division truncates toward zero. A null array throws when Length
            // is read.
            int batchParts = ((objID.Length - 1) / maxLength) + 1;
            string[] whereArray = new string[batchParts];
            for (int i = 1; i <= batchParts; i++)
            {
                int startIndex = (i - 1) * maxLength;
                // Clamps the last batch. With 2500 items, batch 3 would end at 3000, so endIndex
                // becomes 2500.
                int endIndex = (maxLength * i) > objID.Length ? objID.Length : (maxLength * i);
                string[] objStrIDs = new string[endIndex - startIndex];
                int index = 0;
                for (int j = startIndex; j < endIndex; j++)
                {
                    // Each value goes in through ToString with no quoting, so this overload suits
                    // numeric ids. A null element throws NullReferenceException.
                    objStrIDs[index++] = objID[j].ToString();
                }
                // expFormat must contain {0}, for example "ID in ({0})". Any literal braces must
                // be doubled or string.Format throws FormatException. For an empty array this
                // produces "ID in ()".
                whereArray[i - 1] = string.Format(expFormat, string.Join(",", objStrIDs));
            }
            // The batches are joined with " or " and no outer parentheses are added, so how the
            // result combines with AND depends on how the caller wraps it.
            str += string.Join(" or ", whereArray);
            return str;
        }

        /// <summary>
        /// 处理参数构造的特大sql. 通过分批 替换in(1,2,3,4,5,...x)为(in(1,2,3,4 ... 999 ) or in(1000,....x))防止达到sql长度上限
        /// </summary>
        /// <typeparam name="T">表达式构造用的值对象类型</typeparam>
        /// <param name="objID">表达式构造用的值最象数组</param>
        /// <param name="expFormat">表达式模板</param>
        /// <returns></returns>
        public static string HandlerSQLINExpReachMaxSize<T>(T[] objID, string expFormat, string str)
        {
            // Uses the same batching as the overload above; only the way each value is written
            // differs.
            string sqlExp = "   ";
            int maxLength = 1000;
            int batchParts = ((objID.Length - 1) / maxLength) + 1;
            string[] whereArray = new string[batchParts];
            for (int i = 1; i <= batchParts; i++)
            {
                int startIndex = (i - 1) * maxLength;
                int endIndex = (maxLength * i) > objID.Length ? objID.Length : (maxLength * i);
                string[] objStrIDs = new string[endIndex - startIndex];
                int index = 0;
                for (int j = startIndex; j < endIndex; j++)
                {
                    string value = objID[j].ToString();
                    // str acts as the quote character, and each occurrence inside a value is
                    // doubled. With str "'", O'Brien becomes O''Brien.
                    if (!string.IsNullOrEmpty(str))
                    {
                        value = value.Replace(str, str + str);
                    }
                    // Wraps the value in str on both sides, giving 'O''Brien'. When str is null or
                    // empty, string.Format writes nothing around the value, so it goes in
                    // unquoted.
                    objStrIDs[index++] = string.Format("{0}{1}{0}", str, value);
                }
                whereArray[i - 1] = string.Format(expFormat, string.Join(",", objStrIDs));
            }
            // As in the other overload, the result has three leading spaces and batches joined by
            // " or " with no outer parentheses.
            sqlExp += string.Join(" or ", whereArray);
            return sqlExp;
        }
        #endregion
    }
}
