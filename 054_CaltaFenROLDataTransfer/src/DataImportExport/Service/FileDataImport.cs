/*
 * Imports tables from a compressed archive of delimited text files. Import unpacks the archive
 * into a new folder under the application's Data/Import directory, loads the XML format file found
 * there for the selected forms, and then imports the unit catalog file followed by each report's
 * base table and subtable files. Before each DoImport, it sets FilePath, TableName, Fields and
 * SplitStr on the same parameter object. DoImport reads a file one line at a time, picks each
 * column's value by its Index, packs the values into bulk parameters and runs a prepared INSERT
 * for that line.
 */
using CaltaFen.ROL.DataTransfer.DataImportExport.Interface;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataTransfer.PublicClass;
using System.Web;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Service
{
    /// <summary>
    /// 文件数据导入类. 
    /// </summary>
    public class FileDataImport : IDataImportFile
    {   /// <summary>
        /// 导入（文本文件方式需要同时导入报表和基础表）.
        /// </summary>
        /// <param name="context">The Context Object.</param>
        /// <param name="importPara">导入必须的参数.</param>
        public void Import(IContext context, ImportParaFile importPara)
        {
            Utility.CheckPara(context, importPara);
            string fileOutPath = FileDeCompress(importPara.FilePath);
            if (!string.IsNullOrEmpty(fileOutPath))
            {
                // Only files directly inside the extraction folder are listed; subfolders are not
                // searched for the format file.
                string[] files = Directory.GetFiles(fileOutPath);
                if (files.Length > 0)
                {
                    // When no format file is loaded, the result is null and the import ends with
                    // nothing written.
                    Project project = GetSelectedFormsFormatInformation(files, importPara.Forms);
                    if (project != null)
                    {
                        unitcat unitcat = project.unitcat;
                        if (unitcat != null)
                        {
                            // Data file names come from the format file and are joined to the
                            // extraction folder with a backslash.
                            string filePath = fileOutPath + "\\" + unitcat.DataFile;
                            ImportParaFile importParaFile = importPara;
                            importParaFile.FilePath = filePath;
                            importParaFile.TableName = unitcat.Code;
                            importParaFile.Fields = unitcat.Column;
                            importParaFile.SplitStr = project.SplitSym;
                            DoImport(importParaFile);
                        }
                        List<Report> reports = project.report;
                        if (reports != null && reports.Count > 0)
                        {

                            foreach (Report report in reports)
                            {
                                basetable basetable = report.basetable;
                                if (basetable != null)
                                {
                                    string filePath = fileOutPath + "\\" + basetable.DataFile;
                                    ImportParaFile importParaFile = importPara;
                                    importParaFile.FilePath = filePath;
                                    importParaFile.TableName = basetable.Code;
                                    importParaFile.Fields = basetable.Column;
                                    importParaFile.SplitStr = project.SplitSym;
                                    DoImport(importParaFile);
                                }
                                List<subtable> subtables = report.subtable;
                                foreach (subtable subtable in subtables)
                                {
                                    string filePath = fileOutPath + "\\" + subtable.DataFile;
                                    ImportParaFile importParaFile = importPara;
                                    importParaFile.FilePath = filePath;
                                    importParaFile.TableName = subtable.Code;
                                    importParaFile.Fields = subtable.Column;
                                    importParaFile.SplitStr = project.SplitSym;
                                    DoImport(importParaFile);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取字段格式表单列表.
        /// </summary>
        /// <param name="files">文件名.</param>
        /// <param name="forms">所在的任务.</param>
        /// <returns></returns>
        private Project GetSelectedFormsFormatInformation(string[] files, List<int> forms)
        {
            // Each .xml file found is loaded in turn and the last one wins; with none, the result
            // is null. The extension comparison is case-sensitive, so a file ending in .XML is
            // ignored.
            Project project = null;
            foreach (string file in files)
            {
                if (Path.GetExtension(file) == ".xml".ToLower())
                {
                    List<string> formCodes = Utility.GetFormCodes(forms);
                    project = FormatFile.LoadFormatFile(file, formCodes);
                }
            }
            return project;
        }

        /// <summary>
        /// 执行导入
        /// </summary>
        /// <param name="para">导入参数.</param>
        private void DoImport(ImportParaFile para)
        {
            string[] fieldValues = null;
            // The INSERT text is built once per table; only the parameter values change from line
            // to line.
            string insertSql = GenerateInSertSql(para.TableName, para.Fields);
            BulkValuesParameter[] paraArr = new BulkValuesParameter[para.Fields.Count];
            List<object>[] ValuesArr = new List<object>[para.Fields.Count];
            // Lines are decoded with Encoding.Default, which is the machine's default code page
            // under .NET Framework.
            using (StreamReader sr = new StreamReader(para.FilePath, Encoding.Default))
            {
                string row = string.Empty;
                while ((row = sr.ReadLine()) != null)
                {
                    // Clearing resets every column list to null, so AddValueList starts fresh
                    // lists and each bulk call carries exactly one row. For the line a|b|c with
                    // separator | and columns at Index 0 and 2, the lists become [a] and [c].
                    Array.Clear(ValuesArr, 0, ValuesArr.Length);
                    fieldValues = GetValues(row, para.SplitStr);
                    AddValueList(para.Fields, ValuesArr, fieldValues);
                    AddParaValues(paraArr, ValuesArr, para.Fields);
                    ExcuteImport(para, insertSql, paraArr);
                }
            }
        }

        /// <summary>
        /// 执行数量插入.
        /// </summary>
        /// <param name="para"></param>
        /// <param name="insertSql"></param>
        /// <param name="paraArr"></param>
        private void ExcuteImport(ImportParaFile para, string insertSql, BulkValuesParameter[] paraArr)
        {
            try
            {
                // Any database failure is rethrown as DataRollBackException carrying only the
                // message, without the original exception.
                para.Context.Dao.ForBulkOps().ExecuteNonQuery(insertSql, 0, paraArr);
            }
            catch (Exception ex)
            {
                throw new DataRollBackException(ex.Message);
            }
        }

        /// <summary>
        /// 生成批量Insert所需的参数.
        /// </summary>
        /// <param name="paraArr">参数数组.</param>
        /// <param name="ValuesArr">每个字段对应的值列表.</param>
        /// <param name="columns">字段.</param>
        private void AddParaValues(BulkValuesParameter[] paraArr, List<object>[] ValuesArr, List<column> columns)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                // A column with no collected values is reported as a format error.
                if (ValuesArr == null || ValuesArr[i] == null)
                {
                    throw new DataImportException("导入错误：数据格式不正确");
                }
                // Date and time columns are passed as strings; every other type uses the DbType
                // returned by DataTypeToDb.
                if (columns[i].Type == DjbDataType.datetime || columns[i].Type == DjbDataType.date
                        || columns[i].Type == DjbDataType.timeStamp)
                {
                    string[] strs = new string[ValuesArr[i].Count];
                    for (int j = 0; j < strs.Length; j++)
                    {
                        strs[j] = Convert.ToString(ValuesArr[i][j]);
                    }
                    paraArr[i] = new BulkValuesParameter(columns[i].Code, System.Data.DbType.String, strs);
                }
                else
                {
                    paraArr[i] = new BulkValuesParameter(columns[i].Code,
                        Until.Utility.DataTypeToDb(columns[i].Type), ValuesArr[i].ToArray());
                }
            }
        }
        /// <summary>
        /// 批量存储需要批量的数据.
        /// </summary>
        /// <param name="columns">字段.</param>
        /// <param name="valuesArr">每个字段对应的值列表.</param>
        /// <param name="fieldValues">每一行的值数据.</param>
        private void AddValueList(List<column> columns, List<object>[] valuesArr, string[] fieldValues)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                // Index is the zero-based position of the column in the split line, and an index
                // outside the line's fields aborts the import.
                if (columns[i].Index < 0 || columns[i].Index >= fieldValues.Length)
                {
                    throw new DataImportException("导入错误：数据格式不正确");
                }
                if (object.Equals(valuesArr[i], null))
                {
                    valuesArr[i] = new List<object>();
                }
                // Values are kept as raw strings, with no trimming or type conversion here.
                valuesArr[i].Add(fieldValues[columns[i].Index]);
            }
        }


        /// <summary>
        /// 获取一行数据中所有的值.
        /// </summary>
        /// <param name="row">一行数据的字符串</param>
        /// <param name="split">分隔符</param>
        /// <returns></returns>
        private string[] GetValues(string row, string split)
        {
            List<string> strs = new List<string>();
            // Convert.ToChar needs a string of exactly one character, so a longer or empty
            // separator throws. Empty fields are kept: a||b gives a, an empty string, and b.
            string[] temStrs = row.Split(Convert.ToChar(split));
            for (int i = 0; i < temStrs.Length; i++)
            {
                strs.Add(temStrs[i]);
            }
            return strs.ToArray();
        }

        /// <summary>
        /// 生成导入的SQL语句.
        /// </summary>
        /// <param name="code">表单编码.</param>
        /// <param name="columns">每一个字段.</param>
        /// <returns></returns>
        private string GenerateInSertSql(string code, List<column> columns)
        {
            // Bind names match the column codes given to BulkValuesParameter. For columns ID and
            // NAME in table T, this gives "INSERT INTO T(ID,NAME) VALUES( :ID, :NAME)".
            StringBuilder sb = new StringBuilder(string.Format("INSERT INTO {0}(", code));
            for (int i = 0; i < columns.Count; i++)
            {
                sb.Append(columns[i].Code);
                if (i + 1 < columns.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(")");
                }
            }
            sb.Append(" VALUES(");

            for (int i = 0; i < columns.Count; i++)
            {
                sb.Append(string.Format(" :{0}", columns[i].Code));
                if (i + 1 < columns.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(")");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 执行删除方法.
        /// </summary>
        /// <param name="importPara">导入参数.</param>
        private void DoDeleteData(ImportPara importPara)
        {
            string sql = "";
            try
            {
                importPara.Context.Dao.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                throw new DataRollBackException(ex.Message);
            }
        }

        /// <summary>
        /// 解压文件.
        /// </summary>
        /// <param name="sourceFile">源文件路径.</param>
        private string FileDeCompress(string sourceFile)
        {
            try
            {
                // The GUID in N format gives each call its own folder, so files from different
                // imports never share a directory.
                string fileOutPath = HttpRuntime.AppDomainAppPath + "Data/Import/" + Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(fileOutPath);
                SharpZipLibHelper.Decompress(sourceFile, fileOutPath);
                return fileOutPath;
            }
            catch (Exception)
            {
                throw new DataImportException("解压出错!!!");
            }
        }
    }
}
