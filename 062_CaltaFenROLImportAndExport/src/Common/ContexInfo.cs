using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 数据操作Class
    /// </summary>
    public class ContexInfo
    {
        /// <summary>
        /// 指定列
        /// </summary>
        private string _specfilepath;

        /// <summary>
        /// 目录全名
        /// </summary>
        private string _domainPath;

        /// <summary>
        /// 文件名
        /// </summary>
        private string _fileName;

        /// <summary>
        /// 文件路径
        /// </summary>
        private string _filePath;
        /// <summary>
        /// 容许的错误条数
        /// </summary>
        private int _errAllowed;

        /// <summary>
        /// 参数中传的表定义
        /// </summary>
        private TableDefine _tableinfo;

        /// <summary>
        /// 从数据库反射得到的表信息
        /// </summary>
        private TableDescribe _tabledbinfo;

        /// <summary>
        /// 参数中传的临时表定义
        /// </summary>
        private TableDefine _temptableinfo;

        /// <summary>
        /// 从数据库反射得到的临时表信息
        /// </summary>
        private TableDescribe _temptabledbinfo;

        /// <summary>
        /// 字段属性集合
        /// </summary>
        private ICollection<FieldDefine> _fieldcols;

        /// <summary>
        /// 从数据库反射得到的表字段集合
        /// </summary>
        private ICollection<FieldItem> _fielddbcols;

        /// <summary>
        /// 临时表字段属性集合
        /// </summary>
        private ICollection<FieldDefine> _tempfieldcols;

        /// <summary>
        /// 从数据库反射得到的临时表字段集合
        /// </summary>
        private ICollection<FieldItem> _tempfielddbcols;


        /// <summary>
        /// 数据的导入类型
        /// </summary>
        private DataTransType _dataType;

        /// <summary>
        /// 临时表字段属性集合访问器
        /// </summary>
        public ICollection<FieldDefine> Tempfieldcols
        {
            // Nothing here fills this collection; it stays null until a caller assigns it.
            get { return _tempfieldcols; }
            set { _tempfieldcols = value; }
        }

        /// <summary>
        ///字段属性集合访问器
        /// </summary>
        public ICollection<FieldDefine> _Fieldcols
        {
            get { return _fieldcols; }
            set { _fieldcols = value; }
        }

        /// <summary>
        /// 从数据库反射得到的表字段集合访问器
        /// </summary>
        public ICollection<FieldItem> Fielddbcols
        {
            // Filled by whoever reads the table from the database; the constructor leaves it null.
            get { return _fielddbcols; }
            set { _fielddbcols = value; }
        }

        /// <summary>
        /// 从数据库反射得到的临时表字段集合访问器
        /// </summary>
        public ICollection<FieldItem> Tempfielddbcols
        {
            get { return _tempfielddbcols; }
            set { _tempfielddbcols = value; }
        }

        /// <summary>
        /// 临时表定义访问器
        /// </summary>
        public TableDefine _Temptableinfo
        {
            get { return _temptableinfo; }
            set { _temptableinfo = value; }
        }

        /// <summary>
        /// 得到的表信息访问器
        /// </summary>
        public TableDescribe Tabledbinfo
        {
            get { return _tabledbinfo; }
            set { _tabledbinfo = value; }
        }

        /// <summary>
        /// 得到的表信息访问器
        /// </summary>
        public TableDescribe Temptabledbinfo
        {
            get { return _temptabledbinfo; }
            set { _temptabledbinfo = value; }
        }

        /// <summary>
        /// 所在目录全名访问访问器
        /// </summary>
        public string _DomainPath
        {
            get { return _domainPath; }
            set { _domainPath = value; }
        }

        /// <summary>
        /// 文件名访问器
        /// </summary>
        public string _FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// 文件路径访问器
        /// </summary>
        public string _FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 指定列的值
        /// </summary>
        public string Specfilepath
        {
            // Despite the summary, this only holds whatever string a caller stores; nothing in
            // this class reads it.
            get { return _specfilepath; }
            set { _specfilepath = value; }
        }

        /// <summary>
        /// 容许的错误条数访问器
        /// </summary>
        public int _ErrAllowed
        {
            // No range is enforced here; any int, including zero or negative, is stored as given.
            get { return _errAllowed; }
            set { _errAllowed = value; }
        }

        /// <summary>
        /// 参数中传的表定义访问器
        /// </summary>
        public TableDefine _Tableinfo
        {
            get { return _tableinfo; }
            set { _tableinfo = value; }
        }

        /// <summary>
        /// 数据的导入类型
        /// </summary>
        public DataTransType _DataType
        {
            // Defaults to 0, which matches none of the DataTransType members, until a caller sets
            // it.
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// 过滤条件访问器
        /// </summary>
        public string _Wheresql
        {
            // The backing field is declared below this property; C# allows that, so moving it
            // changes nothing.
            get { return _wheresql; }
            set { _wheresql = value; }
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        private string _wheresql;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="tableName">表名</param>
        public ContexInfo(string filePath, string tableName)
            : this(filePath, tableName, "")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="tableName">表名</param>
        /// <param name="wheresql">过滤条件</param>
        public ContexInfo(string filePath, string tableName, string wheresql)
        {
            // Only the table code, the described table name and the filter are set here; the field
            // collections, domain path, file name, error allowance and data type stay at their
            // defaults until a caller assigns them.
            _FilePath = filePath;
            // Both table definitions and both table descriptions are created here so later code
            // can set Code and Name on them without a null check.
            _Tableinfo = new TableDefine();
            _temptableinfo = new TableDefine();
            Tabledbinfo = new TableDescribe();
            Temptabledbinfo = new TableDescribe();
            // The same table name goes into the definition's Code and into the description's Name,
            // so the two stay in step for a new instance.
            this._Tableinfo.Code = tableName;
            Tabledbinfo.Name = tableName;
            // The two-argument constructor passes "" here, so an instance built without a filter
            // has an empty string rather than null.
            _Wheresql = wheresql;
        }

        /// <summary>
        /// 数据的操作类型
        /// </summary>
        public enum DataTransType
        {
            /// <summary>
            /// 执行Sqlldr命令导入,目前只会用于导入由v$logmnr_contents解析得到的Txt脚本数据
            /// </summary>
            SqlldrImport = 1,
            /// <summary>
            /// 解析配置文件读到的参数来导入txt数据文件
            /// </summary>
            TxtDefImport = 2,
            /// <summary>
            /// 直接从业务数据表导入反射得到的表
            /// </summary>
            TableImport = 3,
            /// <summary>
            /// 通过解析XML文件的参数生成文本
            /// </summary>
            TxtDefExport = 4,
            /// <summary>
            /// 直接从业务数据表导出得到的表
            /// </summary>
            TableExPort = 5
        }
    }
}
