/*
 * Generic parameter bag passed to import and export routines, where T is the type of the field
 * items held in Fields. Three constructors fill different subsets of properties for different
 * callers, and each one chains to the parameterless constructor. Anything a constructor does not
 * set keeps its default of null, 0 or false. Context is set by none of them and must be assigned
 * afterwards.
 */
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 导入导出参数集合类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ImportExportPara<T>
    {
        public IContext Context { get; set; }

        public bool Isincrement { get; set; }

        public int ImportMode { get; set; }

        public string TableName { get; set; }

        public string DataArea
        {
            get;
            set;
        }

        public string WhereSql
        {
            get;
            set;
        }

        public string FileDirectory
        {
            get;
            set;
        }

        public string DirectoryName
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }
        public ICollection<T> Fields
        {
            get;
            set;
        }

        public IList<SynchConfigFileNode> FileNodes
        {
            get;
            set;
        }
        public int Task
        {
            get;
            set;
        }

        public string Period
        {
            get;
            set;
        }

        public bool HasTableTile
        {
            get;
            set;
        }
        // false 代表主表，true 代表子表
        public bool isPrim
        {
            get;
            set;
        }
        public bool isCovered
        {
            get;
            set;
        }

        public string SplitStr
        {
            get;
            set;
        }
        //是否浮动表
        public bool IsFloatTable
        {
            get;
            set;
        }
        //是否是枚举数据
        public bool IsEnumData
        {
            get;
            set;
        }
        //日志类
        public SynchResult Result
        {
            get;
            set;
        }
        //同步记录ID
        public string SynRecordID
        {
            get;
            set;
        }

        /// <summary>
        /// Table-oriented form: increment flag, import mode, table name, data area, where clause,
        /// directory, fields and configuration file nodes. Task, Period, FileName, SynRecordID,
        /// Result and the remaining flags stay at their defaults.
        /// </summary>
        public ImportExportPara(bool isincrement, int importmode, string tableName, string dataArea, string wheresql, string fileDirectory, ICollection<T> fields, IList<SynchConfigFileNode> fileNodes)
            :this()
        {
            this.Isincrement = isincrement;
            this.ImportMode = importmode;
            this.TableName = tableName;
            this.DataArea = dataArea;
            this.WhereSql = wheresql;
            this.FileDirectory = fileDirectory;
            this.Fields = fields;
            this.FileNodes = fileNodes;
        }

        /// <summary>
        /// 用于事业任务管理界面上的导入导出字典方式参数的构造函数
        /// </summary>
        /// <param name="task">编号</param>
        /// <param name="period">周期</param>
        /// <param name="hasTbleTile">表标题行</param>
        /// <param name="isPrim">文件类型:false为主表，true为子表</param>
        /// <param name="splitStr">字段分隔符</param>
        /// <param name="fileDirecotory">文件目录</param>
        /// <param name="fileName">文件名</param>
        public ImportExportPara(int task, string period, bool hasTbleTile, bool isPrim, string splitStr, string fileDirecotory, string fileName, bool isCovered)
            : this()
        {
            // Sets only the eight values passed in; TableName, WhereSql, Fields and FileNodes
            // remain null, and Isincrement stays false.
            this.Task = task;
            this.Period = period;
            this.HasTableTile = hasTbleTile;
            this.isPrim = isPrim;
            this.SplitStr = splitStr;
            this.FileDirectory = fileDirecotory;
            this.FileName = fileName;
            this.isCovered = isCovered;
        }

        //原始数据用于事业任务管理界面上数据导入导出
        public ImportExportPara(string fileDirectory, string directoryName, string synRecordID, SynchResult result, bool isIncrement, bool isEnumData)
            : this()
        {
            // Directory-based form that keeps the sync record ID and the SynchResult log and marks
            // whether the data is incremental or enum data. TableName and Fields stay null.
            this.FileDirectory = fileDirectory;
            this.DirectoryName = directoryName;
            this.SynRecordID = synRecordID;
            this.Result = result;
            this.Isincrement = isIncrement;
            this.IsEnumData = isEnumData;
        }

        public ImportExportPara()
        {
            // Every other constructor chains here, so each instance starts with IsFloatTable false
            // whichever constructor is used.
            IsFloatTable = false;
        }
    }
}
