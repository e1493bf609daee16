/*
 * Moves table rows, sequences and key/index definitions between the database and flat text files,
 * and reads the XML configuration that lists those files. Export methods query Oracle or MySQL and
 * write one tab-separated UTF-16 line per row. LOB columns go as Base64 into a second, spec file
 * that stays line-for-line in step with the main file. Import entry points pick the files from
 * config nodes, delete target rows, check the file's column list against the table, then insert
 * either in 3000-row bulk batches or row by row when a spec file exists. The private
 * Import_TableData overloads fill the shared _Contexinfo before the insert helpers read it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CaltaFen.ROL.ImportAndExport.Interface;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Library.DAO.DataBase;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ImportAndExport.Common
{
       /// <summary>
    /// 导入导出Contex
    /// </summary>
    public class TableImportExport
    {
        #region 成员变量

        /// <summary>
        /// 当前任务所用数据表信息
        /// </summary>
        private ContexInfo _contexinfo;

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public TableImportExport()
        {
            // Both names are read once, at construction. The export later compares them
            // case-insensitively with the table being exported, and a match gets its TD_NEED_SYNC
            // values rewritten on the way out.
            TABLEDEFINE = ParamTableProvider.GetTableName(ParamTableType.TableDefine, ParamType.Current);
            DES_TABLEDEFINE = ParamTableProvider.GetTableName(ParamTableType.TableDefine, ParamType.Optional);
        }

        #region 属性【TableDefine表名，DES_TableDefine表名】

        /// <summary>
        /// 表定义表名
        /// </summary>
        public string TABLEDEFINE { get; set; }


        /// <summary>
        /// 方案表定义表名
        /// </summary>
        public string DES_TABLEDEFINE { get; set; }


        #endregion


        /// <summary>
        /// 导入导出共用通道
        /// </summary>
        public ContexInfo _Contexinfo
        {
            // This is shared state between calls. Each private Import_TableData overload replaces
            // it with a fresh ContexInfo. The insert helpers then read its table, columns and file
            // path, and the public entry points read it afterwards to clear the temp-table cache
            // entry.
            get
            {
                return _contexinfo;
            }
            set
            {
                _contexinfo = value;
            }
        }
        #region 导出数据表数据
        /// <summary>
        /// 导出用户表
        /// </summary>
        /// <param name="tableName">要导出的数据表</param>
        /// <param name="ua_filePath">导出文件路径</param>
        /// <param name="spec_filePath">二进制数据导出文件路径</param>
        /// <returns>影响条数</returns>
        public int Export_TableData(string tableName, string wheresql, ref string ua_filePath, ref string spec_filePath)
        {
            // Any missing argument ends the export at once with 0 returned and both paths blanked.
            // An empty path on return always means no file was written for it.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(ua_filePath) || string.IsNullOrEmpty(spec_filePath))
            {
                ua_filePath = "";
                spec_filePath = "";
                return 0;
            }
            // ReadCount is the returned row count. fileIndex counts lines since the last periodic
            // flush of the main file. Both writers start null and are opened only when the first
            // row arrives, so a table with no rows leaves no file.
            int ReadCount = 0;
            int fileCount = 0;
            int fileIndex = 0;
            StreamWriter swriterByte = null;
            StreamWriter swriterSpec = null;
            try
            {
                // A table that does not exist returns 0 but, unlike the empty-argument case,
                // leaves the caller's paths as they were.
                IDao dao = AppUtils.CurrentContext.Dao;
                if (!dao.ExistsTable(tableName))
                {
                    return 0;
                }
                DatabaseType databaseType = dao.DatabaseType;
                // Files left from an earlier run are deleted first. Without this, an export that
                // finds no rows would leave old data under the same names for the importer to pick
                // up.
                if (File.Exists(ua_filePath))
                {
                    File.Delete(ua_filePath);
                }
                if (File.Exists(spec_filePath))
                {
                    File.Delete(spec_filePath);
                }
                //数据行string
                IList<FieldItem> fieldItemList = Utility.GetSortedFieldsInSysTable(tableName);
                ///处理日期时间类型栏位
                ///日期型 oracle:YYYY-MM-DD HH24:mi:ss,MSSQL:YYYY-MM-DD HH:mi:ss
                StringBuilder sbFields = new StringBuilder();
                // Builds the select list in fieldItemList order with the table aliased as a, so
                // reader column i always matches fieldItemList[i]. Time columns are turned into
                // text by the database: Oracle uses to_char with yyyy-mm-dd hh24:mi:ss and MySQL
                // uses date_format with %Y-%m-%d %H:%i:%s.
                for (int i = 0, ei = fieldItemList.Count; i < ei; i++)
                {
                    if (fieldItemList[i].DbDataType == DataType.Time)
                    {
                        if (databaseType == DatabaseType.Oracle)
                        {
                            sbFields.Append("to_char").Append("(")
                                 .Append("a.").Append(fieldItemList[i].ColumnDbName)
                                 .Append(", '").Append("yyyy-mm-dd hh24:mi:ss").Append("')").Append(",");
                        }
                        else if (databaseType == DatabaseType.MySql)
                        {
                            sbFields.Append("date_format").Append("(")
                                  .Append("a.").Append(fieldItemList[i].ColumnDbName)
                                  .Append(", '").Append("%Y-%m-%d %H:%i:%s").Append("')").Append(",");
                        }
                    }
                    else
                    {
                        sbFields.Append("a.").Append(fieldItemList[i].ColumnDbName).Append(",");
                    }
                }
                // Drops the trailing comma. For columns ID and NAME the list ends as a.ID,a.NAME.
                if (sbFields.Length > 1)
                {
                    sbFields.Remove(sbFields.Length - 1, 1);
                }
                StringBuilder stb = new StringBuilder();
                // wheresql is appended verbatim after the alias. It must therefore carry its own
                // WHERE keyword and may refer to columns as a.column; null adds nothing.
                stb.Append(string.Format("SELECT {0} FROM {1} {2} {3}", sbFields, tableName, "a", wheresql ?? string.Empty));
                //二进制列
                int binaryCount;
                int clobCount;
                // binaryFlag decides whether a spec file is written at all. clobFlag only forces
                // the main writer to flush after every row.
                bool binaryFlag = IsContainBinary(fieldItemList, out binaryCount);
                bool clobFlag = IsContainClob(fieldItemList, out clobCount);
                //定义表或方案定义表
                bool isDefine = (tableName.ToLower() == TABLEDEFINE.ToLower() || tableName.ToLower() == DES_TABLEDEFINE.ToLower());
                using (IDaReader reader = dao.ExecuteReader(stb.ToString()))
                {
                    // Each row becomes one line in the main file holding every non-LOB column.
                    // When LOB columns exist, the row also becomes one line in the spec file
                    // holding the LOB columns, so line n of both files describes the same row.
                    int fCount = reader.FieldCount;
                    StringBuilder stbLine = new StringBuilder();
                    StringBuilder stbSpecLine = new StringBuilder();
                    while (reader.Read())
                    {
                        // Both builders are reused across rows and emptied here instead of being
                        // reallocated.
                        stbLine.Remove(0, stbLine.Length);
                        stbSpecLine.Remove(0, stbSpecLine.Length);
                        if (swriterByte == null)
                        {
                            // The writer overwrites the file and uses UTF-16 (Encoding.Unicode),
                            // which is the encoding every import reader in this class expects.
                            swriterByte = new StreamWriter(ua_filePath, false, Encoding.Unicode);
                        }
                        //字符文件初始化
                        if (swriterSpec == null)
                        {
                            if (binaryFlag)
                            {
                                swriterSpec = new StreamWriter(spec_filePath, false, Encoding.Unicode);
                            }
                        }
                        // The loop runs over reader columns and relies on their count and order
                        // matching fieldItemList.
                        for (int i = 0; i < fCount; i++)
                        {
                            string val = "";
                            DataType itemType = fieldItemList[i].DbDataType;

                            // VarBinary, LongVarBinary and CharLong values are read in chunks and
                            // Base64-encoded below. Every other type goes through GetValue and is
                            // escaped, so it cannot contain a tab or line break that would split
                            // the line.
                            if (itemType != DataType.VarBinary && itemType != DataType.CharLong && itemType != DataType.LongVarBinary)
                            {
                                // A database null comes back as DBNull, whose ToString is empty.
                                // Such values leave val empty, so nulls are written as empty
                                // fields.
                                var itemValue = reader.GetValue(i);
                                switch (itemType)
                                {
                                    case DataType.DateTime:
                                    case DataType.Date:
                                        {
                                            //日期型--不支持时间类型
                                            if (itemValue != null)
                                            {
                                                // Non-empty values are parsed as a DateTime and
                                                // rewritten as yyyy-MM-dd HH:mm:ss whatever the
                                                // database's own format. Only a null reference, not
                                                // DBNull, takes the else branch with
                                                // Utility.DefaultDateTime.
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    Convert.ToDateTime(itemValue);
                                                    val = EscapeXMLStr(Convert.ToDateTime(itemValue).ToString("yyyy-MM-dd HH:mm:ss"), 0, false);

                                                }
                                            }
                                            else
                                            {
                                                val = Utility.DefaultDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                            }
                                        }
                                        break;
                                    // Time columns arrive as text from the to_char or date_format
                                    // in the select list. They are parsed back here and written as
                                    // yyyy-MM-dd HH:mm:ss on both databases.
                                    case DataType.Time:
                                        //mysql转oracle的date类型时间格式会变为yyyy-mm-dd hh24:mi:ss
                                        {
                                            if (itemValue != null)
                                            {
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    if (databaseType == DatabaseType.Oracle)
                                                    {
                                                        Convert.ToDateTime(itemValue);
                                                        val = EscapeXMLStr(Convert.ToDateTime(itemValue).ToString("yyyy-MM-dd HH:mm:ss"), 0, false);
                                                    }
                                                    else if (databaseType == DatabaseType.MySql)//oracle的date类型mysql是datetime类型
                                                    {
                                                        Convert.ToDateTime(itemValue);
                                                        val = EscapeXMLStr(Convert.ToDateTime(itemValue).ToString("yyyy-MM-dd HH:mm:ss"), 0, false);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // This fallback writes Utility.DefaultDateTime
                                                // day-first as dd-MM-yyyy HH:mm:ss, unlike the
                                                // year-first text used for real values above.
                                                val = Utility.DefaultDateTime.ToString("dd-MM-yyyy HH:mm:ss");
                                            }
                                        }
                                        break;
                                    // All other types are written as their ToString text through
                                    // EscapeXMLStr type 0. That replaces tabs, carriage returns
                                    // and line feeds with markers and drops NUL characters.
                                    default:
                                        {
                                            if (itemValue != null)
                                            {
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    val = EscapeXMLStr(itemStr, 0, false);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // The column is read by name only to test for emptiness. A null or
                                // empty LOB is written as an empty field in the spec line.
                                if (!string.IsNullOrEmpty(reader[fieldItemList[i].ColumnDbName].ToString()) && reader[fieldItemList[i].ColumnDbName].ToString().Length > 0)
                                {
                                    if (itemType == DataType.VarBinary || itemType == DataType.LongVarBinary)
                                    {
                                        byte[] fieldData = null;

                                        long uBound = 0;
                                        // The first call passes a null buffer, and its result,
                                        // uBound, sizes the array. The data is then copied into
                                        // the array in chunks of 50000 bytes.
                                        uBound = reader.GetBytes(i, 0L, fieldData, 0, 1);
                                        fieldData = new byte[uBound];//新建字节数组
                                        if (uBound < 1)
                                        {
                                            val = "";
                                        }
                                        else
                                        {
                                            // For example, uBound 120000 gives count 3: the chunks
                                            // copy 50000 bytes at offset 0, 50000 at 50000 and the
                                            // remaining 20000 at 100000. When uBound is an exact
                                            // multiple of 50000, the last pass has length 0.
                                            long count = uBound / 50000L + 1;//分批转换
                                            for (long j = 0; j < count; j++)
                                            {
                                                long len = (j + 1 < count) ? 50000L : uBound - j * 50000L;
                                                reader.GetBytes(i, j * 50000L, fieldData, (int)j * 50000, (int)len);
                                            }
                                            // Base64 text contains no tab or line break, so the
                                            // value needs no further escaping before it is joined
                                            // into the spec line.
                                            val = com.miletra.util.ConvertBase64.EncodeBase64(fieldData);
                                        }
                                    }
                                    else
                                    {
                                        char[] fieldData = null;

                                        long uBound = 0;
                                        // Uses the same length probe and 50000-element chunking as
                                        // the binary branch, but for character data. The char
                                        // array is also Base64-encoded, so CLOB text cannot break
                                        // the tab-separated layout.
                                        uBound = reader.GetChars(i, 0L, fieldData, 0, 1);
                                        fieldData = new char[uBound];//新建字符数组
                                        if (uBound < 1)
                                        {
                                            val = "";
                                        }
                                        else
                                        {
                                            long count = uBound / 50000L + 1;//分批转换
                                            for (long j = 0; j < count; j++)
                                            {
                                                long len = (j + 1 < count) ? 50000L : uBound - j * 50000L;
                                                reader.GetChars(i, j * 50000L, fieldData, (int)j * 50000, (int)len);
                                            }
                                            val = com.miletra.util.ConvertBase64.EncodeBase64(fieldData);
                                        }
                                    }
                                }
                                else
                                {
                                    val = "";
                                }
                            }
                            //导出转义
                            if (isDefine && fieldItemList[i].ColumnDbName.ToLower() == "TD_NEED_SYNC".ToLower())
                            {
                                //同步定义栏位
                                if (val == "0" || string.IsNullOrEmpty(val))
                                {
                                    // For the two table-definition tables, an empty or 0
                                    // TD_NEED_SYNC is written as 1. Every definition row exported
                                    // here therefore carries a sync value of 1.
                                    val = "1";
                                }
                            }
                            // This test must agree with the one at the top of the loop. Each value
                            // has to land in the file the importer takes that column from.
                            if (itemType == DataType.VarBinary || itemType == DataType.LongVarBinary || itemType == DataType.CharLong)
                            {
                                stbSpecLine.Append(val + "\t");
                            }
                            else
                            {
                                stbLine.Append(val + "\t");
                            }

                        }
                        // Removes the trailing tab, so values 7 and abc become 7, tab, abc with no
                        // separator at the end.
                        if (stbSpecLine.Length > 0)
                        {
                            stbSpecLine.Remove(stbSpecLine.Length - 1, 1);
                        }
                        if (stbLine.Length > 0)
                        {
                            stbLine.Remove(stbLine.Length - 1, 1);
                        }
                        // With a spec file, both lines are written for every row, keeping the two
                        // files line-aligned. The spec writer is flushed every row. The main
                        // writer is flushed every 3000 lines, or after every row when a CLOB
                        // column is present.
                        if (binaryFlag)
                        {
                            swriterByte.WriteLine(stbLine.ToString());
                            // fileIndex counts lines since the last periodic flush. Once it passes
                            // 2999 the buffer is flushed and the count restarts from 0.
                            if (fileIndex > 2999)
                            {
                                swriterByte.Flush();
                                fileIndex = 0;
                            }
                            if (clobFlag)
                            {
                                swriterByte.Flush();
                            }
                            swriterSpec.WriteLine(stbSpecLine.ToString());
                            swriterSpec.Flush();
                            fileIndex++;
                            fileCount++;
                        }
                        else
                        {
                            swriterByte.WriteLine(stbLine.ToString());
                            if (fileIndex > 2999)
                            {
                                swriterByte.Flush();
                                fileIndex = 0;
                            }
                            if (clobFlag)
                            {
                                swriterByte.Flush();
                            }
                            fileIndex++;
                        }
                        ReadCount++;
                    }
                    // Closing here makes the files complete before the method returns. The finally
                    // block closes them again, which does nothing to an already closed writer.
                    if (binaryFlag && ReadCount > 0)
                    {
                        swriterByte.Flush();
                        swriterByte.Close();
                        swriterSpec.Flush();
                        swriterSpec.Close();
                    }
                    else if (ReadCount > 0)
                    {
                        swriterByte.Flush();
                        swriterByte.Close();
                    }
                    else if (ReadCount < 1)
                    {
                        // No rows means no writer was ever opened and no file exists. Both paths
                        // are blanked to tell the caller there is nothing to import.
                        spec_filePath = "";
                        ua_filePath = "";
                    }
                }
                // A table without LOB columns never produces a spec file, so that path is cleared
                // even when rows were exported.
                if (!binaryFlag)
                {
                    spec_filePath = "";
                }
                return ReadCount;
            }
            catch (Exception ex)
            {
                // Any failure deletes the partial files and blanks both paths before rethrowing,
                // so the caller is never handed a half-written file.
                if (File.Exists(ua_filePath))
                {
                    File.Delete(ua_filePath);
                }
                if (File.Exists(spec_filePath))
                {
                    File.Delete(spec_filePath);
                }
                ua_filePath = "";
                spec_filePath = "";
                throw ex;
            }
            finally
            {
                // Releases the writers on every path, including the early return for a missing
                // table, where both are still null.
                if (!object.Equals(swriterByte, null))
                {
                    swriterByte.Close();
                    swriterByte.Dispose();
                }
                if (!object.Equals(swriterSpec, null))
                {
                    swriterSpec.Close();
                    swriterSpec.Dispose();
                }
            }
        }
        #endregion
        #region 导出配置项

        /// <summary>
        /// 导出序列
        /// </summary>
        /// <param name="tableName">要导出数据表</param>
        /// <returns>导出影响的条目数</returns>
        public int Export_Sequence(string tableName, ref string ua_filePath, ref string spec_filePath)
        {
            // Writes the current user's sequences in the same tab-separated format as table data.
            // The column list is fixed per database type instead of being read from a table
            // definition.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(ua_filePath) || string.IsNullOrEmpty(spec_filePath))
            {
                ua_filePath = "";
                spec_filePath = "";
                return 0;
            }

            // The counters and lazily opened writers follow the same scheme as Export_TableData.
            int ReadCount = 0;
            int fileCount = 0;
            int fileIndex = 0;
            StreamWriter swriterByte = null;
            StreamWriter swriterSpec = null;
            try
            {
                IDao dao = AppUtils.CurrentContext.Dao;
                DatabaseType databaseType = dao.DatabaseType;
                if (File.Exists(ua_filePath))
                {
                    File.Delete(ua_filePath);
                }
                if (File.Exists(spec_filePath))
                {
                    File.Delete(spec_filePath);
                }
                //获取要导出的字段集
                IList<FieldItem> filds = null;
                StringBuilder sbFields = new StringBuilder();
                StringBuilder stb = new StringBuilder();
                // On Oracle, tableName is queried with sequence_owner equal to the upper-cased
                // login user. The nine columns selected come from GetSequenceFields.
                if (databaseType == DatabaseType.Oracle)
                {
                    filds = GetSequenceFields();
                    for (int i = 0; i < filds.Count; i++)
                    {
                        sbFields.Append("a.").Append(filds[i].ColumnDbName).Append(",");
                    }
                    if (sbFields.Length > 1)
                    {
                        sbFields.Remove(sbFields.Length - 1, 1);
                    }
                    stb.Append(string.Format("SELECT {0} FROM {1} {2} {3}", sbFields, tableName, "a", " WHERE a.sequence_owner = '" + dao.UserId.ToUpper() + "' "));
                }
                else if (databaseType == DatabaseType.MySql)
                {
                    // On MySQL, tableName is not used. The five columns of GetMySQLSequenceFields
                    // are read from the sequences table with no filter.
                    filds = GetMySQLSequenceFields();
                    for (int i = 0; i < filds.Count; i++)
                    {
                        sbFields.Append("a.").Append(filds[i].ColumnDbName).Append(",");
                    }
                    if (sbFields.Length > 1)
                    {
                        sbFields.Remove(sbFields.Length - 1, 1);
                    }
                    stb.Append(string.Format("SELECT {0} FROM {1} {2}", sbFields, "sequences", "a"));
                }
                //二进制列
                int binaryCount;
                int clobCount;
                // SetField types every sequence field as DataType.String. Both flags are therefore
                // false, no spec file is opened, and only the default case of the switch below
                // runs.
                bool binaryFlag = IsContainBinary(filds, out binaryCount);
                bool clobFlag = IsContainClob(filds, out clobCount);
                //定义表或方案定义表
                bool isDefine = (tableName.ToLower() == TABLEDEFINE.ToLower());
                using (IDaReader reader = dao.ExecuteReader(stb.ToString()))
                {
                    int fCount = reader.FieldCount;
                    StringBuilder stbLine = new StringBuilder();
                    StringBuilder stbSpecLine = new StringBuilder();
                    // Each sequence becomes one line in the column order of the field list.
                    // Import_Sequence depends on that order because it maps fields by position.
                    while (reader.Read())
                    {
                        stbLine.Remove(0, stbLine.Length);
                        stbSpecLine.Remove(0, stbSpecLine.Length);
                        if (swriterByte == null)
                        {
                            swriterByte = new StreamWriter(ua_filePath, false, Encoding.Unicode);
                        }
                        //字符文件初始化
                        if (swriterSpec == null)
                        {
                            if (binaryFlag)
                            {
                                swriterSpec = new StreamWriter(spec_filePath, false, Encoding.Unicode);
                            }
                        }
                        for (int i = 0; i < fCount; i++)
                        {
                            string val = "";
                            DataType itemType = filds[i].DbDataType;

                            if (itemType != DataType.VarBinary && itemType != DataType.CharLong && itemType != DataType.LongVarBinary)
                            {
                                var itemValue = reader.GetValue(i);
                                switch (itemType)
                                {
                                    case DataType.DateTime:
                                    case DataType.Date:
                                        {
                                            //日期型--不支持时间类型
                                            if (itemValue != null)
                                            {
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    Convert.ToDateTime(itemValue);
                                                    val = EscapeXMLStr(Convert.ToDateTime(itemValue).ToString("yyyy-MM-dd HH:mm:ss"), 0, false);
                                                }
                                            }
                                            else
                                            {
                                                val = Utility.DefaultDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                                            }
                                        }
                                        break;
                                    case DataType.Time:
                                        {
                                            //yyyy-mm-dd hh24:mi:ss  oracle
                                            //YYYY-MM-DD HH:mi:ss    mssql
                                            //yyyy-MM-dd HH:mm:ss    mysql
                                            if (itemValue != null)
                                            {
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    Convert.ToDateTime(itemValue);
                                                    val = EscapeXMLStr(Convert.ToDateTime(itemValue).ToString("dd-MM-yyyy HH:mm:ss"), 0, false);
                                                }
                                            }
                                            else
                                            {
                                                val = Utility.DefaultDateTime.ToString("dd-MM-yyyy HH:mm:ss");
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            if (itemValue != null)
                                            {
                                                string itemStr = itemValue.ToString();
                                                if (itemStr != "")
                                                {
                                                    // Sequence bounds, increments and Y/N flags are
                                                    // written as their text, escaped like any other
                                                    // value.
                                                    val = EscapeXMLStr(itemStr, 0, false);
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(reader[filds[i].ColumnDbName].ToString()) && reader[filds[i].ColumnDbName].ToString().Length > 0)
                                {
                                    if (itemType == DataType.VarBinary || itemType == DataType.LongVarBinary)
                                    {
                                        byte[] fieldData = null;

                                        long uBound = 0;
                                        uBound = reader.GetBytes(i, 0L, fieldData, 0, 1);
                                        fieldData = new byte[uBound];//新建字节数组
                                        if (uBound < 1)
                                        {
                                            val = "";
                                        }
                                        else
                                        {
                                            long count = uBound / 50000L + 1;//分批转换
                                            for (long j = 0; j < count; j++)
                                            {
                                                long len = (j + 1 < count) ? 50000L : uBound - j * 50000L;
                                                reader.GetBytes(i, j * 50000L, fieldData, (int)j * 50000, (int)len);
                                            }
                                            val = com.miletra.util.ConvertBase64.EncodeBase64(fieldData);
                                        }
                                    }
                                    else
                                    {
                                        char[] fieldData = null;

                                        long uBound = 0;
                                        uBound = reader.GetChars(i, 0L, fieldData, 0, 1);
                                        fieldData = new char[uBound];//新建字符数组
                                        if (uBound < 1)
                                        {
                                            val = "";
                                        }
                                        else
                                        {
                                            long count = uBound / 50000L + 1;//分批转换
                                            for (long j = 0; j < count; j++)
                                            {
                                                long len = (j + 1 < count) ? 50000L : uBound - j * 50000L;
                                                reader.GetChars(i, j * 50000L, fieldData, (int)j * 50000, (int)len);
                                            }
                                            val = com.miletra.util.ConvertBase64.EncodeBase64(fieldData);
                                        }
                                    }
                                }
                                else
                                {
                                    val = "";
                                }
                            }
                            //导出转义
                            if (itemType == DataType.VarBinary || itemType == DataType.LongVarBinary || itemType == DataType.CharLong)
                            {
                                stbSpecLine.Append(val + "\t");
                            }
                            else
                            {
                                stbLine.Append(val + "\t");
                            }
                        }
                        if (stbSpecLine.Length > 0)
                        {
                            stbSpecLine.Remove(stbSpecLine.Length - 1, 1);
                        }
                        if (stbLine.Length > 0)
                        {
                            stbLine.Remove(stbLine.Length - 1, 1);
                        }
                        if (binaryFlag)
                        {
                            swriterByte.WriteLine(stbLine.ToString());
                            if (fileIndex > 2999)
                            {
                                swriterByte.Flush();
                                fileIndex = 0;
                            }
                            if (clobFlag)
                            {
                                swriterByte.Flush();
                            }
                            swriterSpec.WriteLine(stbSpecLine.ToString());
                            swriterSpec.Flush();
                            fileIndex++;
                            fileCount++;
                        }
                        else
                        {
                            swriterByte.WriteLine(stbLine.ToString());
                            if (fileIndex > 2999)
                            {
                                swriterByte.Flush();
                                fileIndex = 0;
                            }
                            if (clobFlag)
                            {
                                swriterByte.Flush();
                            }
                            fileIndex++;
                        }
                        ReadCount++;
                    }
                    // The closing rules match Export_TableData: files are closed when rows were
                    // written and the paths are blanked when none were. The spec path is always
                    // cleared afterwards because binaryFlag is false here.
                    if (binaryFlag && ReadCount > 0)
                    {
                        swriterByte.Flush();
                        swriterByte.Close();
                        swriterSpec.Flush();
                        swriterSpec.Close();
                    }
                    else if (ReadCount > 0)
                    {
                        swriterByte.Flush();
                        swriterByte.Close();
                    }
                    else if (ReadCount < 1)
                    {
                        spec_filePath = "";
                        ua_filePath = "";
                    }
                }
                if (!binaryFlag)
                {
                    spec_filePath = "";
                }
                return ReadCount;
            }
            catch (Exception ex)
            {
                // Failures delete partial files and blank both paths. The error is then rethrown
                // as a new Exception whose message is a fixed prefix plus the original message, so
                // the original stack trace is not carried.
                if (File.Exists(ua_filePath))
                {
                    File.Delete(ua_filePath);
                }
                if (File.Exists(spec_filePath))
                {
                    File.Delete(spec_filePath);
                }
                ua_filePath = "";
                spec_filePath = "";
                throw new Exception("导出序列失败：" + ex.Message);
            }
            finally
            {
                if (!object.Equals(swriterByte, null))
                {
                    swriterByte.Close();
                    swriterByte.Dispose();
                }
                if (!object.Equals(swriterSpec, null))
                {
                    swriterSpec.Close();
                    swriterSpec.Dispose();
                }
            }
        }

        /// <summary>
        /// 导出主键约束和索引
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public int Export_PkAndIndex(List<string> tableNames, ref string ua_filePath)
        {
            // Writes one 11-field line per constraint entry for each named table, all into a
            // single file. Only entries the database classifies as PrimaryKey, Unique or Index are
            // written; other kinds are skipped.
            StreamWriter swriterByte = null;
            int ReadCount = 0;
            try
            {
                for (int i = 0; i < tableNames.Count; i++)
                {
                    // Entries of tableNames are rewritten in place with 0x24 turned back into $.
                    // The caller's list holds the unescaped names afterwards.
                    tableNames[i] = UseEscapeStr(tableNames[i], 1);
                    // Empty names and tables that DboManager reports as absent are skipped without
                    // error.
                    if (string.IsNullOrEmpty(tableNames[i]) || !DboManager.ObjectExsist(tableNames[i], DataBaseObjectType.Table))
                    {
                        continue;
                    }

                    // The path is only checked once an existing table is found. If no listed table
                    // exists, the method reaches the end and returns 0 whatever the path.
                    if (string.IsNullOrEmpty(ua_filePath))
                    {
                        return 0;
                    }

                    //数据行string
                    int fCount = 11;

                    // The table description supplies the first five fields of every line, and the
                    // constraint entry supplies the remaining six.
                    TableDescribe table = DboManager.GetTable(tableNames[i]);
                    IEnumerable<KeyValuePair<string, ConstraintItem>> constraints = DboManager.GetAllConstraints(table);

                    IEnumerator<KeyValuePair<string, ConstraintItem>> enumtor = constraints.GetEnumerator();
                    // The writer is opened once, on the first existing table, and shared by all
                    // later tables. It overwrites any previous file.
                    if (swriterByte == null)
                    {
                        swriterByte = new StreamWriter(ua_filePath, false, Encoding.Unicode);
                    }

                    // Each entry is classified by querying the database catalog with its table and
                    // constraint name. The type written is what the database reports, not a value
                    // carried by the ConstraintItem.
                    while ((enumtor != null) && enumtor.MoveNext())
                    {
                        //取得约束类型
                        ConstraintType  const_type = GetConstraintType(AppUtils.CurrentContext.Dao, enumtor.Current.Value.TableName, enumtor.Current.Value.ConstraintName);
                        ConstraintItem const_value = enumtor.Current.Value;
                        switch (const_type)
                        {
                            //主键
                            case ConstraintType.PrimaryKey:
                            //unique索引
                            case ConstraintType.Unique:
                                //索引
                            case ConstraintType.Index:
                                {
                                    // Field order is: table name, table comment, owner,
                                    // create-primary-key flag (1/0), primary key name, tablespace,
                                    // constraint name, column name, ordinal position, constraint
                                    // type name and dynamic flag (1/0). Create_PkAndIndex reads
                                    // the same positions.
                                    StringBuilder sInsert = new StringBuilder();
                                    string[] row = new string[fCount];
                                    for (int j = 0; j < fCount; j++)
                                    {
                                        switch (j)
                                        {
                                            case 0:
                                                //表名
                                                row[0] = EscapeXMLStr(table.Name, 0, false);
                                                break;
                                            case 1:
                                                //表备注
                                                row[1] = EscapeXMLStr(table.Commonts, 0, false);
                                                break;
                                            case 2:
                                                //用户
                                                row[2] = EscapeXMLStr(table.Owner, 0, false);
                                                break;
                                            case 3:
                                                //是否创建主键
                                                row[3] = EscapeXMLStr(table.IsCreatePrimaryKey ? "1" : "0", 0, false);
                                                break;
                                            case 4:
                                                //主键名
                                                row[4] = EscapeXMLStr(table.PrimaryKeyName, 0, false);
                                                break;
                                            case 5:
                                                //表空间
                                                row[5] = EscapeXMLStr(const_value.TableSpace, 0, false);
                                                break;
                                            case 6:
                                                //编码
                                                row[6] = EscapeXMLStr(const_value.ConstraintName, 0, false);
                                                break;
                                            case 7:
                                                //栏位编码
                                                row[7] = EscapeXMLStr(const_value.ColumnName, 0, false);
                                                break;
                                            case 8:
                                                //层级
                                                row[8] = EscapeXMLStr(const_value.OrdinalPosition, 0, false);
                                                break;
                                            // const_type.ToString writes the enum name, such as
                                            // PrimaryKey. GetConstraintType(string) maps that name
                                            // back case-insensitively on import.
                                            case 9:
                                                //约束类型
                                                row[9] = EscapeXMLStr(const_type.ToString(), 0, false);
                                                break;
                                            case 10:
                                                //是否动态表
                                                row[10] = EscapeXMLStr(const_value.IsDynamic ? "1" : "0", 0, false);
                                                break;
                                        }
                                        sInsert.Append(row[j] + "\t");
                                    }
                                    if (sInsert.Length > 0)
                                    {
                                        sInsert.Remove(sInsert.Length - 1, 1);
                                    }
                                    swriterByte.WriteLine(sInsert.ToString());
                                    // Flushes every 3000 lines. ReadCount is reset here as well,
                                    // so it also serves as the flush counter.
                                    if (ReadCount > 2999)
                                    {
                                        swriterByte.Flush();
                                        ReadCount = 0;
                                    }
                                    ReadCount++;
                                }
                                break;

                        }
                    }
                }
                // Closing happens only when a line was written since the last reset; the finally
                // block releases the writer in every case.
                if (ReadCount > 0)
                {
                    swriterByte.Flush();
                    swriterByte.Close();
                }
                return ReadCount;
            }
            catch (Exception ex)
            {
                // On failure, the partial file is deleted and the path blanked before the
                // exception is rethrown.
                if (File.Exists(ua_filePath))
                {
                    File.Delete(ua_filePath);
                }
                ua_filePath = "";
                throw ex;
            }
            finally
            {
                if (!object.Equals(swriterByte, null))
                {
                    swriterByte.Close();
                    swriterByte.Dispose();
                }
            }
        }
        #endregion
        #region 导出配置文件(参数项目)
        /// <summary>
        /// 导出配置文件
        /// </summary>
        /// <param name="paramConfig"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public int Export_ConfigInfo(ConfigInfo paramConfig, string filePath)
        {
            // Delegates the XML writing to CreateFile and returns its result unchanged.
            ICreateFile createFile = new CreateFile();
            return createFile.CreateConfigInfoXML(paramConfig, filePath);
        }
        /// <summary>
        /// 导出表结构
        /// </summary>
        /// <param name="tableNames">要导出的表结构</param>
        /// <param name="filePath">导出文件路径</param>
        /// <returns></returns>
        public int Export_BusTableStruct(List<string> tableNames, string filePath)
        {
            // Delegates to CreateFile.CreateXmlFile and returns its count unchanged.
            ICreateFile createFile = new CreateFile();
            return createFile.CreateXmlFile(tableNames, filePath);
        }
        /// <summary>
        /// 导出表结构
        /// </summary>
        /// <param name="tableNames">要导出的表结构</param>
        /// <param name="filePath">导出文件路径</param>
        /// <returns></returns>
        public int Export_SysTableStruct(List<string> tableNames, string filePath)
        {
            // Same delegation for system tables, through CreateSysXmlFile.
            ICreateFile createFile = new CreateFile();
            return createFile.CreateSysXmlFile(tableNames, filePath);
        }
        #endregion
        #region 获得导出参数
        /// <summary>
        /// 获取配置文件——导入导出用
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ConfigInfo GetConfigInfo(string filePath)
        {
            try
            {
                // Returns null for an empty path, a missing file-list node or any read error,
                // because the catch turns every exception into null.
                if (string.IsNullOrEmpty(filePath))
                {
                    return null;
                }
                ConfigInfo cinfo = new ConfigInfo();

                XmlHelper xmlHelper = new XmlHelper(filePath);
                // Utility.GetSNPath gives the path of the node whose children each describe one
                // exported file.
                XmlNode xNode = xmlHelper.SelectSingleNode(Utility.GetSNPath());

                // When SelectSingleNode finds nothing, the call on xNode fails, and the catch
                // returns null.
                if (xNode.Equals(null))
                {
                    return null;
                }
                /*临时存放从nodelist中获得的值*/
                if (xNode.HasChildNodes)
                {
                    // A node with no children returns a ConfigInfo whose FileList is left as the
                    // constructor set it.
                    List<ParamConfigFileNode> parafiles = new List<ParamConfigFileNode>();
                    for (int i = 0; i < xNode.ChildNodes.Count; i++)
                    {
                        // Every attribute is optional: a missing text attribute becomes empty and
                        // a missing flag becomes false. A flag is true only for the exact value 1,
                        // so values such as true or Y read as false.
                        ParamConfigFileNode pFile = new ParamConfigFileNode();
                        /*通过SelectSingleNode方法获得节点*/
                        // 文件名
                        pFile.FileName = xNode.ChildNodes[i].Attributes.GetNamedItem("N") == null ? string.Empty : xNode.ChildNodes[i].Attributes.GetNamedItem("N").Value;
                        // 表名
                        pFile.TableName = xNode.ChildNodes[i].Attributes.GetNamedItem("TN") == null ? string.Empty : xNode.ChildNodes[i].Attributes.GetNamedItem("TN").Value;
                        // 表数据删除方式
                        pFile.IsDeleteData = xNode.ChildNodes[i].Attributes.GetNamedItem("D") == null ? false : xNode.ChildNodes[i].Attributes.GetNamedItem("D").Value == "1" ? true : false;
                        // 二进制标记
                        pFile.IsBinoryData = xNode.ChildNodes[i].Attributes.GetNamedItem("B") == null ? false : xNode.ChildNodes[i].Attributes.GetNamedItem("B").Value == "1" ? true : false;
                        // 是否是基础数据同步
                        pFile.IsEnumOrPeriod = xNode.ChildNodes[i].Attributes.GetNamedItem("_IsEnumOrPeriod") == null ? false : xNode.ChildNodes[i].Attributes.GetNamedItem("_IsEnumOrPeriod").Value == "1" ? true : false;
                        // 是否是CFS数据同步
                        pFile.IsCFS = xNode.ChildNodes[i].Attributes.GetNamedItem("_ISCFS") == null ? false : xNode.ChildNodes[i].Attributes.GetNamedItem("_ISCFS").Value == "1" ? true : false;
                        // _IsTaltalix follows the same rule, where only 1 means true.
                        pFile.IsTaltalix = xNode.ChildNodes[i].Attributes.GetNamedItem("_IsTaltalix") == null ? false : xNode.ChildNodes[i].Attributes.GetNamedItem("_IsTaltalix").Value == "1" ? true : false;
                        // where sql
                        pFile.WhereSql = xNode.ChildNodes[i].Attributes.GetNamedItem("_WHERESQL") == null ? string.Empty : xNode.ChildNodes[i].Attributes.GetNamedItem("_WHERESQL").Value;
                        // 实体类型
                        pFile.EntitySql = xNode.ChildNodes[i].Attributes.GetNamedItem("_ENTITYSQL") == null ? string.Empty : xNode.ChildNodes[i].Attributes.GetNamedItem("_ENTITYSQL").Value;

                        parafiles.Add(pFile);
                    }
                    cinfo.FileList = parafiles;
                }
                return cinfo;

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 从配置文件中读取要导出的表信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public TableStructCollection<FieldDefine> GetTableInfos(string filePath)
        {
            try
            {
                // Reads each child of the tables node as one table. The element name becomes the
                // table code, and each grandchild becomes one FieldDefine.
                if (string.IsNullOrEmpty(filePath))
                {
                    return null;
                }
                TableStructCollection<FieldDefine> retStruct = new TableStructCollection<FieldDefine>();
                XmlHelper xmlHelper = new XmlHelper(filePath);

                XmlNode xNode = xmlHelper.SelectSingleNode(Utility.GetTablesPath());
                //主键集合
                char[] sprimaryArr = xmlHelper.GetPrimaryStr(Utility.GetTablesPath(), "primarySplit").ToCharArray();
                if (xNode.Equals(null))
                {
                    return null;
                }
                if (xNode.HasChildNodes)
                {
                    for (int i = 0; i < xNode.ChildNodes.Count; i++)
                    {
                        string tableCode = xNode.ChildNodes[i].Name;
                        // Every table element must carry a primary attribute; without it the
                        // access throws and the whole method returns null. The value is split on
                        // each character of the primarySplit setting.
                        string[] primarys = xNode.ChildNodes[i].Attributes.GetNamedItem("primary").Value.Split(sprimaryArr);
                        List<FieldDefine> row = new List<FieldDefine>();
                        if (xNode.ChildNodes[i].HasChildNodes)
                        {
                            for (int j = 0; j < xNode.ChildNodes[i].ChildNodes.Count; j++)
                            {
                                // Attribute defaults are: missing ID or l gives 0, missing N gives
                                // nullable, missing U gives not unique, and missing T gives
                                // FieldType.AllChars. T holds an integer mapped through
                                // Utility.IntToFieldType, and a non-numeric ID, l or T makes the
                                // method return null.
                                FieldDefine field = new FieldDefine();
                                //字段code
                                field.Code = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("v") == null ? string.Empty : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("v").Value;
                                //字段标题
                                field.Title = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("t") == null ? string.Empty : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("t").Value;
                                //ID
                                field.ID = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("ID") == null ? 0 : Convert.ToInt32(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("ID").Value);
                                //是否允许为空
                                field.Nullable = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("N") == null ? true : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("N").Value == "1" ? true : false;
                                //是否唯一
                                field.GlobalUnique = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("U") == null ? false : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("U").Value == "1" ? true : false;
                                //类型
                                field.Type = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("T") == null ? FieldType.AllChars : Utility.IntToFieldType(Convert.ToInt32(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("T").Value));
                                //字段名
                                field.FieldName = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("dbf") == null ? string.Empty : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("dbf").Value;
                                //长度
                                field.Size = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("l") == null ? 0 : Convert.ToInt32(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("l").Value);
                                row.Add(field);
                            }
                           
                        }
                        // Tables are added in file order under their element name.
                        retStruct.Collections.Add(tableCode, row);
                    }
                   // A tables node with no children falls through to the final return null, not to
                   // an empty collection.
                   return retStruct;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// 从配置文件中读取要导出的系统数据表信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public TableStructCollection<FieldItem> GetSysTableInfos(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return null;
                }
                TableStructCollection<FieldItem> retStruct = new TableStructCollection<FieldItem>();
                XmlHelper xmlHelper = new XmlHelper(filePath);

                XmlNode xNode = xmlHelper.SelectSingleNode(Utility.GetTablesPath());

                if (xNode.Equals(null))
                {
                    return null;
                }
                if (xNode.HasChildNodes)
                {
                    for (int i = 0; i < xNode.ChildNodes.Count; i++)
                    {
                        // Element names carry 0x24 in place of $, since $ is not allowed in an XML
                        // element name. The name is unescaped before it becomes the key.
                        string tableCode = xNode.ChildNodes[i].Name;
                        tableCode = UseEscapeStr(tableCode, 1);
                        List<FieldItem> row = new List<FieldItem>();
                        if (xNode.ChildNodes[i].HasChildNodes)
                        {
                            for (int j = 0; j < xNode.ChildNodes[i].ChildNodes.Count; j++)
                            {
                                // Defaults are: missing l, P or S gives 0, missing N allows nulls,
                                // missing U or Key gives false, and missing T gives
                                // DataType.String. A non-numeric l, P, S or T throws, and the
                                // method then returns null.
                                FieldItem field = new FieldItem();
                                //字段名
                                field.ColumnDbName = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("v") == null ? string.Empty : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("v").Value;
                                //字段标题【注释】
                                field.Comments = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("t") == null ? string.Empty : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("t").Value;
                                //长度
                                field.ColumnSize = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("l") == null ? 0 : Convert.ToInt32(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("l").Value);
                                //是否允许为空
                                field.AllowDBNull = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("N") == null ? true : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("N").Value == "1" ? true : false;
                                //是否唯一
                                field.IsUnique = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("U") == null ? false : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("U").Value == "1" ? true : false;
                                //类型
                                field.DbDataType = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("T") == null ? DataType.String : Utility.IntToDataType(Convert.ToInt32(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("T").Value));
                                //key
                                field.IsKey = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("Key") == null ? false : xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("Key").Value == "1" ? true : false;
                                field.NumericPrecision = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("P") == null ? 0 : int.Parse(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("P").Value);
                                field.NumericScale = xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("S") == null ? 0 : int.Parse(xNode.ChildNodes[i].ChildNodes[j].Attributes.GetNamedItem("S").Value);


                                row.Add(field);
                            }

                        }
                        retStruct.Collections.Add(tableCode, row);
                    }
                    // As in GetTableInfos, a node without children ends in the final return null.
                    return retStruct;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }
        #endregion

        #region 导入方法【對外】
        /// <summary>
        /// 导入同步数据表数据
        /// </summary>
        /// <param name="parameters">数据表的字段集合</param>
        /// <param name="tableName">数据表名</param>
        public void Import_TableData(IContext context, string tableName, ICollection<FieldItem> parameters,
            string fileDirectory, IList<ParamConfigFileNode> pfiles, string delwhere, bool isBackup)
         {
            try
            {
                // An empty file list is rejected before anything is deleted.
                if (pfiles == null || pfiles.Count < 1)
                {
                    throw new ImportExportException("文件列表不合法");
                }
                string ua_filePath = null;
                string spec_filePath = null;
                string allowEntity = null;
                // Non-binary nodes supply the main data file and the entity filter, and binary
                // nodes supply the spec file. If several nodes of one kind exist, the last one
                // wins. fileDirectory is concatenated as is, so it must end with a path separator.
                foreach (ParamConfigFileNode pfile in pfiles)
                {
                    if (!pfile.IsBinoryData)
                    {
                        ua_filePath = fileDirectory + pfile.FileName;
                        allowEntity = pfile.EntitySql;
                    }
                    else
                    {
                        spec_filePath = fileDirectory + pfile.FileName;
                    }
                }
                // More than one file node is taken as the sign that a spec file exists, which
                // selects the row-by-row two-file import.
                Import_TableData(context.Dao, tableName, parameters, ua_filePath, spec_filePath, pfiles.Count > 1, delwhere, allowEntity, isBackup);
                // After a successful import, the temp table name recorded in _Contexinfo is
                // removed from the cache. DropTempTable returns at once for the empty name the
                // private overload sets.
                if (_Contexinfo != null && _Contexinfo.Temptabledbinfo != null)
                {
                    DropTempTable(_Contexinfo.Temptabledbinfo.Name, true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the backup or the synchronisation import type, depending
                // on isBackup. The cache entry is cleared and the exception is rethrown with its
                // stack trace intact.
                DealType dType = isBackup ? DealType.dt_Import_BIG : DealType.dt_Import_WT;
                ImpExpLog.WriteErrorLog(ex.Message, tableName, dType, OperateType.ot_ImportData);
                if (_Contexinfo != null && _Contexinfo.Temptabledbinfo != null)
                {
                    DropTempTable(_Contexinfo.Temptabledbinfo.Name, true);
                }
                throw;
            }
        }

        /// <summary>
        /// 导入序列
        /// </summary>
        /// <param name="fileName">序列文件名</param>
        /// <param name="fileDirectory">文件所在目录</param>
        public void Import_Sequence(IContext context, string fileName, string fileDirectory)
        {
            // Replaces all of the current user's sequences with those listed in the file. On
            // Oracle the existing sequences are dropped and recreated; on MySQL the rows of the
            // sequences table are deleted and the sequences recreated through MysqlSequence.
            string ua_filePath = null;
            ua_filePath = fileDirectory + fileName;
            IDao dao = context.Dao;
            DatabaseType databaseType = dao.DatabaseType;
            string UserId = dao.UserId.ToUpper();
            //导入行数
            int ReadCount = 0;
            int fileCount = 0;
            try
            {
                IList<FieldItem> fieldItemList = new List<FieldItem>();
                // Existing sequences are removed before the file's existence is checked further
                // down.
                if (databaseType == DatabaseType.Oracle)
                {
                    //删除相关序列
                    StringBuilder sbquery = new StringBuilder();
                    List<string> sequenceNames = new List<string>();
                    // Names are collected first and dropped only after the reader is disposed, so
                    // no DDL runs while the query is still open.
                    sbquery.Append(string.Format("select t.SEQUENCE_NAME from all_sequences t where t.SEQUENCE_OWNER = '{0}'", dao.UserId.ToUpper()));
                    using (IDaReader reader = dao.ExecuteReader(sbquery.ToString()))
                    {
                        while (reader.Read())
                        {
                            sequenceNames.Add(reader.GetString(0));
                        }
                    }
                    foreach (string sequenceName in sequenceNames)
                    {
                        StringBuilder sbsql = new StringBuilder();
                        sbsql.Append("drop sequence ").Append(dao.UserId.ToUpper()).Append(".").Append(sequenceName.ToUpper());
                        // Each drop is one DDL statement, qualified with the upper-cased user
                        // name.
                        dao.ForDdlOps().DoDrop(sbsql.ToString());
                    }
                    fieldItemList = GetSequenceFields();
                }
                else if (databaseType == DatabaseType.MySql)
                {
                    //删除序列
                    StringBuilder sbdelete = new StringBuilder();
                    // On MySQL, sequences are rows of the sequences table, so clearing them is a
                    // plain DELETE with no filter.
                    sbdelete.Append(string.Format("DELETE FROM {0}", "sequences"));
                    int deleteCount = dao.ExecuteNonQuery(sbdelete.ToString());
                    fieldItemList = GetMySQLSequenceFields();
                }
                if (object.Equals(fieldItemList, null))
                {
                    return;
                }

                string[] row = new string[fieldItemList.Count];
                string[] rowsctrips = new string[fieldItemList.Count];
                // This check happens after the deletions above.
                if (!File.Exists(ua_filePath))
                {
                    throw new ImportExportException("文件路径为空");
                }
                string strLineByte;
                using (StreamReader sreader = new StreamReader(ua_filePath, Encoding.Unicode, false))
                {
                    while ((strLineByte = sreader.ReadLine()) != null)
                    {
                        for (int i = 0; i < rowsctrips.Length; i++)
                        {
                            rowsctrips[i] = null;
                        }
                        // Convert.ToChar(9) is the tab character, the same separator the export
                        // writes between fields.
                        string[] tempScriptsRow = strLineByte.Split(Convert.ToChar(Convert.ToInt32("9")));
                        rowsctrips = tempScriptsRow;

                        // Lines whose field count differs from the field list are skipped
                        // silently. That list has 9 fields on Oracle and 5 on MySQL.
                        if (rowsctrips.Length == fieldItemList.Count)
                        {
                            // A fresh SequenceDescribe is built per line and filled by field
                            // position below.
                            SequenceDescribe seq = new SequenceDescribe();
                            for (int i = 0; i < fieldItemList.Count; i++)
                            {
                                if (Utility.NumberType(fieldItemList[i].DbDataType))
                                {
                                    rowsctrips[i] = rowsctrips[i].Trim();
                                }
                                if (fieldItemList[i].DbDataType != DataType.VarBinary && fieldItemList[i].DbDataType != DataType.CharLong)
                                {
                                    // Empty fields take the text of the type's null value from
                                    // Utility.TranslateNull, and other fields are unescaped. Every
                                    // sequence field is DataType.String, so this first branch
                                    // handles all of them.
                                    row[i] = string.IsNullOrEmpty(rowsctrips[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType).ToString() : EscapeXMLStr(rowsctrips[i], 1, false);
                                }
                                else if (fieldItemList[i].DbDataType == DataType.VarBinary)
                                {
                                    row[i] = string.IsNullOrEmpty(rowsctrips[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType).ToString() : com.miletra.util.ConvertBase64.DecodeBase64ToByteArray(rowsctrips[i]).ToString();
                                }
                                else
                                {
                                    row[i] = string.IsNullOrEmpty(rowsctrips[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType).ToString() : com.miletra.util.ConvertBase64.DecodeBase64ToCharArray(rowsctrips[i]).ToString();
                                }
                                // Nine fields follow the Oracle export order: owner, name, min,
                                // max, increment, cycle flag, order flag, cache size and last
                                // number. The owner in the file is ignored and replaced by the
                                // importing user, and last_number becomes the start value.
                                if (tempScriptsRow.Length == 9)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            seq.Owner = UserId;
                                            break;
                                        case 1:
                                            seq.Name = row[i].ToString();
                                            break;
                                        case 2:
                                            seq.Minvalue = row[i].ToString();
                                            break;
                                        case 3:
                                            seq.Maxvalue = row[i].ToString();
                                            break;
                                        case 4:
                                            seq.IncrementBy = row[i].ToString();
                                            break;
                                        case 5:
                                            // Only the exact text Y turns a flag on; any other
                                            // value leaves it off.
                                            seq.IsCycle = row[i].ToString() == "Y" ? true : false;
                                            break;
                                        case 6:
                                            seq.IsOrder = row[i].ToString() == "Y" ? true : false;
                                            break;
                                        case 7:
                                            int cacheSize;
                                            // A cache value that is not an integer leaves Cache
                                            // unset, and continue moves the field loop on to the
                                            // next column.
                                            bool ss = int.TryParse(row[i].ToString(), out cacheSize);
                                            if (!ss)
                                            {
                                                continue;
                                            }
                                            seq.Cache = cacheSize;
                                            break;
                                        case 8:
                                            seq.StartWith = row[i].ToString();
                                            break;
                                    }
                                }
                                // Five fields follow the MySQL order: name, min, max, increment
                                // and current value. The current value becomes the start value,
                                // and the owner is not set.
                                if (tempScriptsRow.Length == 5)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            seq.Name = row[i].ToString();
                                            break;
                                        case 1:
                                            seq.Minvalue = row[i].ToString();
                                            break;
                                        case 2:
                                            seq.Maxvalue = row[i].ToString();
                                            break;
                                        case 3:
                                            seq.IncrementBy = row[i].ToString();
                                            break;
                                        case 4:
                                            seq.StartWith = row[i].ToString();
                                            break;
                                        case 5:
                                            seq.Owner = UserId;
                                            break;
                                        case 6:
                                            seq.IsCycle = row[i].ToString() == "Y" ? true : false;
                                            break;
                                        case 7:
                                            seq.IsOrder = row[i].ToString() == "Y" ? true : false;
                                            break;
                                        case 8:
                                            break;
                                    }
                                }
                            }
                            // Each sequence is created as soon as its line is read, so an error on
                            // one line leaves the sequences of earlier lines in place.
                            if (databaseType == DatabaseType.Oracle)
                            {
                                Sequence oSeq = new Sequence();
                                oSeq.CreateSequence(seq);
                            }
                            else if (databaseType == DatabaseType.MySql)
                            {
                                MysqlSequence mSeq = new MysqlSequence();
                                mSeq.CreateSequence(seq);
                            }

                            ReadCount++;
                            fileCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exact message for ORA-00955, a name already used by an existing object,
                // is ignored. The exception has still left the read loop, so later lines are not
                // created.
                if (!ex.Message.Equals("数据访问错误：ORA-00955: 名称已由现有对象使用"))
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Recreates primary keys, unique constraints and indexes from a file written by
        /// Export_PkAndIndex. Consecutive lines with the same table and constraint name form one
        /// group, keyed by constraint name plus column name. The group goes to
        /// DboManager.AddConstraint when the next group starts or the file ends. tableStruct must
        /// hold every table in the file under its lower-case name, because the column definitions
        /// are taken from it.
        /// </summary>
        public void Create_PkAndIndex(IContext context, string fileName, string fileDirectory, TableStructCollection<FieldItem> tableStruct)
        {
            string ua_filePath = null;
            ua_filePath = fileDirectory + fileName;
            int ReadCount = 0;
            int fileCount = 0;
            try
            {
                string strLineByte;
                //数据行string
                int fCount = 11;
                string[] row = new string[fCount];
                string[] rowsctrips = new string[fCount];
                if (!File.Exists(ua_filePath))
                {
                    throw new ImportExportException("文件路径为空");
                }
                TableDescribe preTable = null;
                string preKey = null;
                Dictionary<string, ConstraintItem> constraints = new Dictionary<string, ConstraintItem>();
                using (StreamReader sreader = new StreamReader(ua_filePath, Encoding.Unicode, false))
                {
                    while ((strLineByte = sreader.ReadLine()) != null)
                    {
                        for (int i = 0; i < rowsctrips.Length; i++)
                        {
                            rowsctrips[i] = null;
                        }
                        // Fields are split on the tab character, matching the export.
                        string[] tempScriptsRow = strLineByte.Split(Convert.ToChar(Convert.ToInt32("9")));
                        rowsctrips = tempScriptsRow;
                        // Lines without exactly 11 fields are skipped and do not close the current
                        // group.
                        if (rowsctrips.Length == fCount)
                        {
                            TableDescribe table = new TableDescribe();
                            ConstraintItem constraint = new ConstraintItem();
                            Dictionary<string, FieldItem> tmap = new Dictionary<string, FieldItem>();
                            for (int i = 0; i < fCount; i++)
                            {
                                // Every field is trimmed and unescaped before use. An empty field
                                // becomes an empty string, not a typed null.
                                rowsctrips[i] = rowsctrips[i].Trim();
                                row[i] = string.IsNullOrEmpty(rowsctrips[i]) ? string.Empty : EscapeXMLStr(rowsctrips[i], 1, false);
                                // Each position is copied into the table or constraint
                                // description. Position 2, the exported owner, is ignored and
                                // replaced by the current login user.
                                switch (i)
                                {
                                    case 0:
                                        //表名
                                        table.Name = row[0].ToString();
                                        break;
                                    case 1:
                                        //表备注
                                        table.Commonts = row[1].ToString();
                                        break;
                                    case 2:
                                        //用户
                                        table.Owner = AppUtils.CurrentContext.Dao.UserId;
                                        break;
                                    case 3:
                                        //是否创建主键
                                        table.IsCreatePrimaryKey = row[3] == "1" ? true : false;
                                        break;
                                    case 4:
                                        //主键名
                                        table.PrimaryKeyName = row[4].ToString();
                                        break;
                                    case 5:
                                        //表空间
                                        constraint.TableSpace = row[5].ToString();
                                        break;
                                    case 6:
                                        //编码
                                        if (row[6] == "PRIMARY")
                                        {
                                            // A key named PRIMARY, the name MySQL gives every
                                            // primary key, is renamed to PK_ plus the table name.
                                            // For example, table ORDERS gets PK_ORDERS.
                                            constraint.ConstraintName = "PK_" + row[0];
                                        }
                                        else
                                        {
                                            constraint.ConstraintName = row[6];
                                        }
                                        break;
                                    case 7:
                                        //栏位编码
                                        constraint.ColumnName = row[7];
                                        break;
                                    case 8:
                                        //层级
                                        constraint.OrdinalPosition = row[8].ToString();
                                        break;
                                    case 9:
                                        //约束
                                        constraint.ConstraintType = GetConstraintType(row[9]);
                                        break;
                                    case 10:
                                        //是否动态表
                                        constraint.IsDynamic = row[10] == "1" ? true : false;
                                        break;
                                }
                            }
                            ////约束和索引整合/配置自动生效栏位
                            if (context.Dao.DatabaseType == DatabaseType.Oracle)
                            {
                                // On Oracle, constraint names longer than 30 characters are cut to
                                // their first 29. A 35-character name keeps characters 0 to 28.
                                if (constraint.ConstraintName.ToCharArray().Length > 30)
                                {
                                    constraint.ConstraintName = constraint.ConstraintName.Substring(0, 29);
                                }
                            }
                            ////约束和索引整合/配置自动生效栏位
                            List<FieldItem> fields = (List<FieldItem>)tableStruct.Collections[table.Name.ToLower()];
                            // Builds a column-name map for the table from tableStruct.
                            // Dictionary.Add throws if the same column name appears twice.
                            foreach (var item in fields)
                            {
                                tmap.Add(item.ColumnDbName, item);
                            }

                            table.FielItemList = tmap;

                            // The first valid line seeds the previous table and key. That line
                            // joins the first group instead of triggering a flush of an empty one.
                            if (null == preTable)
                            {
                                preTable = table;
                            }
                            if (null == preKey)
                            {
                                preKey = constraint.ConstraintName;
                            }


                            try
                            {
                                // The same table and constraint name, compared case-insensitively,
                                // means another column of the current key. For example, lines for
                                // PK_T on columns A and then B add keys PK_TA and PK_TB to one
                                // group.
                                if (table.Name.ToLower() == preTable.Name.ToLower() && constraint.ConstraintName.ToLower() == preKey.ToLower())
                                {
                                    constraints.Add(constraint.ConstraintName + constraint.ColumnName, constraint);
                                }
                                else
                                {
                                    // The previous group is created before the new one starts.
                                    // Groups belonging to a table named sequences are never
                                    // created.
                                    if (preTable.Name.ToLower() != "sequences".ToLower())
                                    {
                                        DboManager.AddConstraint(preTable, constraints);
                                    }
                                    constraints = new Dictionary<string, ConstraintItem>();
                                    constraints.Add(constraint.ConstraintName + constraint.ColumnName, constraint);
                                }
                                preTable = table;
                                preKey = constraint.ConstraintName;
                                // EndOfStream after a read means this was the last line, so the
                                // open group is created now; no later line will trigger it.
                                if (sreader.EndOfStream)
                                {
                                    if (preTable.Name.ToLower() != "sequences".ToLower())
                                    {
                                        DboManager.AddConstraint(table, constraints);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // These two messages, a second primary key and an index key over
                                // 767 bytes, are tolerated: the failed group is dropped and a new
                                // group starts from the current line. Any other error stops the
                                // import.
                                if (ex.Message.Equals("数据访问错误：Multiple primary key defined")
                                    || ex.Message.Equals("数据访问错误：Specified key was too long; max key length is 767 bytes"))
                                {
                                    preTable = table;
                                    preKey = constraint.ConstraintName;
                                    constraints = new Dictionary<string, ConstraintItem>();
                                    constraints.Add(constraint.ConstraintName + constraint.ColumnName, constraint);
                                }
                                else
                                {
                                    throw ex;
                                }
                            }
                            ReadCount++;
                            fileCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 导入方法【對內】

        /// <summary>
        /// 导入配置项数据表数据
        /// </summary>
        /// <param name="parameters">数据表的字段集合</param>
        /// <param name="tableName">数据表名</param>
        public void Import_TableData(IContext context, string tableName, ICollection<FieldDefine> parameters,
            string fileDirectory, IList<ParamConfigFileNode> synfiles, string delwhere)
        {
            try
            {
                // Uses the same file selection as the FieldItem overload; more than one file node
                // selects the two-file import.
                if (synfiles == null || synfiles.Count < 1)
                {
                    throw new ImportExportException("文件列表不合法");
                }
                string ua_filePath = null;
                string spec_filePath = null;
                string allowEntity = null;
                foreach (ParamConfigFileNode pfile in synfiles)
                {
                    if (!pfile.IsBinoryData)
                    {
                        ua_filePath = fileDirectory + pfile.FileName;
                        allowEntity = pfile.EntitySql;
                    }
                    else
                    {
                        spec_filePath = fileDirectory + pfile.FileName;
                    }
                }

                Import_TableData(context.Dao, tableName, parameters, ua_filePath, spec_filePath, synfiles.Count > 1, delwhere, allowEntity);
                // Clears the cache entry for the temp table code. The private overload sets that
                // code empty, so in that case the call returns at once.
                if (this._Contexinfo != null && _Contexinfo._Temptableinfo != null)
                {
                    DropTempTable(_Contexinfo._Temptableinfo.Code, true);
                }
            }
            catch (Exception ex)
            {
                // The exception is recorded on the context before the cleanup and the rethrow.
                context.MarkException(ex);
                if (_Contexinfo != null && _Contexinfo._Temptableinfo != null)
                {
                    DropTempTable(_Contexinfo._Temptableinfo.Code, true);
                }
                throw ex;
            }
        }

        #endregion

        #region 导入方法内部实现【对内】

        /// <summary>
        /// 导入系统数据表数据
        /// </summary>
        /// <param name="uafilePath">导入文件路径</param>
        /// <param name="parameters">导入字段集合</param>
        /// <param name="tableName">导入的目标表名</param>
        private void Import_TableData(IDao impdao, string tableName, ICollection<FieldItem> parameters, string uafilePath, string specfilePath, bool containBinary, string delwhere, string allowEntity, bool isBackup)
        {
            // Imports a system table. Without a data file, it only deletes the rows matched by
            // delwhere. Otherwise it deletes them (except in backup mode), records the target in a
            // new ContexInfo, checks the column list and inserts through one of the
            // ImportSysTableWithTxtTotal overloads.
            try
            {
                //表头无数据
                if (parameters.Count < 1)
                {
                    throw new ImportExportException("表集合参数为空");
                }

                //表不存在
                if (string.IsNullOrEmpty(tableName))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                string error;
                //无数据且不包含二进制导入只删除数据
                if (string.IsNullOrEmpty(uafilePath) || !File.Exists(uafilePath))
                {
                    // The export leaves no data file for a table with no rows. A missing file
                    // therefore means only deleting the matched rows here, and any spec file is
                    // ignored.
                    if (DelTableData(impdao, tableName, delwhere, allowEntity, out error) < 0)
                    {
                        throw new ImportExportException(string.Format("删除数据错误--{0}", error));
                    }
                    return;
                }
                //覆盖备份模式：需要自动创建数据库结构后再导入，因此不需要先删除原来的数据表
                if (!isBackup && DelTableData(impdao, tableName, delwhere, allowEntity, out error) < 0)
                {
                    throw new ImportExportException(string.Format("删除数据错误--{0}", error));
                }

                //初始化目标数据表及全局表集合
                _Contexinfo = new ContexInfo(uafilePath, tableName);
                // A new ContexInfo replaces any earlier one. It carries the file path and table
                // name that ImportSysTableWithTxtTotal reads.
                TableDescribe target = DboManager.GetTable(tableName);
                _Contexinfo.Tabledbinfo = target;
                _Contexinfo.Fielddbcols = parameters;
                #region 表结构比较
                List<string> logArr = new List<string>();
                //导出的int类型大于等于32768的时候相当于它是long类型
                if (!isBackup)
                {
                    // Outside backup mode, the file's column list must match the table's. Table
                    // columns of type Int64 are treated as String for this comparison, so a String
                    // column in the file matches them.
                    var newParameters = DboManager.GetTableFields(tableName);
                    var newParameterList = Utility.ConvertCollection(newParameters);
                    foreach (var item in newParameterList)
                    {
                        if (item.DbDataType == DataType.Int64)
                        {
                            item.DbDataType = DataType.String;
                        }
                    }
                    // A mismatch puts every offending column name, comma-joined, into the
                    // exception message.
                    if (!CompareTableStruct(parameters, newParameterList, ref logArr))
                    {
                        string error2 = string.Join(",", logArr.ToArray());
                        throw new ImportExportException(error2);
                    }
                }
                #endregion

                _Contexinfo.Tempfielddbcols = parameters;

                string tmepTableName = string.Empty;
                // The temp table name is set empty, so the DropTempTable calls in the public entry
                // point do nothing for this import.
                _Contexinfo.Temptabledbinfo.Name = tmepTableName;
                // Without a spec file, all columns are bulk inserted from one file. With one, rows
                // are inserted one at a time, pairing the main and spec files line by line.
                if (!containBinary)
                {
                    ImportSysTableWithTxtTotal(impdao, containBinary, delwhere, allowEntity);
                }
                else
                {
                    ImportSysTableWithTxtTotal(impdao, containBinary, delwhere, allowEntity, uafilePath, specfilePath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Imports a table described by the runtime table definitions. An empty or missing single
        /// data file only deletes the matched rows. Otherwise the definition is looked up by code
        /// and the file's fields are compared by Code and Type with the defined fields. Rows are
        /// then inserted by ImportWithTxtTotal or, with a spec file, ImportWithTxtTotal_New; both
        /// helpers do the deletion themselves.
        /// </summary>
        private void Import_TableData(IDao impdao, string tableName, ICollection<FieldDefine> parameters, string uafilePath, string specfilePath, bool containBinary, string delwhere, string allowEntity)
        {
            try
            {

                //表头无数据
                if (parameters.Count < 1)
                {
                    throw new ImportExportException("表集合参数为空");
                }

                //表不存在
                if (string.IsNullOrEmpty(tableName))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                string error;
                //无数据且不包含二进制导入只删除数据
                if (!containBinary && (string.IsNullOrEmpty(uafilePath) || !File.Exists(uafilePath) || !FileHasContent(uafilePath)))
                {
                    if (DelTableData(impdao, tableName, delwhere, allowEntity, out error) < 0)
                    {
                        throw new ImportExportException(string.Format("删除数据错误--{0}", error));
                    }
                    return;
                }

                //初始化目标数据表及全局表集合
                _Contexinfo = new ContexInfo(uafilePath, tableName);
                // The table definition and its fields come from the runtime controller, so the
                // file is checked against the definition, not the physical table.
                var manager = DataDefinitionsManagerFactory.NewInstance();
                var runCon = manager.GetRuntimeController();
                TableDefine target = runCon.QueryTableDefineByCode(tableName);
                _Contexinfo._Tableinfo = target;
                var targetFields = runCon.GetAllFieldsInTable(target.ID);
                _Contexinfo._Fieldcols = parameters;
                if (_Contexinfo._Tableinfo == null || _Contexinfo._Fieldcols == null)
                {
                    throw new ImportExportException("本地数据表不存在或存在错误");
                }

                #region 表结构比较
                List<string> logArr = new List<string>();
                if (!CompareTableStruct(parameters, targetFields, ref logArr))
                {
                    string error2 = string.Join(",", logArr.ToArray());
                    throw new ImportExportException(error2);
                }
                #endregion

                _Contexinfo.Tempfieldcols = parameters;

                string tmepTableName = string.Empty;
                // As in the system-table path, the temp code is set empty, so the later
                // DropTempTable call returns at once.
                _Contexinfo._Temptableinfo.Code = tmepTableName;
                if (!containBinary)
                {
                    ImportWithTxtTotal(impdao, containBinary, delwhere, allowEntity);
                }
                else
                {
                    ImportWithTxtTotal_New(impdao, containBinary, delwhere, allowEntity, uafilePath, specfilePath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region 导入【系统数据表】
        /// <summary>
        /// Bulk loads one tab-separated file into Tabledbinfo. Values are gathered column by column
        /// into lists and sent every 3000 rows as one array-bound insert. The sum of all batch
        /// results is then checked against the number of accepted lines.
        /// </summary>
        private void ImportSysTableWithTxtTotal(IDao impDao, bool isBinary, string delwhere, string allowEntity)
        {
            int ReadCount = 0;
            int fileCount = 0;
            int fileIndex = 0;
            DatabaseType databaseType = impDao.DatabaseType;
            try
            {
                // Nothing happens when the shared context has not been set up; the private
                // Import_TableData sets it before calling.
                if (this._contexinfo == null || _contexinfo.Tabledbinfo == null || string.IsNullOrEmpty(_contexinfo.Tabledbinfo.Name))
                {
                    return;
                }
                if (!impDao.ExistsTable(_contexinfo.Tabledbinfo.Name))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                //当要导入的数据集，不为空时
                if (object.Equals(_Contexinfo.Tempfielddbcols, null))
                {
                    return;
                }
                // With isBinary false, this keeps key columns plus every column that is neither
                // VarBinary nor CharLong. Each file line must have exactly that many fields.
                IList<FieldItem> fieldItemList = CollectionToList(_Contexinfo.Tempfielddbcols, isBinary);
                if (object.Equals(fieldItemList, null))
                {
                    return;
                }

                //生成当前数据项的插入语句
                StringBuilder stb = Utility.GenInSertSql(fieldItemList, _Contexinfo.Tabledbinfo.Name, false);
                if (object.Equals(stb, null))
                {
                    return;
                }
                // There is one BulkValuesParameter and one value list per column; values[i] holds
                // column i of every buffered row.
                BulkValuesParameter[] bulkValues = new BulkValuesParameter[fieldItemList.Count];
                List<object>[] values = new List<object>[fieldItemList.Count];


                //数据行string
                string strLineByte;
                string[] rowByte = new string[fieldItemList.Count];

                if (!File.Exists(_Contexinfo._FilePath))
                {
                    throw new ImportExportException("文件路径为空");
                }
                using (StreamReader sreader = new StreamReader(_Contexinfo._FilePath, Encoding.Unicode, false))
                {
                    while ((strLineByte = sreader.ReadLine()) != null)
                    {
                        for (int i = 0; i < rowByte.Length; i++)
                        {
                            rowByte[i] = null;
                        }
                        string[] tempRowByte = strLineByte.Split(Convert.ToChar(Convert.ToInt32("9")));

                        rowByte = tempRowByte;

                        // Lines with a different field count are skipped and not counted, so they
                        // do not affect the final check.
                        if (rowByte.Length == fieldItemList.Count)
                        {
                            for (int i = 0; i < fieldItemList.Count; i++)
                            {
                                if (object.Equals(values[i], null))
                                {
                                    values[i] = new List<object>();
                                }
                                if (Utility.NumberType(fieldItemList[i].DbDataType))
                                {
                                    rowByte[i] = rowByte[i].Trim();
                                }
                                // A nullable updatetime column always gets the type's null value
                                // from Utility.TranslateNull, whatever the file holds.
                                if (fieldItemList[i].ColumnDbName.ToLower() == "updatetime".ToLower() && fieldItemList[i].AllowDBNull == true)
                                {
                                    values[i].Add(Utility.TranslateNull(fieldItemList[i].DbDataType));
                                }
                                else
                                {
                                    if (fieldItemList[i].DbDataType != DataType.VarBinary && fieldItemList[i].DbDataType != DataType.CharLong)
                                    {
                                        // Empty fields become the type's null value; other fields
                                        // are unescaped, turning the tab, carriage-return and
                                        // line-feed markers back into characters. VarBinary and
                                        // CharLong values are Base64-decoded instead.
                                        values[i].Add(string.IsNullOrEmpty(rowByte[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : EscapeXMLStr(rowByte[i], 1, false));
                                    }
                                    else if (fieldItemList[i].DbDataType == DataType.VarBinary)
                                    {

                                        values[i].Add(string.IsNullOrEmpty(rowByte[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : com.miletra.util.ConvertBase64.DecodeBase64ToByteArray(rowByte[i]));
                                    }
                                    else
                                    {
                                        values[i].Add(string.IsNullOrEmpty(rowByte[i]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : com.miletra.util.ConvertBase64.DecodeBase64ToCharArray(rowByte[i]));
                                    }
                                }
                            }
                            // fileIndex counts rows in the open batch from 0. When the 3000th row
                            // is added it is 2999: the batch is sent and must report 3000 rows,
                            // then fileIndex becomes -1 and the increment below makes it 0.
                            if (fileIndex >= 2999)
                            {
                                for (int i = 0; i < fieldItemList.Count; i++)
                                {
                                    var vitemsType = fieldItemList[i].DbDataType;
                                    if (databaseType == DatabaseType.Oracle)
                                    {
                                        // Oracle date and time columns are bound as string arrays.
                                        // Every other column, and every MySQL column, uses the
                                        // DbType mapped from its DataType.
                                        if (vitemsType == DataType.Date || vitemsType == DataType.DateTime || vitemsType == DataType.Time)
                                        {
                                            string[] vitems = new string[values[i].Count];
                                            for (int j = 0; j < vitems.Length; j++)
                                            {
                                                vitems[j] = System.Convert.ToString(values[i][j]);
                                            }
                                            bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, DbType.String, vitems);
                                        }
                                        else
                                        {
                                            bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i].ToArray());
                                        }
                                    }
                                    else if (databaseType == DatabaseType.MySql)
                                    {
                                        bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i].ToArray());
                                    }
                                }
                                int executeNoQueryCount = impDao.ForBulkOps().ExecuteNonQuery(stb.ToString(), 0, bulkValues);
                                // The bulk call must report exactly the buffered row count, or the
                                // import stops with an error.
                                if (executeNoQueryCount != fileIndex + 1)
                                {
                                    throw new ImportExportException("执行插入表数据出错");
                                }
                                fileIndex = -1;
                                for (int i = 0; i < values.Length; i++)
                                {
                                    values[i].Clear();
                                }
                                fileCount++;
                            }
                            ReadCount++;
                            fileIndex++;
                        }
                    }
                }
                // No accepted lines means nothing to insert and no error.
                if (ReadCount < 1)
                {
                    return;
                }
                for (int i = 0; i < fieldItemList.Count; i++)
                {
                    var vitemsType = fieldItemList[i].DbDataType;
                    if (databaseType == DatabaseType.Oracle)
                    {
                        if (vitemsType == DataType.Date || vitemsType == DataType.DateTime || vitemsType == DataType.Time)
                        {
                            string[] vitems = new string[values[i].Count];
                            for (int j = 0; j < vitems.Length; j++)
                            {
                                vitems[j] = System.Convert.ToString(values[i][j]);
                            }
                            bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, DbType.String, vitems);
                        }
                        else
                        {
                            bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i].ToArray());
                        }
                    }
                    else if (databaseType == DatabaseType.MySql)
                    {
                            bulkValues[i] = new BulkValuesParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i].ToArray());
                    }
                }
                // Sends the last, partial batch.
                int executeNoQueryCount2 = impDao.ForBulkOps().ExecuteNonQuery(stb.ToString(), 0, bulkValues);

                // For example, 7500 accepted lines give two full batches (fileCount 2) and a last
                // batch of 1500; 1500 + 2 * 3000 = 7500 passes the check.
                if (executeNoQueryCount2 + fileCount * 3000 != ReadCount)
                {
                    throw new ImportExportException("执行插入数据出错");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Inserts rows one at a time from a main file and a spec file read in step, where line n
        /// of each belongs to row n. Non-LOB values come from the main line in order and LOB values
        /// from the spec line in order. Reading stops at the end of the shorter file, and the
        /// method throws if no insert affected exactly one row.
        /// </summary>
        private void ImportSysTableWithTxtTotal(IDao impDao, bool containBinary, string delwhere, string allowEntity, string uaFilePath, string specFilePath)
        {
            int ReadCount = 0;
            int fileCount = 0;
            DatabaseType databaseType = impDao.DatabaseType;
            StreamReader sreader = null;
            StreamReader sreaderSpec = null;
            try
            {
                if (this._contexinfo == null || _contexinfo.Tabledbinfo == null || string.IsNullOrEmpty(_contexinfo.Tabledbinfo.Name))
                {
                    return;
                }
                if (!impDao.ExistsTable(_contexinfo.Tabledbinfo.Name))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                //当要导入的数据集，不为空时
                if (object.Equals(_Contexinfo.Tempfielddbcols, null))
                {
                    return;
                }
                // The full column list is used here, LOB columns included, since the spec file
                // supplies them.
                IList<FieldItem> fieldItemList = CollectionToList(_Contexinfo.Tempfielddbcols);
                CollectionToList_New(new List<FieldItem>(_Contexinfo.Tempfielddbcols), true);
                if (object.Equals(fieldItemList, null))
                {
                    return;
                }

                //生成当前数据项的插入语句
                StringBuilder stb = Utility.GenInSertSql(fieldItemList, _Contexinfo.Tabledbinfo.Name, false);
                if (object.Equals(stb, null))
                {
                    return;
                }
                IDaParameter[] daparams = new IDaParameter[fieldItemList.Count];
                object[] values = new object[fieldItemList.Count];//二进制判断用

                //数据行string
                string strLine;
                string strLineSpec;
                string[] row = null;
                string[] rowSpec = null;
                if (!File.Exists(uaFilePath) || (containBinary && !File.Exists(specFilePath)))
                {
                    throw new ImportExportException("文件路径为空");
                }
                sreader = new StreamReader(uaFilePath, Encoding.Unicode, false);
                sreaderSpec = new StreamReader(specFilePath, Encoding.Unicode, false);
                // The main line is read first; once the main file ends, the spec file is not read
                // again.
                while ((strLine = sreader.ReadLine()) != null && (strLineSpec = sreaderSpec.ReadLine()) != null)
                {
                    row = strLine.Split(Convert.ToChar(Convert.ToInt32("9")));
                    rowSpec = strLineSpec.Split(Convert.ToChar(Convert.ToInt32("9")));

                    if (!FileHasContent(uaFilePath))
                    {
                        // A pair is accepted when its two field counts add up to the column count
                        // or to one more than it; other pairs are skipped.
                        if (row.Length + rowSpec.Length != fieldItemList.Count && row.Length + rowSpec.Length - 1 != fieldItemList.Count)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (row.Length + rowSpec.Length != fieldItemList.Count && row.Length + rowSpec.Length - 1 != fieldItemList.Count)
                        {
                            continue;
                        }
                    }
                    // j walks the main line and m walks the spec line, while i walks the columns.
                    int j = 0;
                    int m = 0;
                    for (int i = 0; i < fieldItemList.Count; i++)
                    {
                        // For example, columns ID, NAME, PIC (VarBinary) and UPDATETIME take ID
                        // and NAME from main fields 0 and 1 and PIC from spec field 0. UPDATETIME
                        // becomes null while still using up main field 2.
                        if (fieldItemList[i].ColumnDbName.ToLower() != ("updatetime").ToLower())
                        {
                            DataType ftype = fieldItemList[i].DbDataType;
                            if (ftype != DataType.VarBinary && ftype != DataType.CharLong && ftype != DataType.LongVarBinary)
                            {
                                if (Utility.NumberType(ftype))
                                {
                                    row[j] = row[j].Trim();
                                }
                                values[i] = string.IsNullOrEmpty(row[j]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : EscapeXMLStr(row[j], 1, false);
                                j++;
                            }
                            else
                            {
                                if (ftype == DataType.VarBinary || ftype == DataType.LongVarBinary)
                                {
                                    values[i] = string.IsNullOrEmpty(rowSpec[m]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : com.miletra.util.ConvertBase64.DecodeBase64ToByteArray(rowSpec[m]);
                                }
                                else
                                {
                                    values[i] = string.IsNullOrEmpty(rowSpec[m]) ? Utility.TranslateNull(fieldItemList[i].DbDataType) : com.miletra.util.ConvertBase64.DecodeBase64ToCharArray(rowSpec[m]);
                                }
                                m++;
                            }
                        }
                        else
                        {
                            // updatetime is always loaded as null here, nullable or not, and still
                            // consumes one main-line field.
                            values[i] = Utility.TranslateNull(fieldItemList[i].DbDataType);
                            j++;
                        }

                    }
                    for (int i = 0; i < fieldItemList.Count; i++)
                    {
                        DataType itemDataType = fieldItemList[i].DbDataType;

                        // On both databases, date and time columns are bound as trimmed strings;
                        // other columns use the DbType mapped from their DataType.
                        if (databaseType == DatabaseType.Oracle)
                        {
                            if (itemDataType == DataType.Date || itemDataType == DataType.DateTime || itemDataType == DataType.Time)
                            {
                                daparams[i] = impDao.CreateParameter(fieldItemList[i].ColumnDbName, DbType.String, values[i].ToString().Trim());
                            }
                            else
                            {
                                daparams[i] = impDao.CreateParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i]);
                            }
                        }
                        else if (databaseType == DatabaseType.MySql)
                        {
                            if (itemDataType == DataType.Date || itemDataType == DataType.DateTime || itemDataType == DataType.Time)
                            {
                                daparams[i] = impDao.CreateParameter(fieldItemList[i].ColumnDbName, DbType.String, values[i].ToString().Trim());
                            }
                            else
                            {
                                daparams[i] = impDao.CreateParameter(fieldItemList[i].ColumnDbName, Utility.DataTypeToDb(fieldItemList[i].DbDataType), values[i]);
                            }
                        }
                    }
                    // Only inserts that report exactly one affected row count as successes.
                    if (impDao.ExecuteNonQuery(stb.ToString(), daparams) == 1)
                    {
                        fileCount++;
                    }
                    ReadCount++;
                }
                // The import fails only when no row at all was inserted; partial success returns
                // normally.
                if (fileCount > 0)
                {
                    return;
                }
                else
                {
                    throw new ImportExportException("执行插入数据出错");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The readers are not in using blocks, so they are disposed here on every path.
                if (sreader != null)
                {
                    sreader.Dispose();
                }
                if (sreaderSpec != null)
                {
                    sreaderSpec.Dispose();
                }
            }
        }
        #endregion

        #region 导入【数据表】

        /// <summary>
        /// Bulk import for defined tables, with the same 3000-row batching and final count check as
        /// ImportSysTableWithTxtTotal. Columns are FieldDefine entries bound by FieldName. The
        /// target rows are deleted here, just before the file is read, when isBinary is false.
        /// </summary>
        private void ImportWithTxtTotal(IDao impDao, bool isBinary, string delwhere, string allowentity)
        {
            int ReadCount = 0;
            int fileCount = 0;
            int fileIndex = 0;
            try
            {
                if (this._contexinfo == null || _contexinfo._Tableinfo == null || string.IsNullOrEmpty(_contexinfo._Tableinfo.Code))
                {
                    return;
                }
                if (!impDao.ExistsTable(_contexinfo._Tableinfo.Code))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                //当要导入的数据集，不为空时
                if (object.Equals(_Contexinfo.Tempfieldcols, null))
                {
                    return;
                }
                // Keeps fields whose ID is among the business key IDs, plus every field that is
                // neither BinaryLob nor Doc. Each line must have exactly that many fields.
                IList<FieldDefine> fieldItemList = CollectionToList(_Contexinfo._Tableinfo.BizKeyFieldsID, _Contexinfo.Tempfieldcols, isBinary);
                // The statement binds parameters by FieldName and wraps Date, DateTime and Time
                // parameters in to_date, as built by GenInSertSql.
                StringBuilder stb = GenInSertSql(fieldItemList, _Contexinfo._Tableinfo.Code);

                BulkValuesParameter[] bulkValues = new BulkValuesParameter[fieldItemList.Count];
                List<object>[] values = new List<object>[fieldItemList.Count];
                //数据行string
                string strLine;
                string[] row = new string[fieldItemList.Count];
                string error;
                // Deletion runs after the statement is built but before any line is read.
                if (!isBinary && DelTableData(impDao, _contexinfo._Tableinfo.Code, delwhere, allowentity, out error) < 0)
                {
                    throw new ImportExportException(string.Format("删除数据错误--{0}", error));
                }
                using (StreamReader sreader = new StreamReader(_Contexinfo._FilePath, Encoding.Unicode, false))
                {
                    while ((strLine = sreader.ReadLine()) != null)
                    {
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = null;
                        }
                        row = strLine.Split(Convert.ToChar(Convert.ToInt32("9")));
                        if (fieldItemList.Count == row.Length)
                        {
                            for (int i = 0; i < fieldItemList.Count; i++)
                            {
                                if (object.Equals(values[i], null))
                                {
                                    values[i] = new List<object>();
                                }
                                if (Utility.NumberType(fieldItemList[i].Type))
                                {
                                    row[i] = row[i].Trim();
                                }
                                if (fieldItemList[i].Type != FieldType.BinaryLob && fieldItemList[i].Type != FieldType.Doc)
                                {
                                    // Values map as in the system-table import: empty fields
                                    // become the type's null and text is unescaped. BinaryLob and
                                    // Doc values are Base64-decoded.
                                    values[i].Add(string.IsNullOrEmpty(row[i]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[i].Type)) : EscapeXMLStr(row[i], 1, false));
                                }
                                else if (fieldItemList[i].Type == FieldType.BinaryLob)
                                {
                                    values[i].Add(string.IsNullOrEmpty(row[i]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[i].Type)) : com.miletra.util.ConvertBase64.DecodeBase64ToByteArray(row[i]));
                                }
                                else
                                {
                                    values[i].Add(string.IsNullOrEmpty(row[i]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[i].Type)) : com.miletra.util.ConvertBase64.DecodeBase64ToCharArray(row[i]));
                                }
                            }
                            // Batching works as traced in ImportSysTableWithTxtTotal: 3000 rows
                            // per call, each call checked against the buffered count.
                            if (fileIndex >= 2999)
                            {
                                for (int i = 0; i < fieldItemList.Count; i++)
                                {
                                    // Date, DateTime and Time values are bound as strings, so the
                                    // to_date calls in the statement parse them.
                                    if (fieldItemList[i].Type == FieldType.Date || fieldItemList[i].Type == FieldType.DateTime || fieldItemList[i].Type == FieldType.Time)
                                    {
                                        string[] vitems = new string[values[i].Count];
                                        for (int j = 0; j < vitems.Length; j++)
                                        {
                                            vitems[j] = System.Convert.ToString(values[i][j]);
                                        }
                                        bulkValues[i] = new BulkValuesParameter(fieldItemList[i].FieldName, DbType.String, vitems);
                                    }
                                    else
                                    {
                                        bulkValues[i] = new BulkValuesParameter(fieldItemList[i].FieldName, Utility.FieldTypeToDbType(fieldItemList[i].Type), values[i].ToArray());
                                    }
                                }
                                if (impDao.ForBulkOps().ExecuteNonQuery(stb.ToString(), 0, bulkValues) != fileIndex + 1)
                                {
                                    throw new ImportExportException("执行插入表数据出错");
                                }
                                fileIndex = -1;
                                for (int i = 0; i < values.Length; i++)
                                {
                                    values[i].Clear();
                                }
                                fileCount++;
                            }
                            fileIndex++;
                            ReadCount++;
                        }
                    }
                }
                if (ReadCount < 1)
                {
                    return;
                }
                for (int i = 0; i < fieldItemList.Count; i++)
                {
                    if (fieldItemList[i].Type == FieldType.Date || fieldItemList[i].Type == FieldType.DateTime || fieldItemList[i].Type == FieldType.Time)
                    {
                        string[] vitems = new string[values[i].Count];
                        for (int j = 0; j < vitems.Length; j++)
                        {
                            vitems[j] = System.Convert.ToString(values[i][j]);
                        }
                        bulkValues[i] = new BulkValuesParameter(fieldItemList[i].FieldName, DbType.String, vitems);
                    }
                    else
                    {
                        bulkValues[i] = new BulkValuesParameter(fieldItemList[i].FieldName, Utility.FieldTypeToDbType(fieldItemList[i].Type), values[i].ToArray());
                    }
                }
                int executeNoQueryCount = impDao.ForBulkOps().ExecuteNonQuery(stb.ToString(), 0, bulkValues);
                // Accepted lines must equal the number of full batches times 3000 plus the size of
                // the last batch.
                if (executeNoQueryCount + fileCount * 3000 != ReadCount)
                {
                    throw new ImportExportException("执行插入数据出错");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Row-by-row import of a defined table from a main file and a spec file read in step.
        /// Every defined field is used: BinaryLob and Doc values come from the spec line in order,
        /// and all others from the main line. A pair is used only when its field counts add up
        /// exactly to the field count, and the method throws if no insert affected one row.
        /// </summary>
        private void ImportWithTxtTotal_New(IDao impDao, bool containBinary, string delwhere, string allowentity, string uaFilePath, string specFilePath)
        {
            int ReadCount = 0;
            int fileCount = 0;
            StreamReader sreader = null;
            StreamReader sreaderSpec = null;
            try
            {
                if (this._contexinfo == null || _contexinfo._Tableinfo == null || string.IsNullOrEmpty(_contexinfo._Tableinfo.Code))
                {
                    return;
                }
                if (!impDao.ExistsTable(_contexinfo._Tableinfo.Code))
                {
                    throw new ImportExportException("数据表{0}不存在");
                }

                //当要导入的数据集，不为空时
                if (object.Equals(_Contexinfo.Tempfieldcols, null))
                {
                    return;
                }
                IList<FieldDefine> fieldItemList = CollectionToList(_Contexinfo.Tempfieldcols);
                CollectionToList_New(_Contexinfo._Tableinfo.BizKeyFieldsID, _Contexinfo.Tempfieldcols, true);

                //生成当前数据项的插入语句
                StringBuilder stb = GenInSertSql(fieldItemList, _Contexinfo._Tableinfo.Code);

                IDaParameter[] daparams = new IDaParameter[fieldItemList.Count];
                object[] values = new object[fieldItemList.Count];

                //数据行string
                string strLine;
                string[] row = null;

                if (!File.Exists(uaFilePath) || (containBinary && !File.Exists(specFilePath)))
                {
                    throw new ImportExportException("文件路径为空");
                }
                string error1;
                // Deletion runs only after the checks above confirm the files exist.
                if (DelTableData(impDao, _contexinfo._Tableinfo.Code, delwhere, allowentity, out error1) < 0)
                {
                    throw new ImportExportException(string.Format("删除数据错误--{0}", error1));
                }
                sreader = new StreamReader(uaFilePath, Encoding.Unicode, false);
                sreaderSpec = new StreamReader(specFilePath, Encoding.Unicode, false);
                string strLineSpec;
                string[] rowspec = null;
                while ((strLine = sreader.ReadLine()) != null && (strLineSpec = sreaderSpec.ReadLine()) != null)
                {
                    row = strLine.Split(Convert.ToChar(Convert.ToInt32("9")));
                    rowspec = strLineSpec.Split(Convert.ToChar(Convert.ToInt32("9")));

                    // For example, fields ID, NAME and FILE (BinaryLob) need a main line of 2
                    // fields and a spec line of 1; a pair with 2 and 2 fields is skipped.
                    if (row.Length + rowspec.Length == fieldItemList.Count)
                    {
                        int i = 0;
                        int m = 0;
                        for (int j = 0; j < fieldItemList.Count; j++)
                        {
                            if (fieldItemList[j].Type != FieldType.BinaryLob && fieldItemList[j].Type != FieldType.Doc)
                            {
                                if (Utility.NumberType(fieldItemList[j].Type))
                                {
                                    row[i] = row[i].Trim();
                                }
                                values[j] = string.IsNullOrEmpty(row[i]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[j].Type)) : EscapeXMLStr(row[i], 1, false);
                                i++;
                            }
                            else
                            {
                                if (fieldItemList[j].Type == FieldType.BinaryLob)
                                {
                                    values[j] = string.IsNullOrEmpty(rowspec[m]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[j].Type)) : com.miletra.util.ConvertBase64.DecodeBase64ToByteArray(rowspec[m]);
                                }
                                else
                                {
                                    values[j] = string.IsNullOrEmpty(rowspec[m]) ? Utility.TranslateNull(Utility.FieldTypeToDataType(fieldItemList[j].Type)) : com.miletra.util.ConvertBase64.DecodeBase64ToCharArray(rowspec[m]);
                                }
                                m++;
                            }
                        }
                        for (int j = 0; j < fieldItemList.Count; j++)
                        {
                            if (fieldItemList[j].Type == FieldType.Date || fieldItemList[j].Type == FieldType.DateTime || fieldItemList[j].Type == FieldType.Time)
                            {
                                // Date-like values are bound as the strings written by the export,
                                // for to_date in the statement to convert.
                                daparams[j] = impDao.CreateParameter(fieldItemList[j].FieldName, DbType.String, values[j]);
                            }
                            else
                            {
                                daparams[j] = impDao.CreateParameter(fieldItemList[j].FieldName, Utility.FieldTypeToDbType(fieldItemList[j].Type), values[j]);
                            }
                        }
                        if (impDao.ExecuteNonQuery(stb.ToString(), daparams) == 1)
                        {
                            fileCount++;
                        }
                        ReadCount++;
                    }
                }
                // The import fails only when nothing was inserted; skipped pairs and single failed
                // inserts are otherwise tolerated.
                if (fileCount < 1)
                {
                    throw new ImportExportException("执行插入数据出错");
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sreader != null)
                {
                    sreader.Dispose();
                }
                if (sreaderSpec != null)
                {
                    sreaderSpec.Dispose();
                }
            }
        }
        #endregion
        #endregion

        #region 公用方法
        /// <summary>
        /// 字符转换成XML文本节点的合法文本节点(客服转义字符)
        /// </summary>
        //type=0 转 type=1 反转 type=2 去\0
        private string EscapeXMLStr(string souceStr, int type, bool binary)
        {
            // Null or empty input returns an empty string in every mode, and a type other than 0,
            // 1 or 2 also returns an empty string.
            if (string.IsNullOrEmpty(souceStr))
            {
                return "";
            }

            string returnStr = "";
            //转换
            if (type == 0)
            {
                // Type 0 escapes: a tab becomes &*%;, a carriage return &#$; and a line feed @~^,
                // so a value fits on one tab-separated line. A NUL is kept only when binary is
                // true, and every call in this class passes false. For example, a, tab, b, line
                // feed becomes a&*%;b@~^.
                char[] bytechar = souceStr.ToCharArray();
                for (int i = 0; i < bytechar.Length; i++)
                {
                    switch (bytechar[i])
                    {
                        case (char)0x0000:
                            {
                                if (binary)
                                {
                                    returnStr = returnStr + bytechar[i];
                                }
                            }
                            break;
                        case '\x0009':
                            {
                                returnStr = returnStr + "&*%;";

                            }
                            break;

                        case '\x000D':
                            {
                                returnStr = returnStr + "&#$;";
                            }
                            break;

                        case '\x000a':
                            {
                                returnStr = returnStr + "@~^";
                            }
                            break;
                        default:
                            {
                                returnStr = returnStr + bytechar[i];
                            }
                            break;
                    }
                }
                return returnStr;
            }
            //反转转
            else if (type == 1)
            {
                // Type 1 unescapes, repeating until no marker remains, so a marker formed by an
                // earlier replacement is also turned back into its character.
                while (souceStr.Contains("&*%;") || souceStr.Contains("&#$;") || souceStr.Contains("@~^"))
                {
                    if (souceStr.Contains("&*%;"))
                    {
                        souceStr = souceStr.Replace("&*%;", "\t");
                    }
                    if (souceStr.Contains("&#$;"))
                    {
                        souceStr = souceStr.Replace("&#$;", "\r");
                    }
                    if (souceStr.Contains("@~^"))
                    {
                        souceStr = souceStr.Replace("@~^", "\n");
                    }
                }

                returnStr = souceStr;
                return returnStr;
            }
            else if (type == 2)//去\0
            {
                // Type 2 copies every character except NUL.
                char[] bytechar = souceStr.ToCharArray();
                for (int i = 0; i < bytechar.Length; i++)
                {
                    char c = bytechar[i];
                    switch (c)
                    {
                        case '\0':
                            break;
                        default:
                            {
                                returnStr = returnStr + bytechar[i];
                            }
                            break;
                    }
                }
            }

            return returnStr;
        }


        /// <summary>
        /// 判断是否包含二进制类型
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool IsContainBinary(IList<FieldItem> list, out int binaryCount)
        {
            // Counts the column types the export sends to the spec file: VarBinary, CharLong and
            // LongVarBinary. A null or empty list gives false with a count of 0.
            binaryCount = 0;
            if (object.Equals(list, null) || list.Count == 0)
            {
                return false;
            }
            for (int i = 0, ei = list.Count; i < ei; i++)
            {
                DataType ftype = list[i].DbDataType;
                if (ftype == DataType.VarBinary || ftype == DataType.CharLong || ftype == DataType.LongVarBinary)
                {
                    binaryCount = binaryCount + 1;
                }
            }
            if (binaryCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts only CharLong columns; the export uses the result to flush the main file after
        /// every row.
        /// </summary>
        private bool IsContainClob(IList<FieldItem> list, out int clobCount)
        {
            clobCount = 0;
            if (object.Equals(list, null) || list.Count < 1)
            {
                return false;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].DbDataType == DataType.CharLong)
                {
                    clobCount = clobCount + 1;
                }
            }
            if (clobCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>删除成功返回true 反之false</returns>
        public bool DropTempTable(string tableName, bool isCachManager)
        {
            // Runs no SQL: a non-empty name is only removed from TempTableCacheManager, and only
            // when isCachManager is true. An empty name returns true at once, and any cache error
            // is rethrown.
            try
            {
                if (string.IsNullOrEmpty(tableName))
                {
                    return true;
                }
                if (isCachManager)
                {
                    TempTableCacheManager.DeleteCache(tableName);
                }
                return true;

            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 过滤字符串 防止sql注入
        /// </summary>
        /// <param name="type">type=0 转义 type=1 反转义</param>
        /// <returns>返回字符串</returns>
        public string UseEscapeStr(string srcStr, int type)
        {
            // Type 0 turns each $ into the text 0x24 and type 1 turns 0x24 back into $, so A$B
            // becomes A0x24B and back. Type 1 also converts a literal 0x24 that was never escaped,
            // and any other type returns an empty string.
            if (string.IsNullOrEmpty(srcStr))
            {
                return "";
            }
            string preid = "";
            char[] bytechar = srcStr.ToCharArray();
            //转换
            if (type == 0)
            {
                for (int i = 0; i < bytechar.Length; i++)
                {
                    char c = bytechar[i];
                    switch (c)
                    {
                        case '$':
                            {
                                preid = preid + "0x24";
                            }
                            break;
                        default:
                            {
                                preid = preid + bytechar[i];
                            }
                            break;
                    }
                }
            }
            //反转换
            else if (type == 1)
            {
                while (srcStr.Contains("0x24"))
                {
                    srcStr = srcStr.Replace("0x24", "$");
                }
                preid = srcStr;
            }
            return preid;
        }

        /// <summary>
        /// 判断文件是否有内容
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool FileHasContent(string filePath)
        {
            // Returns true only for an existing file longer than zero bytes. A missing file makes
            // FileInfo.Length throw, and the catch turns that into false.
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }
                System.IO.FileInfo file = new System.IO.FileInfo(filePath);
                if (file == null)
                {
                    return false;
                }
                return file.Length > 0 ? true : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  删除备份系统数据表数据 
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private int DelTableData(IDao dao, string tableName, string delWhere, string allowEntity, out string error)
        {
            // Returns the affected row count, 0 included, or -1 for an empty table name or a
            // failed statement; error then holds the message, SQL and stack. The SQL form is
            // chosen by the type of AppUtils.CurrentContext.Dao, but the statement runs on the dao
            // passed in.
            string sql = string.Empty;
            try
            {
                error = string.Empty;
                if (string.IsNullOrEmpty(tableName))
                {
                    return -1;
                }
                StringBuilder stb = new StringBuilder();
                //增量同步需求：保留原来entitysql不允许改变的数据
                if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    // Oracle gets alias a, so delWhere can name columns as a.column; the MySQL
                    // form has no alias. delWhere is inserted verbatim and must include WHERE; an
                    // empty one deletes every row.
                    stb.Append(string.Format("DELETE FROM {0} {1} {2}", tableName, "a", (delWhere) ?? string.Empty));
                }
                else if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.MySql)
                {
                    stb.Append(string.Format("DELETE FROM {0} {1}", tableName, (delWhere) ?? string.Empty));
                }
                sql = stb.ToString();
                int count = dao.ExecuteNonQuery(sql);
                return count;
            }
            catch (Exception ex)
            {
                error = string.Format("错误：{0}--sql:{1}——堆栈:{2}", ex.Message, sql, ex.StackTrace == null ? string.Empty : ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        ///  删除系统数据表
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private int DropTable(IDao dao, string tableName, out string error)
        {
            // Issues DROP TABLE through the DDL helper. Returns 1 on success, or -1 with error
            // text for an empty name or a failure.
            string sql = string.Empty;
            try
            {
                error = string.Empty;

                if (string.IsNullOrEmpty(tableName))
                {
                    return -1;
                }
                StringBuilder stb = new StringBuilder();

                stb.Append(string.Format("DROP TABLE {0} ", tableName));
                sql = stb.ToString();
                dao.ForDdlOps().DoDrop(sql);
                return 1;
            }
            catch (Exception ex)
            {
                error = string.Format("错误：{0}--sql:{1}——堆栈:{2}", ex.Message, sql, ex.StackTrace == null ? string.Empty : ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// 检查数据表结构是否一致
        /// </summary>
        /// <param name="dtsrc"></param>
        /// <param name="dtobj"></param>
        /// <returns></returns>
        private bool CompareTableStruct(ICollection<FieldDefine> dtsrc, ICollection<FieldDefine> dtobj, ref List<string> logArr)
        {
            // Only entries added by this call decide the result, so one logArr can collect
            // messages from several comparisons. Different counts fail at once with one message.
            // Otherwise each source field needs a target with the same Code and Type, and every
            // field without one is logged.
            int errPre = logArr.Count;
            if (dtsrc.Count != dtobj.Count)
            {
                logArr.Add("数据表列集合存在不一致：列数不同");
                return false;
            }
            else
            {
                foreach (FieldDefine item in dtsrc)
                {
                    bool isExist = false;
                    foreach (FieldDefine itemsrc in dtobj)
                    {
                        if (item.Code == itemsrc.Code)
                        {
                            if (item.Type == itemsrc.Type)
                            {
                                isExist = true;
                                break;
                            }
                        }
                    }
                    if (!isExist)
                    {
                        logArr.Add(string.Format("数据表列集合存在不一致：{0}", item.Code));
                    }
                }
            }
            return (logArr.Count == errPre);
        }

        /// <summary>
        /// 检查数据表结构是否一致
        /// </summary>
        /// <param name="dtsrc"></param>
        /// <param name="dtobj"></param>
        /// <returns></returns>
        private bool CompareTableStruct(ICollection<FieldItem> dtsrc, ICollection<FieldItem> dtobj, ref List<string> logArr)
        {
            // Names are compared case-insensitively. When the target column is Date, DateTime or
            // Time its type is not compared, so a source UPDATED of type String matches a DateTime
            // UPDATED in the table.
            int errPre = logArr.Count;
            if (dtsrc.Count != dtobj.Count)
            {
                logArr.Add("数据表列集合存在不一致：列数不同");
                return false;
            }
            else
            {
                foreach (FieldItem item in dtsrc)
                {
                    bool isExist = false;
                    foreach (FieldItem itemsrc in dtobj)
                    {
                        if (itemsrc.DbDataType == DataType.DateTime || itemsrc.DbDataType == DataType.Date || itemsrc.DbDataType == DataType.Time)
                        {
                            if (item.ColumnDbName.ToLower() == itemsrc.ColumnDbName.ToLower())
                            {
                                isExist = true;
                                break;
                            }
                        }
                        else
                        {
                            if (item.ColumnDbName.ToLower() == itemsrc.ColumnDbName.ToLower() && item.DbDataType == itemsrc.DbDataType)
                            {
                                isExist = true;
                                break;
                            }
                        }
                    }
                    if (!isExist)
                    {
                        logArr.Add(string.Format("数据表列集合存在不一致：{0}", item.ColumnDbName));
                    }
                }
            }
            return (logArr.Count == errPre);
        }

        /// <summary>
        /// 将导入参数转化为集合
        /// </summary>
        /// <param name="collections"></param>
        /// <returns></returns>
        private IList<FieldItem> CollectionToList(ICollection<FieldItem> collections, bool isBinary)
        {
            // isBinary true keeps only VarBinary and CharLong columns; false keeps key columns
            // plus every column that is neither. Order is preserved, and null input gives null.
            if (object.Equals(collections, null))
            {
                return null;
            }
            IList<FieldItem> ret = new List<FieldItem>();

            foreach (FieldItem item in collections)
            {
                if (isBinary)
                {
                    if (item.DbDataType == DataType.VarBinary || item.DbDataType == DataType.CharLong)
                    {
                        ret.Add(item);
                    }
                }
                else
                {
                    if (item.IsKey || (item.DbDataType != DataType.VarBinary && item.DbDataType != DataType.CharLong))
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Filters FieldDefine entries by type, always keeping fields whose ID is in keys; a null
        /// keys array is treated as empty. isBinary true keeps keys plus BinaryLob and Doc fields;
        /// false keeps keys plus every other field.
        /// </summary>
        private IList<FieldDefine> CollectionToList(int[] keys, ICollection<FieldDefine> collections, bool isBinary)
        {
            if (object.Equals(collections, null))
            {
                return null;
            }
            if (object.Equals(keys, null))
            {
                keys = new int[0];
            }
            IList<FieldDefine> ret = new List<FieldDefine>();

            foreach (FieldDefine item in collections)
            {
                if (isBinary)
                {
                    if (keys.Contains(item.ID) || item.Type == FieldType.BinaryLob || item.Type == FieldType.Doc)
                    {
                        ret.Add(item);
                    }
                }
                else
                {
                    if (keys.Contains(item.ID) || (item.Type != FieldType.BinaryLob && item.Type != FieldType.Doc))
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Works like CollectionToList, except that key columns are not kept when isBinary is
        /// false.
        /// </summary>
        private IList<FieldItem> CollectionToList_New(ICollection<FieldItem> collections, bool isBinary)
        {
            if (object.Equals(collections, null))
            {
                return null;
            }
            IList<FieldItem> ret = new List<FieldItem>();

            foreach (FieldItem item in collections)
            {
                if (isBinary)
                {
                    if (item.DbDataType == DataType.VarBinary || item.DbDataType == DataType.CharLong)
                    {
                        ret.Add(item);
                    }
                }
                else
                {
                    if (item.DbDataType != DataType.VarBinary && item.DbDataType != DataType.CharLong)
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// isBinary true keeps only BinaryLob and Doc fields and ignores keys; false keeps keys
        /// plus all other fields.
        /// </summary>
        private IList<FieldDefine> CollectionToList_New(int[] keys, ICollection<FieldDefine> collections, bool isBinary)
        {
            if (object.Equals(collections, null))
            {
                return null;
            }
            if (object.Equals(keys, null))
            {
                keys = new int[0];
            }
            IList<FieldDefine> ret = new List<FieldDefine>();

            foreach (FieldDefine item in collections)
            {
                if (isBinary)
                {
                    if (item.Type == FieldType.BinaryLob || item.Type == FieldType.Doc)
                    {
                        ret.Add(item);
                    }
                }
                else
                {
                    if (keys.Contains(item.ID) || (item.Type != FieldType.BinaryLob && item.Type != FieldType.Doc))
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies the collection into a list in enumeration order; null gives null.
        /// </summary>
        private IList<FieldItem> CollectionToList(ICollection<FieldItem> collections)
        {
            if (object.Equals(collections, null))
            {
                return null;
            }
            return collections.ToList<FieldItem>();
        }

        /// <summary>
        /// Copies the FieldDefine collection into a list in enumeration order; null gives null.
        /// </summary>
        private IList<FieldDefine> CollectionToList(ICollection<FieldDefine> collections)
        {
            if (object.Equals(collections, null))
            {
                return null;
            }
            return collections.ToList<FieldDefine>();
        }

        /// <summary>
        /// 生成插入语句
        /// </summary>
        /// <param name="fieldDefines">要插入的语句</param>
        /// <param name="tableCode">插入的目的表</param>
        /// <returns></returns>
        private StringBuilder GenInSertSql(IList<FieldDefine> fieldDefines, string tableCode)
        {
            // Builds an insert with one named parameter per field, in list order. Date and
            // DateTime use to_date with yyyy-mm-dd hh24:mi:ss, and Time uses DD-MM-YYYY
            // HH24:MI:SS. For example, ID and a Date field CREATED on table T give insert into
            // T(ID,CREATED) values(:ID,to_date(:CREATED,'yyyy-mm-dd hh24:mi:ss')). Null or empty
            // input gives null.
            if (object.Equals(fieldDefines, null) || fieldDefines.Count < 1)
            {
                return null;
            }
            StringBuilder stb = new StringBuilder();
            stb.Append(string.Format("insert into {0}(", tableCode));
            //导出
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                stb.Append(fieldDefines[i].FieldName);
                if (i + 1 < fieldDefines.Count)
                {
                    stb.Append(",");
                }
                else
                {
                    stb.Append(")");
                }
            }
            stb.Append(" values(");
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                if (fieldDefines[i].Type != FieldType.Date && fieldDefines[i].Type != FieldType.DateTime && fieldDefines[i].Type != FieldType.Time)
                {
                    stb.Append(":" + fieldDefines[i].FieldName);
                }
                else if (fieldDefines[i].Type == FieldType.Date || fieldDefines[i].Type == FieldType.DateTime)
                {
                    stb.Append("to_date(:" + fieldDefines[i].FieldName + ",'yyyy-mm-dd hh24:mi:ss')");
                }
                else if (fieldDefines[i].Type == FieldType.Time)
                {

                    stb.Append("to_date(:" + fieldDefines[i].FieldName + ",'DD-MM-YYYY HH24:MI:SS')");
                }
                if (i + 1 < fieldDefines.Count)
                {
                    stb.Append(",");
                }
                else
                {
                    stb.Append(")");
                }

            }
            return stb;
        }

        /// <summary>
        /// 准备导出字段
        /// </summary>
        private List<FieldItem> GetSequenceFields()
        {
            // Returns nine Oracle sequence columns in a fixed order that both Export_Sequence and
            // Import_Sequence use by position. All of them are typed String through SetField.
            List<FieldItem> olist = new List<FieldItem>();
            for (int i = 0; i < 9; i++)
            {
                FieldItem fe = new FieldItem();
                switch (i)
                {
                    case 0:
                        {
                            fe.ColumnDbName = "sequence_owner";
                        }
                        break;
                    case 1:
                        {
                            fe.ColumnDbName = "sequence_name";
                        }
                        break;
                    case 2:
                        {
                            fe.ColumnDbName = "min_value";
                        }
                        break;
                    case 3:
                        {
                            fe.ColumnDbName = "max_value";
                        }
                        break;
                    case 4:
                        {
                            fe.ColumnDbName = "increment_by";
                        }
                        break;
                    case 5:
                        {
                            fe.ColumnDbName = "cycle_flag";
                        }
                        break;
                    case 6:
                        {
                            fe.ColumnDbName = "order_flag";
                        }
                        break;
                    case 7:
                        {
                            fe.ColumnDbName = "cache_size";
                        }
                        break;
                    case 8:
                        {
                            fe.ColumnDbName = "last_number";
                        }
                        break;
                }
                fe = SetField(fe);
                olist.Add(fe);
            }
            return olist;
        }
        /// <summary>
        /// 准备导出字段
        /// </summary>
        private List<FieldItem> GetMySQLSequenceFields()
        {
            // Returns the five columns of the sequences table, in the order Import_Sequence
            // expects for five-field lines, all typed String.
            List<FieldItem> olist = new List<FieldItem>();
            for (int i = 0; i < 5; i++)
            {
                FieldItem fe = new FieldItem();
                switch (i)
                {
                    case 0:
                        {
                            fe.ColumnDbName = "seq_name";
                        }
                        break;
                    case 1:
                        {
                            fe.ColumnDbName = "min_value";
                        }
                        break;
                    case 2:
                        {
                            fe.ColumnDbName = "max_value";
                        }
                        break;
                    case 3:
                        {
                            fe.ColumnDbName = "increment_by";
                        }
                        break;
                    case 4:
                        {
                            fe.ColumnDbName = "current_value";
                        }
                        break;
                }
                fe = SetField(fe);
                olist.Add(fe);
            }
            return olist;
        }

        /// <summary>
        /// 根据列名设置字段名
        /// </summary>
        /// <param name="srcFieldItem"></param>
        /// <returns></returns>
        private FieldItem SetField(FieldItem srcFieldItem)
        {
            // Returns a new FieldItem carrying only the column name, typed DataType.String; no
            // other property of the source is copied.
            FieldItem f = new FieldItem();
            f.ColumnDbName = srcFieldItem.ColumnDbName;
            f.DbDataType = DataType.String;
            return f;
        }

        /// <summary>
        /// Maps the enum names written by Export_PkAndIndex back, case-insensitively; any other
        /// name becomes UnKown.
        /// </summary>
        private ConstraintType GetConstraintType(string type)
        {
            switch (type.ToLower())
            {
                case "primarykey":
                    return ConstraintType.PrimaryKey;
                case "index":
                    return ConstraintType.Index;
                case "unique":
                    return ConstraintType.Unique;
                default:
                    return ConstraintType.UnKown;
            }
        }

        /// <summary>
        /// Classifies a constraint or index from the database catalog. Table and constraint names
        /// are upper-cased before matching, and when a query returns several rows the last one
        /// wins.
        /// </summary>
        private ConstraintType GetConstraintType(IDao dao, string tableName, string constraintName)
        {
            //Oracle
            if (dao.DatabaseType == DatabaseType.Oracle)
            {
                //主键/外键/not null
                string sqlConstraintType = @"select t.constraint_type "
                                           + "from user_constraints t "
                                           + "where t.table_name = '" + tableName.ToUpper() + "' and ( t.generated = 'USER NAME' or t.generated = 'GENERATED NAME') and t.constraint_name ='" + constraintName.ToUpper() + "'";
                //UNIQUE/NONUNIQUE
                string sqlIndexType = @"select x.uniqueness "
                                        + "from user_indexes x "
                                        + "where x.table_name = '" + tableName.ToUpper() + "' and ( x.generated = 'N' or x.generated = 'Y') and x.index_name ='" + constraintName.ToUpper() + "'";
                // Oracle rules: constraint type P with a UNIQUE index is PrimaryKey, no constraint
                // or U with a UNIQUE index is Unique, and no constraint with a NONUNIQUE index is
                // Index. Anything else, such as a check or foreign key, is UnKown.
                string const_type = "";
                using (IDaReader reader = dao.ExecuteReader(sqlConstraintType))
                {
                    while (reader.Read())
                    {
                        const_type = reader.GetString(0);
                    }
                }
                string index_type = "";
                using (IDaReader reader = dao.ExecuteReader(sqlIndexType))
                {
                    while (reader.Read())
                    {
                        index_type = reader.GetString(0);
                    }
                }
                if (const_type == "P" && index_type == "UNIQUE")
                {
                    return ConstraintType.PrimaryKey;
                }
                if (string.IsNullOrEmpty(const_type) || const_type == "U" )
                {
                    if (index_type == "UNIQUE")
                    {
                        return ConstraintType.Unique;
                    }
                }
                if (string.IsNullOrEmpty(const_type) && index_type == "NONUNIQUE")
                {
                    return ConstraintType.Index;
                }
                return ConstraintType.UnKown;
            }
            //MySql
            else if (dao.DatabaseType == DatabaseType.MySql)
            {
                // MySQL looks the name up in information_schema.TABLE_CONSTRAINTS, using the
                // upper-cased login user as the schema name.
                string sqlConstraintType = string.Format("SELECT t.CONSTRAINT_TYPE FROM information_schema.TABLE_CONSTRAINTS t WHERE t.TABLE_SCHEMA = '{0}' AND t.TABLE_NAME = '{1}'"
                    + "AND t.CONSTRAINT_NAME = '{2}'", dao.UserId.ToUpper(), tableName.ToUpper(), constraintName.ToUpper());
                string const_type = "";

                using (IDaReader reader = dao.ExecuteReader(sqlConstraintType))
                {
                    while (reader.Read())
                    {
                        const_type = reader.GetString(0);
                    }
                }

                // SHOW INDEX returns one row per index column. Column 2 is the index name and
                // column 1 is its Non_unique flag, 0 for unique and 1 otherwise.
                string sqlIndexType = string.Format("SHOW INDEX FROM {0}", tableName.ToUpper());
                string index_type = "";
                using (IDaReader reader = dao.ExecuteReader(sqlIndexType))
                {
                    while (reader.Read())
                    {
                        if (reader.GetString(2).ToLower() == constraintName.ToLower())
                        {
                            index_type = reader.GetString(1);
                        }
                    }
                }
                // The same rules as on Oracle apply, with PRIMARY KEY and UNIQUE as constraint
                // types and 0/1 for uniqueness.
                if (const_type == "PRIMARY KEY" && index_type == "0")
                {
                    return ConstraintType.PrimaryKey;
                }
                if (string.IsNullOrEmpty(const_type) || const_type == "UNIQUE")
                {
                    if (index_type == "0")
                    {
                        return ConstraintType.Unique;
                    }
                }
                if (string.IsNullOrEmpty(const_type) && index_type == "1")
                {
                    return ConstraintType.Index;
                }
            }
            // Other database types, and MySQL cases that match no rule, end as UnKown.
            return ConstraintType.UnKown;
        }

        #endregion

    }
}
