/*
 * Parameter objects that carry one import or export request: a task, a period, an area, a file
 * path, the selected form ids and the fields. The base class holds the shared settings; one
 * subclass adds a ConfigInfo for the intermediate-database form, and the other adds a separator
 * for the file form.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// 数据上报导入参数(通用)
    /// </summary>
    public class ImportPara
    {
        public Nep.IContext Context
        {
            get;
            set;
        }
        /// <summary>
        /// 任务Id
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// 时期
        /// </summary>
        public string Period
        {
            get;
            set;
        }
        /// <summary>
        /// 地区代码
        /// </summary>
        public string AreaCode
        {
            get;
            set;
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get;
            set;
        }
        /// <summary>
        /// where条件语句
        /// </summary>
        public string WhereSql
        {
            get;
            set;
        }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }
        /// <summary>
        /// 导入表列表
        /// </summary>
        public List<int> Forms
        {
            // CreateFormatFile removes the cover form id from this list itself, so the list can
            // differ after that call.
            get;
            set;
        }
        /// <summary>
        /// 导入字段列表
        /// </summary>
        public List<column> Fields
        {
            get;
            set;
        }
        /// <summary>
        /// 导入方式
        /// </summary>
        public DoDataType ImportMode
        {
            get;
            set;
        }
        /// <summary>
        /// 单位代码
        /// </summary>
        public string dwzdm
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 数据上报导入参数(中间库形式)
    /// </summary>
    public class ImportParaMiddleDb : ImportPara
    {

        /// <summary>
        /// 配置信息
        /// </summary>
        public ConfigInfo ConfigInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 数据上报导入参数(中间库形式)
        /// </summary>
        public ImportParaMiddleDb(int taskId, string period, string areaCode, string filePath, List<int> forms, List<column> fields, ConfigInfo configInfo, string dwzdm)
        {
            // This constructor does not set Context, TableName, WhereSql or ImportMode; they keep
            // their defaults until assigned separately.
            this.TaskId = taskId;
            this.Period = period;
            this.AreaCode = areaCode;
            this.FilePath = filePath;
            // The list reference is stored as given and is not copied, so later changes made to it
            // by either side are visible to the other.
            this.Forms = forms;
            this.Fields = fields;
            this.ConfigInfo = configInfo;
            this.dwzdm = dwzdm;
        }
    }
    /// <summary>
    /// 数据上报导入参数(文件形式)
    /// </summary>
    public class ImportParaFile : ImportPara
    {
        /// <summary>
        /// 分割符
        /// </summary>
        public string SplitStr
        {
            get;
            set;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="areaCode">地区代码</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="forms">导入表列表</param>
        /// <param name="fields">导入字段列表</param>
        public ImportParaFile(int taskId, string period, string areaCode, string filePath, List<int> forms, List<column> fields)
        {
            // This constructor leaves SplitStr, dwzdm, Context, TableName, WhereSql and ImportMode
            // at their defaults, so SplitStr has to be assigned after construction when a
            // separator is needed.
            this.TaskId = taskId;
            this.Period = period;
            this.AreaCode = areaCode;
            this.FilePath = filePath;
            this.Forms = forms;
            this.Fields = fields;
        }
    }
}
