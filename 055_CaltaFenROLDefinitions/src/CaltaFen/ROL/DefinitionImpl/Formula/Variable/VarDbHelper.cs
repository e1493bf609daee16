/*
 * Reads and writes formula variable definitions in one parameter table through the DAO of the
 * current application context, and maps result rows to FormulaVarDefine objects. The constructor
 * resolves the table name and the database parameter token, then prebuilds the insert, update,
 * delete and select-by-id statements. The single-row and bulk methods reuse those statements, so a
 * variable is keyed by var_code plus var_taskid everywhere except the var_id lookups. Saves sorts
 * items into bulk inserts or bulk updates by probing each one with GetVar. Every read goes through
 * FormatVariable, which picks a column-type mapping from the parameter token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using System.Data;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.Definitions.Formula.Variable;

namespace CaltaFen.ROL.DefinitionImpl.Formula.Variable
{
   internal class VarDbHelper
    {
        #region 定义SQL
        
        /// <summary>
        /// Resolved once in the constructor from ParamTableProvider for the FormulaVar kind and the
        /// given ParamType; every SQL string in this class is built against it.
        /// </summary>
        private String tableName;
        
        /// <summary>
        /// Used by both Insert and the bulk Inserts, so its placeholder names must stay identical
        /// to the parameter names both of them supply.
        /// </summary>
        private String inserterSql;
        
        /// <summary>
        /// Shared by Update and the bulk Updates; var_id is neither set nor matched, and rows are
        /// found by var_code and var_taskid.
        /// </summary>
        private String updaterSql;
        
        /// <summary>
        /// Shared by Delete and the bulk Deletes; it matches on the same two key columns as the
        /// update.
        /// </summary>
        private String deleteSql;
        
        /// <summary>
        /// Only GetVarById uses this statement.
        /// </summary>
        private String selecbyid;

               #endregion

        #region 构造方法
        
        /// <summary>
        /// Read afresh on every access, so each query runs on the DAO of whatever context is
        /// current at call time, not the one passed to the constructor.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        
        /// <summary>
        /// Placeholder prefix from the DAO, put in front of each parameter name in the SQL; with
        /// token ":" the code column becomes ":var_code". FormatVariable also reads it to pick a
        /// row mapping.
        /// </summary>
        private string DbParamSplit { get; set; }
        /// <summary>
        /// 构造一个变量数据访问类
      /// </summary>
      /// <param name="context">应用运行时对象.</param>
   
      /// <param name="tbltype">表类型(默认,工程参数,非工程参数)</param>
      public VarDbHelper(IContext context, ParamType tbltype)
        {
            // The argument is only checked for null; the token below and all later queries take
            // their DAO from the Context property.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Must be set before InitDefaultSql runs, since every prebuilt statement embeds this
            // token.
            DbParamSplit = Context.Dao.DatabaseParameterToken;
            tableName = ParamTableProvider.GetTableName(ParamTableType.FormulaVar,tbltype);
            InitDefaultSql();
        }
        #endregion

        #region 私有方法
       	/// <summary>
      	/// 初始化Sql.
      	/// </summary>
        private void InitDefaultSql()
        {
            // Lists 13 columns, var_id included, and names each placeholder after its column, so
            // the parameter names added by callers must match these column names exactly.
            StringBuilder builder = new StringBuilder("insert into ");
            builder.Append(tableName).Append("(")
               .Append("var_order").Append(",")
               .Append("var_code").Append(",")
               .Append("var_taskid").Append(",")
               .Append("var_title").Append(",")
               .Append("var_type").Append(",")
               .Append("var_len").Append(",")
               .Append("var_inittype").Append(",")
               .Append("var_initval").Append(",")
               .Append("var_enumid").Append(",")
               .Append("var_fraction").Append(",")
               .Append("var_id").Append(",")
               .Append("updateTime").Append(",")
               .Append("serverCode")
               .Append(") values(")
               .Append(DbParamSplit).Append("var_order").Append(",")
               .Append(DbParamSplit).Append("var_code").Append(",")
               .Append(DbParamSplit).Append("var_taskid").Append(",")
               .Append(DbParamSplit).Append("var_title").Append(",")
               .Append(DbParamSplit).Append("var_type").Append(",")
               .Append(DbParamSplit).Append("var_len").Append(",")
               .Append(DbParamSplit).Append("var_inittype").Append(",")
               .Append(DbParamSplit).Append("var_initval").Append(",")
               .Append(DbParamSplit).Append("var_enumid").Append(",")
               .Append(DbParamSplit).Append("var_fraction").Append(",")
               .Append(DbParamSplit).Append("var_id").Append(",")
               .Append(DbParamSplit).Append("updateTime").Append(",")
               .Append(DbParamSplit).Append("serverCode")
               .Append(") ");
            inserterSql = builder.ToString();
            // Sets 12 columns, including the two key columns, to themselves and filters on
            // var_code and var_taskid, so one parameter value feeds both the SET and the WHERE use
            // of each key.
            builder = new StringBuilder("update ");
            builder.Append(tableName).Append(" set ")
           .Append("var_code").AppendFormat(" ={0} ", DbParamSplit).Append("var_code").Append(", ")
           .Append("var_taskid").AppendFormat(" ={0} ", DbParamSplit).Append("var_taskid").Append(", ")
           .Append("var_title").AppendFormat(" ={0} ", DbParamSplit).Append("var_title").Append(", ")
           .Append("var_type").AppendFormat(" ={0} ", DbParamSplit).Append("var_type").Append(", ")
           .Append("var_len").AppendFormat(" ={0} ", DbParamSplit).Append("var_len").Append(", ")
           .Append("var_inittype").AppendFormat(" ={0} ", DbParamSplit).Append("var_inittype").Append(", ")
           .Append("var_initval").AppendFormat(" ={0} ", DbParamSplit).Append("var_initval").Append(", ")
           .Append("var_enumid").AppendFormat(" ={0} ", DbParamSplit).Append("var_enumid").Append(", ")
           .Append("var_order").AppendFormat(" ={0} ", DbParamSplit).Append("var_order").Append(", ")
           .Append("var_fraction").AppendFormat(" ={0} ", DbParamSplit).Append("var_fraction").Append(", ")
           .Append("updateTime").AppendFormat(" ={0} ", DbParamSplit).Append("updateTime").Append(", ")
           .Append("serverCode").AppendFormat(" ={0} ", DbParamSplit).Append("serverCode")
          .Append(" where ").Append("var_code").AppendFormat(" ={0} ", DbParamSplit).Append("var_code")
          .Append(" and ").Append("var_taskid").AppendFormat(" ={0} ", DbParamSplit).Append("var_taskid");
            updaterSql = builder.ToString();
          	// With table T and token ":" this gives "delete from T where var_code=:var_code and
          	// var_taskid=:var_taskid ".
          	deleteSql = string.Format("delete from {0} where {1}={3}{1} and {2}={3}{2} ",
                tableName, 
                "var_code",
                "var_taskid", 
                DbParamSplit);
            // Same pattern with one key, e.g. "select * from T where var_id=:var_id ".
            selecbyid = string.Format("select * from {0} where {1}={2}{1} ",
                tableName, 
                "var_id",
                DbParamSplit);
        }

      	   #endregion

        #region 变量 

        
       /// <summary>
        /// 通过ID查询变量
        /// </summary>
        /// <param name="varid">The varid.</param>
        /// <returns>FormulaVarDefine.</returns>
        public FormulaVarDefine GetVarById(int varid)
        {
          	DataSet ds;
          	// The command is disposed once the data set is filled; the rows are read afterwards
          	// from the detached DataSet.
          	using (IDaCommand cmd = Context.Dao.CreateCommand(selecbyid)) 
            {
              	IDaParameterCollection pc = cmd.Parameters;
                pc.Add("var_id", DbType.Int32, varid);
              	ds = Context.Dao.ExecuteDataSet(cmd);
            }
              
            // Only the first matching row is mapped; any further rows with the same id are ignored
            // and no match gives null.
            DataRowCollection drs = ds.Tables[0].Rows;
            if (drs != null && drs.Count > 0)
            {
                DataRow dr = drs[0];
                return FormatVariable(dr);
            }
            return null;
        }

     

        /// <summary>
        /// 查询所有的变量.
      	/// </summary>
        /// <returns>ICollection{FormulaVarDefine}.</returns>
        public ICollection<FormulaVarDefine> GetAllVars()
        {
            ICollection<FormulaVarDefine> rets = new Collection<FormulaVarDefine>();
            // Built per call because it is the only unfiltered query.
            string selectSql = string.Format(@"select * from {0}", tableName);
            DataSet ds;
            DataRowCollection drs;
          	using (IDaCommand cmd = Context.Dao.CreateCommand(selectSql)) 
            {
              	ds = Context.Dao.ExecuteDataSet(cmd);
              	drs = ds.Tables[0].Rows;
                if (drs != null && drs.Count > 0)
                {
                    foreach (DataRow item in drs)
                    {
                        rets.Add(FormatVariable(item));
                    }
                    // Returns null, not an empty collection, when the table has no rows, so
                    // callers must check for null.
                    return rets;
                }
            }	
            
            return null;
        }

       /// <summary>
        /// 通过变量编码查询变量
        /// </summary>
        /// <param name="code">变量编码</param>
        /// <returns>ICollection{FormulaVarDefine}.</returns>
        public ICollection<FormulaVarDefine> GetVarByCode(string code)
        {
         	// Built per call; the code alone can match one variable in each of several tasks.
         	string selectsql = string.Format( 
                "select * from {0} where {1}={2}{1} ", 
                tableName, 
                "var_code",
                DbParamSplit);

            ICollection<FormulaVarDefine> rets = new Collection<FormulaVarDefine>();
         	DataSet ds;
            DataRowCollection drs;
          	using (IDaCommand cmd = Context.Dao.CreateCommand(selectsql)) 
            {
              	IDaParameterCollection pc = cmd.Parameters;
               	pc.Add("var_code", DbType.String, code);
                ds = Context.Dao.ExecuteDataSet(cmd);
                drs = ds.Tables[0].Rows;
                if (drs != null && drs.Count > 0)
                {
                    foreach (DataRow item in drs)
                    {
                        rets.Add(FormatVariable(item));
                    }
                    // As with GetAllVars, a code that matches nothing yields null instead of the
                    // empty collection.
                    return rets;
                }
            }
            
            return null;
        }

       /// <summary>
        /// 通过变量编码和任务ID查询变量
        /// </summary>
        /// <param name="varcode">变量编码.</param>
      /// <param name="taskid">任务ID.</param>
      /// <returns>FormulaVarDefine.</returns>
      public FormulaVarDefine GetVar(string varcode, int taskid)
        {
         	// Same WHERE clause as deleteSql, built per call here.
         	string selectsql = string.Format( 
                "select * from {0} where {1}={3}{1} and {2}={3}{2} ", 
                tableName, 
                "var_code",
                "var_taskid", 
                DbParamSplit);

            // The try/finally below disposes the command in the same way the using blocks do
            // elsewhere.
            IDaCommand cmd = Context.Dao.CreateCommand(selectsql);
            try
            {
              	IDaParameterCollection pc = cmd.Parameters;
              	pc.Add("var_code", DbType.String, varcode);
                pc.Add("var_taskid", DbType.Int32, taskid);
                DataSet ds = Context.Dao.ExecuteDataSet(cmd);
                int rows = ds.Tables[0].Rows.Count;
                if (rows > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // Only the first row is used; Saves relies on this method returning null to
                    // mean the code and task pair does not exist.
                    return FormatVariable(dr);
                }
                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                } 
            }
        }

       /// <summary>
        /// 通过任务ID查询变量列表
        /// </summary>
        /// <param name="taskid">任务ID.</param>
        /// <returns>ICollection{FormulaVarDefine}.</returns>
        public ICollection<FormulaVarDefine> GetVarsByTask(int taskid)
        {
         	string selectsql = string.Format(
                "select * from {0} where {1}={2}{1} ", 
                tableName, 
                "var_taskid", 
                DbParamSplit);
            // Unlike GetAllVars and GetVarByCode, this method returns the empty collection when
            // the task has no variables.
            ICollection<FormulaVarDefine> rets = new Collection<FormulaVarDefine>();
         	DataSet ds;
            DataRowCollection drs;
          	using (IDaCommand cmd = Context.Dao.CreateCommand(selectsql)) 
            {
              	IDaParameterCollection pc = cmd.Parameters;
               	pc.Add("var_taskid", DbType.Int32, taskid);
              	ds = Context.Dao.ExecuteDataSet(cmd);
              	drs = ds.Tables[0].Rows;
                if (drs != null && drs.Count > 0)
                {
                    foreach (DataRow item in drs)
                    {
                        rets.Add(FormatVariable(item));
                    }
                }
            }
            return rets;
        }

        /// <summary>
        /// Inserts the specified varitem.
        /// </summary>
        /// <param name="varitem">The varitem.</param>
        /// <returns>是否成功</returns>
        public bool Insert(FormulaVarDefine varitem)
        {
            int a = 0;
            using(IDaCommand cmd = Context.Dao.CreateCommand(inserterSql)) 
            {
                IDaParameterCollection pc = cmd.Parameters;
                // var_id comes from the caller's object; the insert does not generate or read back
                // an id.
                pc.Add("var_id", DbType.Int32, (object)varitem.ID);
                pc.Add("var_code", DbType.String, varitem.VarCode);
                pc.Add("var_taskid", DbType.Int32, varitem.TaskId);
                pc.Add("var_title", DbType.String,(object) varitem.Title);
                pc.Add("var_type", DbType.Int32, varitem.VarType);
                pc.Add("var_len", DbType.Int32, varitem.VarLen);
                pc.Add("var_inittype",DbType.Int32, varitem.InitType);
                pc.Add("var_initval", DbType.String, varitem.InitVal);
                pc.Add("var_enumid", DbType.Int32, varitem.EnumIdNumber);
                pc.Add("var_order", DbType.Int32, varitem.Order);
                pc.Add("var_fraction", DbType.Int32, varitem.FractionDigits);
                pc.Add("updateTime", DbType.DateTime, varitem.UpdateTime);
                pc.Add("serverCode", DbType.String, varitem.ServerCode);
                a = Context.Dao.ExecuteNonQuery(cmd);
            }
            // True when the DAO reports at least one affected row.
            if (a > 0)
            {
                return true;
            }
            return false;
        }

       /// <summary>
        /// Updates the specified varitem.
        /// </summary>
        /// <param name="varitem">The varitem.</param>
        /// <returns>是否成功.</returns>
      public bool Update(FormulaVarDefine varitem)
        {
            int a = 0;
            using(IDaCommand cmd = Context.Dao.CreateCommand(updaterSql))
            {
                IDaParameterCollection pc = cmd.Parameters;
                // var_code and var_taskid serve both as new values and as the row key, so Update
                // cannot change a variable's code or task.
                pc.Add("var_code", DbType.String, varitem.VarCode);
                pc.Add("var_taskid", DbType.Int32, varitem.TaskId);
                pc.Add("var_title",DbType.String, varitem.Title);
                pc.Add("var_type", DbType.Int32, varitem.VarType);
                pc.Add("var_len", DbType.Int32, varitem.VarLen);
                pc.Add("var_inittype", DbType.Int32, varitem.InitType);
                pc.Add("var_initval", DbType.String, varitem.InitVal);
                pc.Add("var_enumid", DbType.Int32, varitem.EnumIdNumber);
                pc.Add("var_order", DbType.Int32, varitem.Order);
                pc.Add("var_fraction", DbType.Int32, varitem.FractionDigits);
                pc.Add("updateTime", DbType.DateTime, varitem.UpdateTime);
                pc.Add("serverCode", DbType.String, varitem.ServerCode);
                a = Context.Dao.ExecuteNonQuery(cmd);
            }    
            // False when no row has the given code and task pair, e.g. an item never inserted.
            if (a > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据变量编码和任务ID删除变量
        /// </summary>
      /// <param name="varcode">变量编码</param>
      /// <param name="taskid">任务ID.</param>
        /// <returns>影响的行数.</returns>
        public int Delete(string varcode, int taskid)
        {
            int r = 0;
          	using(IDaCommand cmd = Context.Dao.CreateCommand(deleteSql))
            {
            	  IDaParameterCollection pc = cmd.Parameters;
                  pc.Add("var_code", DbType.String, varcode);
                  pc.Add("var_taskid", DbType.Int32, taskid);
                  r = Context.Dao.ExecuteNonQuery(cmd);
            }
            return r;
        }

        /// <summary>
        /// Deletes the specified formulavar.
        /// </summary>
        /// <param name="formulavar">The formulavar.</param>
        /// <returns>影响的行数.</returns>
        public int Delete(FormulaVarDefine formulavar)
         {
             // Only the item's VarCode and TaskId are used; other fields, including ID, do not
             // affect which rows are deleted.
             return  this.Delete(formulavar.VarCode, formulavar.TaskId);
         }


       /// <summary>
        /// 根据任务ID删除其对应的所有变量
        /// </summary>
        /// <param name="taskid">The taskid.</param>
        /// <returns>影响行数.</returns>
        public int DeleteByTask(int taskid)
        {
            // Removes every variable of the task in one statement and returns the count the DAO
            // reports.
            string deletesql = string.Format( 
                "delete from {0} where {1}={2}{1}",
                tableName,
                "var_taskid", 
                DbParamSplit);
            using(IDaCommand cmd = Context.Dao.CreateCommand(deletesql))
            {
              	IDaParameterCollection pc = cmd.Parameters;
              	pc.Add("var_taskid", DbType.Int32, taskid);
              	return Context.Dao.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// 通过ID删除
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>影响的行数.</returns>
        public int DeleteVarById( int id)
        {
            // The only delete keyed by var_id, so it removes a variable regardless of its code or
            // task.
            string deletesql = string.Format( 
                "delete from {0} where {1}={2}{1} ",
                tableName, 
                "var_id", 
                DbParamSplit);
            using (IDaCommand cmd = Context.Dao.CreateCommand(deletesql)) 
            {
              	IDaParameterCollection pc = cmd.Parameters;
              	pc.Add("var_id", DbType.Int32, id);
              	return Context.Dao.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Updates the specified vars.
        /// </summary>
        /// <param name="vars">The vars.</param>
        /// <returns>影响的行数.</returns>
        public int Updates(ICollection<FormulaVarDefine> vars)
        {
            int a = 0;
            // An empty collection returns 0 without touching the database.
            if (vars.Count > 0)
            {
                // Passing true leaves out var_id, giving the 12 arrays that updaterSql expects;
                // each array holds one value per item, so updaterSql is applied once per item.
                BulkValuesParameter[] parameters = this.GetVarSaveDbParams(vars, true);
                a = Context.Dao.ForBulkOps().ExecuteNonQuery(updaterSql, parameters);
            }
            return a;
        }

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="vars">The vars.</param>
        /// <returns>int.</returns>
        public int Inserts(ICollection<FormulaVarDefine> vars)
        {
            int a = 0;
            // Same empty-collection short cut as Updates.
            if (vars.Count > 0)
            {
                // Passing false adds the var_id array, giving the 13 parameters that inserterSql
                // names.
                BulkValuesParameter[] parameters = this.GetVarSaveDbParams(vars, false);
                a = Context.Dao.ForBulkOps().ExecuteNonQuery(inserterSql, parameters);
            }
            return a;
        }

        /// <summary>
        /// Deletes the specified vars.
        /// </summary>
        /// <param name="vars">The vars.</param>
        /// <returns>System.Int32.</returns>
        public int Deletes(ICollection<FormulaVarDefine> vars)
        {
            // Builds two parallel arrays whose index i holds the code and task id of the same
            // item, matching the two placeholders of deleteSql.
            int counts = vars.Count;
            string[] varcodes = new string[counts];
            int[] taskids = new int[counts];
            int i = 0;
            foreach (var item in vars)
            {
                varcodes[i] = item.VarCode;
                taskids[i] = item.TaskId;
                i++;
            }
            BulkValuesParameter[] parameters = new BulkValuesParameter[2];
            parameters[0] = new BulkValuesParameter(
                "var_code",
                DbType.String, 
                varcodes);
            parameters[1] = new BulkValuesParameter(
                "var_taskid", 
                DbType.Int32, 
                taskids);
            return Context.Dao.ForBulkOps().ExecuteNonQuery(deleteSql, parameters);
        }


       /// <summary>
        /// 批量修改和新增.
        /// </summary>
        /// <param name="vars">The vars.</param>
        /// <returns>影响行数.</returns>
        public int Saves(ICollection<FormulaVarDefine> vars)
        {
            // Each item costs one GetVar query before any write. Two items with the same code and
            // task that are both absent from the table both go to inserts.
            ICollection<FormulaVarDefine> inserts = new Collection<FormulaVarDefine>();
            ICollection<FormulaVarDefine> updates = new Collection<FormulaVarDefine>();
            foreach (var varitem in vars)
            {
                if (GetVar(varitem.VarCode, varitem.TaskId) == null)
                {
                    inserts.Add(varitem);
                }
                else
                {
                    updates.Add(varitem);
                }
            }
            int a = 0;
            // Inserts run before updates and the two affected-row counts are added together; if
            // either list is empty, its bulk call is skipped.
            a += this.Inserts(inserts);
            a += this.Updates(updates);
            return a;
        }
        /// <summary>
        /// Gets the variable save database parameters.
        /// </summary>
        /// <param name="vars">The vars.</param>
        ///  <param name="isupdate">是否为更新.</param>
        /// <returns>BulkValuesParameter[].</returns>
        ///
        private BulkValuesParameter[] GetVarSaveDbParams(ICollection<FormulaVarDefine> vars,bool isupdate)
      {
         // Every array has one slot per item, filled in the collection's enumeration order, so
         // index i across all arrays describes the same variable.
         int varsCount = vars.Count;
         string[] varcodes = new string[varsCount];
         int[] taskids = new int[varsCount];
         string[] titles = new string[varsCount];
         int[] vartypes = new int[varsCount];
         int[] varlens = new int[varsCount];
         int[] inittypes = new int[varsCount];
         string[] initvals = new string[varsCount];
            int[] enumids = new int[varsCount];
         int[] fractiondigits = new int[varsCount];
         // The order column is carried as a string array and bound with DbType.String in the bulk
         // path.
         string[] varorders = new string[varsCount];
            int[] varids = new int[varsCount];
            DateTime[] updatetimes = new DateTime[varsCount];
            string[] serverCodes= new string[varsCount];
            int i = 0;
            foreach (var item in vars)
            {
                varcodes[i] = item.VarCode;
                taskids[i] = item.TaskId;
                titles[i] = item.Title;
                vartypes[i] = (int)item.VarType;
                varlens[i] = item.VarLen;
                inittypes[i] = (int)item.InitType;
                initvals[i] = item.InitVal;
                enumids[i] = item.EnumIdNumber;
                fractiondigits[i] = item.FractionDigits;
                varorders[i] = item.Order;
                updatetimes[i] = item.UpdateTime;
                serverCodes[i] = item.ServerCode;
                // In update mode varids stays all zeros and is never sent.
                if (!isupdate)
                {
                    varids[i] = item.ID;
                }  
                i++;
            }
            BulkValuesParameter[] parameters = null;
            // The counts follow the prebuilt statements: 12 columns for the update, 13 with var_id
            // for the insert, which therefore sits at index 12.
            if (isupdate)
            {
                parameters = new BulkValuesParameter[12];
            }
            else
            {
                parameters = new BulkValuesParameter[13];
                parameters[12] = new BulkValuesParameter(
               "var_id",
               DbType.Int32,
               varids);
            }
            // Positions 0 to 11 are filled the same way in both modes; only the var_id slot
            // differs.
            parameters[0] = new BulkValuesParameter(
            "var_order",
               DbType.String,
               varorders);
            parameters[1] = new BulkValuesParameter(
                "var_code",
                DbType.String,
                varcodes);
            parameters[2] = new BulkValuesParameter(
                "var_taskid",
               DbType.Int32, 
               taskids);
         	parameters[3] = new BulkValuesParameter(
                "var_title",
                DbType.String, 
                titles);
         	parameters[4] = new BulkValuesParameter(
                "var_type",
                DbType.Int32,
                vartypes);
         	parameters[5] = new BulkValuesParameter(
                "var_len",
                DbType.Int32, 
                varlens);
         	parameters[6] = new BulkValuesParameter(
                "var_inittype",
                DbType.Int32, 
                inittypes);
         	parameters[7] = new BulkValuesParameter(
                "var_initval", 
                DbType.String, 
                initvals);
         	parameters[8] = new BulkValuesParameter(
                "var_enumid", 
                DbType.Int32, 
                enumids);
         	parameters[9] = new BulkValuesParameter(
                "var_fraction", 
                DbType.Int32, 
                fractiondigits);
            parameters[10] = new BulkValuesParameter(
                "updateTime",
                DbType.DateTime,
                updatetimes);
            parameters[11] = new BulkValuesParameter(
                "serverCode",
                DbType.String,
                serverCodes);
            return parameters;
        }
     #endregion

        #region 本地方法
        /// <summary>
        /// 查询结果转化为FormulaVarDefine类.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>FormulaVarDefine.</returns>
        private FormulaVarDefine FormatVariable(DataRow row)
      {
			// In the MySQL branch this instance is replaced by the one FormatVarForMySql builds.
			FormulaVarDefine item = new FormulaVarDefine();
			// A "?" token selects the decimal-based mapping; any other token uses the long, short
			// and int mapping below.
			if (DbParamSplit == "?")
			{
				item = FormatVarForMySql(row);
			}
			else
			{
				// GetColumnValue unboxes with a direct cast, so these type arguments must match
				// the boxed types the provider returns exactly; a column that comes back as int
				// would throw InvalidCastException when read as long.
				item.ID = (int)GetColumnValue<long>(row, "var_id");
				item.VarCode = GetColumnValue<string>(row, "var_code");
				item.Title = GetColumnValue<string>(row, "var_title");
				// The type and init-type columns are read as short and then converted to their
				// enums.
				item.VarType = (VariableType)GetColumnValue<short>(row, "var_type");
				item.VarLen = GetColumnValue<int>(row, "var_len");
				item.InitType = (VarInitType)GetColumnValue<short>(row, "var_inittype");
				item.InitVal = GetColumnValue<string>(row, "var_initval");
				item.EnumIdNumber = (int)GetColumnValue<long>(row, "var_enumid");
				item.TaskId = (int)GetColumnValue<long>(row, "var_taskid");
				item.Order = GetColumnValue<string>(row, "var_order");
				item.FractionDigits = GetColumnValue<int>(row, "var_fraction");
				item.UpdateTime = GetColumnValue<DateTime>(row, "updateTime");
				item.ServerCode = GetColumnValue<string>(row, "serverCode");
			}
			return item;
		}

        /// <summary>
        /// Formats the variable for my SQL.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>FormulaVarDefine.</returns>
        private FormulaVarDefine FormatVarForMySql(DataRow row)
        {
            FormulaVarDefine item = new FormulaVarDefine();
            // Each numeric column is unboxed as decimal and then narrowed to int or the enum, so a
            // provider that returns these columns as another numeric type would fail here.
            item.ID = (int)GetColumnValue<Decimal>(row, "var_id");
            item.VarCode = GetColumnValue<string>(row, "var_code");
            item.Title = GetColumnValue<string>(row, "var_title");
            item.VarType = (VariableType)GetColumnValue<decimal>(row, "var_type");
            item.VarLen = (int)GetColumnValue<decimal>(row, "var_len");
            item.InitType = (VarInitType)GetColumnValue<decimal>(row, "var_inittype");
            item.InitVal = GetColumnValue<string>(row, "var_initval");
            item.EnumIdNumber = (int)GetColumnValue<decimal>(row, "var_enumid");
            item.TaskId = (int)GetColumnValue<decimal>(row, "var_taskid");
            item.Order = GetColumnValue<string>(row, "var_order");
            item.FractionDigits = (int)GetColumnValue<decimal>(row, "var_fraction");
            item.UpdateTime = GetColumnValue<DateTime>(row, "updateTime");
            item.ServerCode = GetColumnValue<string>(row, "serverCode");
            return item;
        }
        /// <summary>
        /// Gets the column value.
        /// </summary>
        /// <typeparam name="T">泛型.</typeparam>
        /// <param name="row">The row.</param>
        /// <param name="name">The name.</param>
        /// <returns>T.</returns>
        private static T GetColumnValue<T>(DataRow row, string name)
        {
            try
            {
                // Looking up an unknown column throws ArgumentException, which the catch below
                // turns into a new ArgumentException that carries the column name as its parameter
                // name.
                if (row[name] == DBNull.Value)
                {
                    // A null column yields GetTypeDefault's value, e.g. 0 for int,
                    // DateTime.MinValue for DateTime and "" for string.
                    return VarDbHelper.GetTypeDefault<T>();
                }
                else
                {
                    // This is an unboxing cast, not a conversion, so a boxed int read as long
                    // throws InvalidCastException, which the catch does not handle.
                    return (T)row[name];
                }
            }
            catch (System.ArgumentException)
            {
                throw new ArgumentException("{0}列不存在", name);
            }
        }

        private static T GetTypeDefault<T>()
        {
            T value = default(T);
            // The test holds when T is string, or a type a string reference fits, such as object,
            // so DBNull text columns become "" instead of null.
            if ("" is T)
            {
                return (T)((object)"");
            }
            return value;
        }
      	#endregion

    }
}
