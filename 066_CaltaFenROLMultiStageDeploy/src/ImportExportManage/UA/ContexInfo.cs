/*
 * Bundles the state used to import or export one table: file location and names, a where clause,
 * an allowed error count, the business table's definition and database description, the matching
 * temporary-table objects, the field collections for both, and the data transfer type. ContexInfo
 * is serializable and mutable. Its constructors fill only the file path, table name and where
 * clause, and create empty table objects; everything else is left for callers to set.
 * TableStructCollection holds lists of T keyed by string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;


namespace CaltaFen.ROL.MultiStageDeploy.ImportExportManage.UA
{
    [Serializable]
    public class ContexInfo
    {
        
        #region 变量

        private string _domainPath;
        private string _fileName;
        private string _filePath;
        private string _specfilepath;
        private string _wheresql;
        private int _errAllowed;
        /// <summary>
        /// _tableinfo and _tabledbinfo describe the business table in two forms, a TableDefine and
        /// a TableDescribe. The constructor gives both the same table name.
        /// </summary>
        private TableDefine _tableinfo;
        private TableDescribe _tabledbinfo;
        private TableDefine _temptableinfo;
        private TableDescribe _temptabledbinfo;
        /// <summary>
        /// All four field collections start null; nothing in this class fills them.
        /// </summary>
        private ICollection<FieldDefine> _fieldcols;
        private ICollection<FieldItem> _fielddbcols;
        private ICollection<FieldDefine> _tempfieldcols;
        private ICollection<FieldItem> _tempfielddbcols;
        private DataTransType _dataType;

        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置临时表字段信息。
        /// </summary>
        public ICollection<FieldDefine> Tempfieldcols
        {
            get { return _tempfieldcols; }
            set { _tempfieldcols = value; }
        }

        /// <summary>
        /// 获取或设置业务字段信息。
        /// </summary>
        public ICollection<FieldDefine> _Fieldcols
        {
            get { return _fieldcols; }
            set { _fieldcols = value; }
        }

        /// <summary>
        /// 获取或设置业务数据库字段信息。
        /// </summary>
        public ICollection<FieldItem> Fielddbcols
        {
            get { return _fielddbcols; }
            set { _fielddbcols = value; }
        }

        /// <summary>
        /// 获取或设置临时数据库字段信息。
        /// </summary>
        public ICollection<FieldItem> Tempfielddbcols
        {
            get { return _tempfielddbcols; }
            set { _tempfielddbcols = value; }
        }

        /// <summary>
        /// 获取或设置临时表信息。
        /// </summary>
        public TableDefine _Temptableinfo
        {
            get { return _temptableinfo; }
            set { _temptableinfo = value; }
        }

        /// <summary>
        /// 获取或设置业务数据库表信息。
        /// </summary>
        public TableDescribe Tabledbinfo
        {
            get { return _tabledbinfo; }
            set { _tabledbinfo = value; }
        }

        /// <summary>
        /// 获取或设置临时数据库表信息。
        /// </summary>
        public TableDescribe Temptabledbinfo
        {
            get { return _temptabledbinfo; }
            set { _temptabledbinfo = value; }
        }

        /// <summary>
        /// 获取或设置临时数据库路径
        /// </summary>
        public string _DomainPath
        {
            get { return _domainPath; }
            set { _domainPath = value; }
        }

        /// <summary>
        /// 获取或设置文件名。
        /// </summary>
        public string _FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// 获取或设置文件路径。
        /// </summary>
        public string _FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 获取或设置空间参数文件路径
        /// </summary>
        public string Specfilepath
        {
            get { return _specfilepath; }
            set { _specfilepath = value; }
        }

        /// <summary>
        /// Has no range check and is 0 unless a caller sets it.
        /// </summary>
        public int _ErrAllowed
        {
            get
            {
                return _errAllowed;
            }
            set
            {
                _errAllowed = value;
            }
        }
        public TableDefine _Tableinfo
        {
            get { return _tableinfo; }
            set { _tableinfo = value; }
        }
        public DataTransType _DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        /// <summary>
        /// 获取或设置数据库数据where条件
        /// </summary>
        public string _Wheresql
        {
            get { return _wheresql; }
            set { _wheresql = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Delegates to the three-argument constructor with an empty string as the where clause, so
        /// _Wheresql is never null right after construction.
        /// </summary>
        public ContexInfo(string filePath, string tableName)
            : this(filePath, tableName, "")
        {

        }

        public ContexInfo(string filePath, string tableName, string wheresql)
        {
            _FilePath = filePath;
            _Tableinfo = new TableDefine();
            // Both temporary table objects are created non-null, but their names stay unset. Only
            // the business TableDefine.Code and TableDescribe.Name receive tableName.
            _temptableinfo = new TableDefine();
            Tabledbinfo = new TableDescribe();
            Temptabledbinfo = new TableDescribe();
            _Tableinfo.Code = tableName;
            Tabledbinfo.Name = tableName;
            _Wheresql = wheresql;
        }
        #endregion
       
    }
    /// <summary>
    /// 同步的基础数据集合
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class TableStructCollection<T>
    {
        /// <summary>
        /// Starts as an empty dictionary from the constructor. It can become null only through the
        /// Collections setter.
        /// </summary>
        private Dictionary<string, List<T>> _collections;

        /// <summary>
        /// 表命和字段信息
        /// </summary>
        public TableStructCollection()
        {
            _collections = new Dictionary<string, List<T>>();
        }

        /// <summary>
        /// 获取或设置表命和字段信息
        /// </summary>
        public Dictionary<string, List<T>> Collections
        {
            get
            {
                // When _collections has been set to null, the getter returns a new empty
                // dictionary without storing it. Each read then gets a different object, and
                // entries added to one are not seen by the next read.
                if (_collections == null)
                    return new Dictionary<string, List<T>>();
                return _collections;
            }
            set { _collections = value; }
        }
    }
   
}
