/*
 * Bundles the inputs of one delete-data step: source file path, local table name, filter table and
 * key value, two flags, sync type, list of tables to delete, field items and the SynchResult log.
 * One constructor fills every property.
 */
using System.Collections.Generic;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class DelDataPara
    {
        public string FilePath { get; set; }
        //是否需要同步本地
        public bool NeedSynLocal
        {
            get;
            set;
        }

        public string LocalTableName
        {
            get;
            set;
        }
        //是否过滤表
        public bool NeedFilterTable { get; set; }

        public IList<string> DelTables { get; set; }
        public string Fd_TableName { get; set; }
        public string Fd_KeyValue { get; set; }

        public SynchType SynType { get; set; }

        //需要进行删除的字段
        public ICollection<FieldItem> Fields
        {
            get;
            set;
        }

        /// <summary>
        /// 同步过程日志类
        /// </summary>
        public SynchResult Result { get; set; }

        /// <summary>
        /// Copies each argument into its settable property without checks, so null lists or strings
        /// are stored as given. Any property can still be reassigned after construction.
        /// </summary>
        public DelDataPara(string filePath, string localTableName, string fd_TableName, string fd_KeyValue, bool needFilterTable,bool needSynLocal,SynchType synchType,IList<string> deltables,ICollection<FieldItem> fieldItems,SynchResult result)
        {
            this.FilePath = filePath;
            this.LocalTableName = localTableName;
            this.Fd_TableName = fd_TableName;
            this.Fd_KeyValue = fd_KeyValue;
            this.NeedFilterTable = needFilterTable;
            this.NeedSynLocal = needSynLocal;
            this.SynType = synchType;
            this.DelTables = deltables;
            this.Fields = fieldItems;
            this.Result = result;
        }

    }
}
