/*
 * Writes three kinds of XML description files: a business table structure file built from runtime
 * table definitions, a system table structure file built from database column metadata, and a
 * parameter config file listing per-table export options. Every public method first deletes any
 * file already at the target path, then writes with a single XmlWriter and returns a count. On any
 * exception it deletes the partly written file and throws a plain Exception whose message is a
 * Chinese prefix plus the original message. The two structure writers replace entries in the
 * caller's table name list with their escaped form, so callers see changed names afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;
using System.Web;
using CaltaFen.ROL.ImportAndExport.Interface;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 配置文件的生成工具类
    /// </summary>
    public class CreateFile : ICreateFile
    {
        /// <summary>
        /// Writes the business table structure file as root/tables/&lt;table&gt;/fd. It returns the
        /// number of table elements written. Tables whose sorted field list is null or empty are
        /// skipped and not counted, so the result can be lower than tableNames.Count.
        /// </summary>
        public int CreateXmlFile(List<string> tableNames, string filePath)
        {
            // Incremented once per table element that is fully written, and returned as the
            // method's result.
            int createNumber = 0;
            try
            {
                // These checks sit inside the try, so the ImportExportException never reaches the
                // caller as such: the catch below rethrows it as a plain Exception with the same
                // message behind the prefix.
                if (tableNames.Count < 1)
                {
                    throw new ImportExportException("表集合参数为空");
                }
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ImportExportException("文件路径为空");
                }

                // The runtime controller supplies table definitions by code; impExpObj is used
                // only to escape table names for element names.
                var manager = DataDefinitionsManagerFactory.NewInstance();
                var runtime = manager.GetRuntimeController();
                var impExpObj = new TableImportExport();

                // Clears any earlier output, so a failed run never leaves an old file at this
                // path.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                using (var writer = XmlWriter.Create(filePath))
                {
                    // The root attributes carry fixed values that do not depend on the tables
                    // passed in: period and taskSign are empty, the others are set literally
                    // below.
                    writer.WriteStartElement("root");
                    writer.WriteStartAttribute("period");        // root 标签的period属性
                    writer.WriteValue("");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("taskSign");        // root 标签的taskSign属性
                    writer.WriteValue("");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("split");        // root 标签的split属性
                    writer.WriteValue("09");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("enclose");        // root 标签的enclose属性
                    writer.WriteValue("'");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("dateFormat");        // root 标签的dateFormat属性
                    writer.WriteValue("yyyyMMddHHmmss");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("IsErrorCheck");        // root 标签的IsErrorCheck属性
                    writer.WriteValue("0");
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("encoding");        // root 标签的encoding属性
                    writer.WriteValue("UTF-8");
                    writer.WriteEndAttribute();

                    // primarySplit is ";", the same separator used below to join primary key field
                    // codes in each table's primary attribute.
                    writer.WriteStartElement("tables");
                    writer.WriteStartAttribute("primarySplit");        // tables 标签的primarySplit属性
                    writer.WriteValue(";");
                    writer.WriteEndAttribute();

                    for (int i = 0; i < tableNames.Count; i++)
                    {
                        #region ...

                        // The definition and field list are looked up with the unescaped name,
                        // because the escaping at the next step only changes the name used in the
                        // XML.
                        TableDefine table = runtime.QueryTableDefineByCode(tableNames[i]);
                        IList<FieldDefine> fieldDefines = Utility.GetSortedFieldsInBusTable(tableNames[i]);
                        int[] pk_field_id_array = table.BizKeyFieldsID;

                        // Skipping happens before any element is started, so a table without
                        // fields leaves no empty element and does not change createNumber.
                        if (fieldDefines == null || fieldDefines.Count < 1)
                            continue;
                        #endregion

                        // Overwrites the caller's list entry; the escaped name becomes both the
                        // element name and the dataName attribute.
                        tableNames[i] = impExpObj.UseEscapeStr(tableNames[i], 0);
                        writer.WriteStartElement(tableNames[i]);        // table标签的代码

                        writer.WriteStartAttribute("primary");        // table标签主键属性
                        StringBuilder strs = new StringBuilder("");
                        // Builds the key list in field sort order, not in BizKeyFieldsID order.
                        // Example: key IDs {7,3} and sorted fields A(3), B(5), C(7) give "A;C;",
                        // and removing the last character leaves "A;C". With no key IDs, the
                        // attribute is empty.
                        if (pk_field_id_array.Length > 0)
                        {
                            foreach (var field in fieldDefines)
                            {
                                if (pk_field_id_array.Contains(field.ID))
                                {
                                    strs.Append(field.Code + ";");
                                }
                            }
                            strs.Remove(strs.Length - 1, 1);
                        }
                        writer.WriteValue(strs.ToString());
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("dbTableName");        // table标签的dbTableName属性
                        // Null strings are written as empty attributes here and in the fd
                        // attributes below, so each attribute is always present.
                        writer.WriteValue(table.TableName == null ? string.Empty : table.TableName);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("dataName");        // table标签的dataName属性
                        writer.WriteValue(tableNames[i] == null ? string.Empty : tableNames[i]);
                        writer.WriteEndAttribute();

                        // dbTempTableName is always written empty in this file.
                        writer.WriteStartAttribute("dbTempTableName");        // table标签的dbTempTableName属性
                        writer.WriteValue("");
                        writer.WriteEndAttribute();
                        // One fd element per field, in sorted order. The attributes are: v code, l
                        // size, t title, dbf column name, N nullable, T type, U global unique, ID
                        // field id. Flags are written as "1" or "0".
                        foreach (var fd in fieldDefines)
                        {
                            writer.WriteStartElement("fd");        // fd标签
                            writer.WriteStartAttribute("v");        // fd标签的v属性
                            writer.WriteValue(fd.Code == null ? string.Empty : fd.Code);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("l");        // fd标签的l属性
                            writer.WriteValue(fd.Size.ToString());
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("t");        // fd标签的t属性
                            writer.WriteValue(fd.Title == null ? string.Empty : fd.Title);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("dbf");        // fd标签的dbf属性
                            writer.WriteValue(fd.FieldName == null ? string.Empty : fd.FieldName);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("N");        // fd标签的N属性
                            writer.WriteValue(fd.Nullable ? "1" : "0");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("T");        // fd标签的T属性   数据类型
                            // The type is stored as the numeric enum value, so any reader must map
                            // the integers back to FieldType. Renumbering that enum would change
                            // what existing files mean.
                            writer.WriteValue(DbTypeToString(fd.Type));
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("U");        // fd标签的U属性   是否全局唯一
                            writer.WriteValue(fd.GlobalUnique ? "1" : "0");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("ID");        // fd标签的ID属性
                            writer.WriteValue(fd.ID.ToString());
                            writer.WriteEndAttribute();

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                        // Flushing after each table pushes that table's output to the file before
                        // the next lookup.
                        writer.Flush();

                        createNumber++;
                    }
                    // Closes tables and then root, in reverse order of opening.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();

                    return createNumber;
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                throw new Exception("生成表结构文件失败:" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the system table structure file from database column metadata. Unlike
        /// CreateXmlFile, the root has no attributes and no table is skipped. A table with no
        /// columns still gets an element and is counted, so on success the result equals
        /// tableNames.Count.
        /// </summary>
        public int CreateSysXmlFile(List<string> tableNames, string filePath)
        {
            int createNumber = 0;
            try
            {
                if (tableNames.Count < 1)
                {
                    throw new ImportExportException("表集合参数为空");
                }
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ImportExportException("文件路径为空");
                }

                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                var manager = DataDefinitionsManagerFactory.NewInstance();
                manager.GetRuntimeController();
                var impExpObj = new TableImportExport();
                using (var writer = XmlWriter.Create(filePath))
                {
                    writer.WriteStartElement("root");
                    writer.WriteStartElement("tables");
                    for (int i = 0; i < tableNames.Count; i++)
                    {
                        // Columns are fetched with the unescaped name; the list entry is replaced
                        // with its escaped form only afterwards, for the element name.
                        IList<FieldItem> items =  Utility.GetSortedFieldsInSysTable(tableNames[i]);

                        tableNames[i] = impExpObj.UseEscapeStr(tableNames[i], 0);
                        writer.WriteStartElement(tableNames[i]);        // table标签的代码

                        // Compared with the business file, each fd here also has Key, P
                        // (precision) and S (scale), but no ID. U means unique, not globally
                        // unique.
                        foreach (var fd in items)
                        {
                            writer.WriteStartElement("fd");        // fd标签
                            writer.WriteStartAttribute("v");        // fd标签的v属性
                            writer.WriteValue(fd.ColumnDbName == null ? string.Empty : fd.ColumnDbName);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("l");        // fd标签的l属性
                            writer.WriteValue(fd.ColumnSize);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("t");        // fd标签的t属性
                            writer.WriteValue(fd.Comments == null ? string.Empty : fd.Comments);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("dbf");        // fd标签的dbf属性
                            writer.WriteValue(fd.ColumnName == null ? string.Empty : fd.ColumnName);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("N");        // fd标签的N属性
                            writer.WriteValue(fd.AllowDBNull ? "1" : "0");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("T");        // fd标签的T属性   数据类型
                            // DataType is written as its integer value, in the same way as
                            // FieldType in the business file.
                            writer.WriteValue(DataTypeToString(fd.DbDataType));
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("U");        // fd标签的U属性   是否唯一
                            writer.WriteValue(fd.IsUnique ? "1" : "0");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("Key");        // fd标签的Key属性   是否主键
                            writer.WriteValue(fd.IsKey ? "1" : "0");
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("P");        // fd标签的P属性   精度
                            writer.WriteValue(fd.NumericPrecision);
                            writer.WriteEndAttribute();

                            writer.WriteStartAttribute("S");        // fd标签的S属性   小数位数
                            writer.WriteValue(fd.NumericScale);
                            writer.WriteEndAttribute();

                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.Flush();
                        createNumber++;
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();
                    return createNumber;
                }
            }
            catch (Exception ex)
            {
                // Same cleanup as CreateXmlFile: the partial file is deleted and the message is
                // wrapped with the same prefix.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                throw new Exception("生成表结构文件失败:" + ex.Message);
            }
        }

        #region ...

        /// <summary>
        /// 生成表配置文件
        /// </summary>
        /// <param name="paramConfig">参数配置信息</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>成功返回1，参数无效返回0</returns>
        public int CreateConfigInfoXML(ConfigInfo paramConfig, string filePath)
        {
            try
            {
                // A null config or an empty path returns 0 without throwing and without touching
                // any file, unlike the structure writers, which throw on bad arguments.
                if (paramConfig == null)
                {
                    return 0;
                }

                if (string.IsNullOrEmpty(filePath))
                {
                    return 0;
                }

                // Deletion comes only after both checks pass, so an invalid call leaves an
                // existing file in place.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                using (var writer = XmlWriter.Create(filePath))
                {
                    // The layout is root/SYN, with one FN element per FileList entry, written in
                    // list order.
                    writer.WriteStartElement("root");
                    writer.WriteStartElement("SYN");
                    foreach (var file in paramConfig.FileList)
                    {
                        writer.WriteStartElement("FN");
                        // The attribute names map to ParamConfigFileNode properties: N FileName,
                        // TN TableName, D IsDeleteData, B IsBinoryData, then _WHERESQL,
                        // _ENTITYSQL, _IsEnumOrPeriod, _ISCFS and _IsTaltalix. Boolean values are
                        // written as "1" or "0".
                        writer.WriteStartAttribute("N");        // FN 标签
                        writer.WriteValue(file.FileName == null ? string.Empty : file.FileName);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("TN");        // FN 标签
                        writer.WriteValue(file.TableName == null ? string.Empty : file.TableName);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("D");        // FN 标签
                        writer.WriteValue(file.IsDeleteData ? "1" : "0");
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("B");        // FN 标签
                        writer.WriteValue(file.IsBinoryData ? "1" : "0");
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("_WHERESQL");        // FN 标签
                        writer.WriteValue(file.WhereSql == null ? string.Empty : file.WhereSql);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("_ENTITYSQL");        // FN 标签
                        writer.WriteValue(file.EntitySql == null ? string.Empty : file.EntitySql);
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("_IsEnumOrPeriod");        // FN 标签
                        writer.WriteValue(file.IsEnumOrPeriod ? "1" : "0");
                        writer.WriteEndAttribute();

                        writer.WriteStartAttribute("_ISCFS");        // FN 标签
                        writer.WriteValue(file.IsCFS ? "1" : "0");
                        writer.WriteEndAttribute();
                        writer.WriteStartAttribute("_IsTaltalix");        // FN 标签
                        writer.WriteValue(file.IsTaltalix ? "1" : "0");
                        writer.WriteEndAttribute();

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();
                    // Returns 1 whatever the number of entries; an empty FileList gives an empty
                    // SYN element and still returns 1.
                    return 1;
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                throw new Exception("生成配置文件失败:" + ex.Message);
            }
        }
        #endregion

        #region private 方法

        /// <summary>
        /// Returns the enum's underlying integer as a decimal string; for example, a member whose
        /// value is 4 becomes "4". Member names are never written.
        /// </summary>
        private string DbTypeToString(FieldType type)
        {
            return ((int)type).ToString();
        }

        private string DataTypeToString(DataType type)
        {
            return ((int)type).ToString();
        }
        #endregion
    }
}
