/*
 * Keeps a list of ETL-to-RO parameter mappings in the SYS_ETL_PARAMTB table and presents them as
 * three parallel strings separated by '?'. LoadDataFromDB reads every row and appends each column
 * to EtlParamStr, RoParamStr and BoolStr in the same order, so entry i of each string belongs to
 * row i. Save reverses this: it splits the three strings by position and replaces every stored row
 * with them. GetUseModels returns only the rows flagged "1". Each public method takes the DAO from
 * the current context first, and goes through CreateTable, which drops SYS_ETL_PARAM and creates
 * the new table when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS
{
    public class DaoBase
    {
        /// <summary>
        /// Legacy table name; CreateTable drops this table whenever it is found.
        /// </summary>
        private readonly String _oldTableName = "SYS_ETL_PARAM";
        private readonly String _tableName = "SYS_ETL_PARAMTB";

        private readonly char _outer = '#';
        /// <summary>
        /// Separator for the three string properties, both when they are joined and when they are
        /// split.
        /// </summary>
        private readonly char _inner = '?';
        /// <summary>
        /// Filled by ParseStr from the string properties; Save reads the three arrays by the same
        /// index.
        /// </summary>
        private String[] _etlParams;
        private String[] _roParams;
        private String[] _boolStrs;
        /// <summary>
        /// Row count taken from the ETL array alone; the RO and flag arrays must be at least this
        /// long, or Save's indexing throws.
        /// </summary>
        private int _count;

        /// <summary>
        /// Set at the start of each public method; the private helpers use it and are only valid
        /// after that assignment.
        /// </summary>
        private IDao _dao;
        private readonly DatabaseHelper _dbHelper;

        public DaoBase()
        {
            _dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
        }

        //ETL参数字符串，以默认的_inner字符(?)分割
        public String EtlParamStr { get; set; }

        //RO传入参数名字符串 以默认的_inner字符(?)分割
        public String RoParamStr { get; set; }

        //是否为winform模式参数的布尔字符串 以默认的_inner字符(?)分割
        public String BoolStr { get; set; }

        private void ParseStr()
        {
            // Empty segments are kept, so an empty entry stays paired with its row. Only the
            // trailing '?' written by AllModelsToString is discarded.
            _etlParams = SplitEntries(EtlParamStr);
            _roParams = SplitEntries(RoParamStr);
            _boolStrs = SplitEntries(BoolStr);
            // An empty EtlParamStr gives zero, so Save then only clears the table.
            _count = _etlParams.Length;
        }

        /// <summary>
        /// Example: "a??b?" loses its trailing '?' to become "a??b", which splits into "a", "" and
        /// "b". An empty string gives no entries, while "?" gives one empty entry. The argument
        /// must not be null.
        /// </summary>
        private String[] SplitEntries(String str)
        {
            if (str.Length == 0)
            {
                return new String[0];
            }
            if (str[str.Length - 1] == _inner)
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str.Split(new[] {_inner}, StringSplitOptions.None);
        }

        /// <summary>
        /// Each value is followed by '?'. Example: rows (E1,R1,"1") and (E2,R2,"0") give "E1?E2?",
        /// "R1?R2?" and "1?0?", which SplitEntries turns back into two entries each.
        /// </summary>
        private void AllModelsToString(List<ParamModel> list)
        {
            EtlParamStr = "";
            RoParamStr = "";
            BoolStr = "";
            foreach (var model in list)
            {
                EtlParamStr = EtlParamStr + model.EtlParam + _inner;
                RoParamStr = RoParamStr + model.RoParam + _inner;
                BoolStr = BoolStr + model.IsSelected + _inner;
            }
        }

        //将数据库中的数据加载到model中
        public void LoadDataFromDB()
        {
            _dao = AppUtils.CurrentContext.Dao;
            var allModels = new List<ParamModel>();
            // Both return paths of CreateTable yield true, so the read runs unless table setup
            // throws.
            if (CreateTable())
            {
                allModels = GetAllParamModels();
                AllModelsToString(allModels);
            }
        }

        //读取使用的参数实体
        public List<ParamModel> GetUseModels()
        {
            _dao = AppUtils.CurrentContext.Dao;
            var allModels = new List<ParamModel>();
            var paramModels = new List<ParamModel>();
            if (CreateTable())
            {
                allModels = GetAllParamModels();
                foreach (var paramModel in allModels)
                {
                    // Flags are compared as text; any other value is skipped, including "" read
                    // from a NULL column.
                    if (paramModel.IsSelected == "1")
                    {
                        paramModels.Add(paramModel);
                    }
                }
            }

            return paramModels;
        }

        public void Save()
        {
            // Parsing happens before DeleteAll, so a null property throws before any row is
            // removed.
            ParseStr();
            _dao = AppUtils.CurrentContext.Dao;
            // One instance serves every row. Reassigning its string properties does not alter the
            // strings already passed to CreateParameter by the previous Insert.
            var model = new ParamModel();
            // The table is fully replaced, not merged, so rows missing from the strings are gone
            // after Save.
            DeleteAll();
            for (var i = 0; i < _count; i++)
            {
                model.EtlParam = _etlParams[i];
                model.RoParam = _roParams[i];
                model.IsSelected = _boolStrs[i];
                Insert(model);
            }
        }

        private int DeleteAll()
        {
            var preSql = "delete from  " + _tableName;
            return _dao.ExecuteNonQuery(preSql);
        }

        /// <summary>
        /// Reports a row as present when the scalar result is not null.
        /// </summary>
        private bool ExsitModel(ParamModel model)
        {
            // The placeholder prefix comes from the helper's ParameterToken, so the SQL text
            // matches the parameter syntax that helper reports.
            var preSql = string.Format("select * from " + _tableName + "  where ETLPARAM= {0}EtlParam",
                                       _dbHelper.ParameterToken);
            IDaParameter param = _dao.CreateParameter("EtlParam", DbType.String, model.EtlParam);
            object result = _dao.ExecuteScalar(preSql, new[] {param});
            if (result == null)
            {
                return false;
            }
            return true;
        }

        private List<ParamModel> GetAllParamModels()
        {
            var allParamModels = new List<ParamModel>();
            var preSql = "select * from  " + _tableName;

            using (DataSet ds = _dao.ExecuteDataSet(preSql))
            {
                // Columns are read by name. Convert.ToString turns DBNull into an empty string, so
                // NULL flags come back as "".
                DataTable table = ds.Tables[0];
                foreach (DataRow row in table.Rows)
                {
                    var model = new ParamModel();
                    model.IsSelected = Convert.ToString(row["ISSELECTED"]);
                    model.EtlParam = Convert.ToString(row["ETLPARAM"]);
                    model.RoParam = Convert.ToString(row["ROPARAM"]);
                    allParamModels.Add(model);
                }
            }


            return allParamModels;
        }

        private int Insert(ParamModel model)
            //插入ETL配置实体
        {
            // The insert has no column list, so values are matched by position in the order
            // ISSELECTED, ETLPARAM, ROPARAM, the order in which CreateTable adds its fields.
            var preSql = "insert into  " + _tableName + string.Format("   values ({0}IsSelected,{0}EtlParam,{0}RoParam)",
                                                                       _dbHelper.ParameterToken);
            IDaParameter boolean = _dao.CreateParameter("IsSelected", DbType.String, model.IsSelected);
            IDaParameter etlparam = _dao.CreateParameter("EtlParam", DbType.String, model.EtlParam);
            IDaParameter roparam = _dao.CreateParameter("RoParam", DbType.String, model.RoParam);
            return _dao.ExecuteNonQuery(preSql, new[] {boolean, etlparam, roparam});
        }

        private int Update(ParamModel model)
            //更新ETL配置实体，参数为更新后值
        {
            // Rows are located by ETLPARAM; only the flag and RO value change.
            var preSql = "update  " + _tableName + string.Format(
                "   set  ISSELECTED={0}IsSelected,ROPARAM={0}RoParam where ETLPARAM={0}EtlParam",
                _dbHelper.ParameterToken);
            IDaParameter boolean = _dao.CreateParameter("IsSelected", DbType.String, model.IsSelected);
            IDaParameter roparam = _dao.CreateParameter("RoParam", DbType.String, model.RoParam);
            IDaParameter etlparam = _dao.CreateParameter("EtlParm", DbType.String, model.EtlParam);
            return _dao.ExecuteNonQuery(preSql, new[] {boolean, roparam, etlparam});
        }

        /// <summary>
        /// Runs on every public call. A table that already exists is kept as it is, so later
        /// changes to the field definitions below only apply to newly created tables.
        /// </summary>
        private bool CreateTable()
        {
            //先删除旧表
            if (DboManager.TableExsist(_oldTableName))
            {
                DboManager.DropTable(_oldTableName);
            }
            if (DboManager.TableExsist(_tableName))
            {
                return true;
            }

            //创建数据库表 SYS_ETL_PARAMTB
            var tableParams = new Dictionary<string, FieldItem>();
            var fieldItem = new FieldItem();
            // One-character flag column; GetUseModels treats "1" as selected.
            fieldItem = new FieldItem
                            {
                                ColumnDbName = "ISSELECTED",
                                ColumnName = "",
                                DbDataType = DataType.String,
                                ColumnSize = 1,
                                NumericPrecision = 0,
                                NumericScale = 0,
                                AllowDBNull = true,
                                IsKey = false,
                                IsUnique = false
                            };
            tableParams.Add(fieldItem.ColumnDbName, fieldItem);
            // ETLPARAM values are limited to 50 characters and may not be null.
            fieldItem = new FieldItem
                            {
                                ColumnDbName = "ETLPARAM",
                                ColumnName = "",
                                DbDataType = DataType.String,
                                ColumnSize = 50,
                                NumericPrecision = 0,
                                NumericScale = 0,
                                AllowDBNull = false,
                                IsKey = false,
                                IsUnique = false
                            };
            tableParams.Add(fieldItem.ColumnDbName, fieldItem);

            // ROPARAM allows up to 200 characters and may not be null.
            fieldItem = new FieldItem
                            {
                                ColumnDbName = "ROPARAM",
                                ColumnName = "",
                                DbDataType = DataType.String,
                                ColumnSize = 200,
                                NumericPrecision = 0,
                                NumericScale = 0,
                                AllowDBNull = false,
                                IsKey = false,
                                IsUnique = false
                            };
            tableParams.Add(fieldItem.ColumnDbName, fieldItem);
            DboManager.CreateTable(_tableName, tableParams);
            return true;
        }
    }
}
