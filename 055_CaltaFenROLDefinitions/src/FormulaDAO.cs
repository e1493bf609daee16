/*
 * Reads and writes formula, formula scheme and formula script rows through the current context's
 * IDao, building each statement as SQL text in a StringBuilder. Table names are resolved on every
 * call from the ParamType given at construction, so one instance keeps targeting the same family
 * of tables. Column lists and parameter sets for formulas and schemes come from FormulaDAOHelper,
 * while the script table's column, SET and parameter text is built by the private static helpers
 * near the end of the class. Formula and scheme rows are turned into objects by casting a
 * DataReaderProxy inside a using block, whereas script rows are mapped by hand. Swap methods
 * exchange Order values on the passed objects and then issue two separate updates, and bulk
 * updates pack each property into parallel arrays handed to the DAO's bulk executor together with
 * the row count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Implements IFormulaDAO with no state besides the ParamType; the context, DAO and parameter
    /// token are fetched fresh from AppUtils.CurrentContext each time they are used.
    /// </summary>
    internal class FormulaDAO : IFormulaDAO
    {
        /// <summary>
        /// Mode value passed first to the FormulaDAOHelper field-string builders whenever a select
        /// list, an insert column list or an insert value list is built.
        /// </summary>
        private const int ID_Seperator = 1;
        /// <summary>
        /// Mode value used instead of ID_Seperator when the helper builds the SET part of an update
        /// statement.
        /// </summary>
        private const int STR_UPDATE = 0;

        /// <summary>
        /// Set once in the constructor and passed to ParamTableProvider.GetTableName by all three
        /// table-name properties, so it decides which physical tables every statement touches.
        /// </summary>
        private ParamType _paramType;

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access rather than cached, so each statement
        /// runs against whatever context is current when the method is called.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Creates a new DatabaseHelper on each access; the code reads only its ParameterToken, the
        /// prefix written in front of a parameter name inside SQL text.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        /// <summary>
        /// Only stores the type; no table name is resolved until a method runs.
        /// </summary>
        public FormulaDAO(ParamType type)
        {
            this._paramType = type;
        }

        /// <summary>
        /// Returns the formulas of one scheme sorted by FML_Order. The scheme ID is inlined as an
        /// integer literal, e.g. schemeID 7 yields "where FML_SchemeID=7  order by FML_Order".
        /// </summary>
        public List<FormulaDefine> GetFormulasBySchemeID(int schemeID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.AppendFormat("{0}={1} ", "FML_SchemeID", schemeID);

            queryString.AppendFormat(" order by {0} ", "FML_Order"); 

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                // The cast turns the reader's rows into a FormulaDefineList; the using block
                // disposes the reader only after this return value has been computed, so the
                // conversion must finish reading before the method returns.
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Looks up one formula by primary key through the single-object DataReaderProxy cast; what
        /// comes back when no row matches is decided by that conversion.
        /// </summary>
        public FormulaDefine GetFormulaByID(int formulaID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.AppendFormat("{0}={1} ", "FML_ID", formulaID);

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaDefine)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Matches FML_Code through a bound parameter instead of a literal, so the code text never
        /// becomes part of the SQL. The list result allows the same code to appear under several
        /// schemes; the overload taking a scheme ID narrows to one formula.
        /// </summary>
        public List<FormulaDefine> GetFormulaByCode(string formulaCode)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            // The format puts the parameter token before the column name, giving "
            // FML_Code=<token>FML_Code ", whose placeholder name matches the parameter created
            // below.
            queryString.AppendFormat(" {0}={1}{0} ", "FML_Code", this.Helper.ParameterToken);

            IDao dao = this.Context.Dao;
            // A null code is sent as an empty string, so null input searches for empty codes
            // instead of throwing.
            IDaParameter codePara = dao.CreateParameter("FML_Code", DbType.String, formulaCode ?? string.Empty);
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), new IDaParameter[] { codePara }))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Inserts a formula and returns its ID. An ID below 1 (zero or negative) counts as
        /// unassigned: the next value is drawn from the formula sequence and written back onto the
        /// passed object, so the caller's instance holds the stored key afterwards. A null argument
        /// throws ArgumentNullException before any SQL is built.
        /// </summary>
        public int AddFormula(FormulaDefine formulaDefine)
        {
            if (formulaDefine == null)
            {
                throw new ArgumentNullException();
            }
            if (formulaDefine.ID < 1)
            {
                formulaDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAM_TABLE_FORMULA);
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("insert into ");
            queryString.Append(this.FormulaTableName);
            // The column list is FML_ID followed by the helper's fields, and the value list is
            // built by the helper in parameter form; both must line up position for position with
            // the parameters from GetFormulaParams, so a change to one of these helper calls has
            // to be matched in the others.
            queryString.Append("(");
            queryString.Append("FML_ID");
            queryString.Append(",");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, false));
            queryString.Append(") values(");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, true, true));
            queryString.Append(")");
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString(), FormulaDAOHelper.GetFormulaParams(dao, formulaDefine, true));
            return formulaDefine.ID;
        }

        /// <summary>
        /// Deletes the row whose FML_ID equals formula.ID; only the ID is read from the object, and
        /// a null formula throws ArgumentNullException.
        /// </summary>
        public void DelFormula(FormulaDefine formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
                
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" delete from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            queryString.Append("FML_ID");
            queryString.Append(" = ");
            queryString.Append(formula.ID.ToString());
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Rewrites the columns named in the STR_UPDATE field string for the row identified by
        /// formula.ID, with values bound from GetFormulaParams; the ID in the WHERE clause is
        /// inlined as a literal while the new values are parameters. A null formula throws
        /// ArgumentNullException.
        /// </summary>
        public void UpdateFormula(FormulaDefine formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");

            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("update ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" set ");
            // STR_UPDATE asks the helper for the assignment form used after SET, in contrast to
            // the plain lists built with ID_Seperator.
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(STR_UPDATE, true, true));
            queryString.Append(" where ");
            queryString.Append("FML_ID");
            queryString.Append(" = ");
            queryString.Append(formula.ID);
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString(), FormulaDAOHelper.GetFormulaParams(dao, formula, true));
        }

        /// <summary>
        /// Exchanges the Order strings of two formulas and saves both; for example orders "003" and
        /// "005" become "005" and "003". The objects are changed before any SQL runs, and the two
        /// updates are separate statements issued one after the other, so if the second throws, the
        /// first has already executed and both objects still hold the swapped values.
        /// </summary>
        public void SwapFormula(FormulaDefine orinFormula, FormulaDefine targetFormula)
        {
            if (orinFormula == null)
            {
                throw new ArgumentNullException("orinFormula");

            }
            if (targetFormula == null)
            {
                throw new ArgumentNullException("targetFormula");
            }
            string temOrder = orinFormula.Order;
            orinFormula.Order = targetFormula.Order;
            targetFormula.Order = temOrder;

            UpdateFormula(orinFormula);
            UpdateFormula(targetFormula);

        }

        /// <summary>
        /// Formulas that belong to both the given scheme and the given form, sorted by FML_Order;
        /// both IDs are inlined as integer literals.
        /// </summary>
        public List<FormulaDefine> GetFormulaInForm(int schemeID,int formID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.Append("FML_SchemeID");
            queryString.Append(" = ");
            queryString.Append(schemeID.ToString());

            queryString.Append(" and ");
            queryString.Append("FML_FormID");
            queryString.Append(" = ");
            queryString.Append(formID.ToString());

            queryString.AppendFormat(" order by {0} ", "FML_Order");

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Same scheme filter as GetFormulaInForm but across several forms. The form condition is
        /// produced by ParamTableProvider.HandlerSQLINExpReachMaxSize from the ID array and the
        /// "FML_FormID in ({0})" template.
        /// </summary>
        public List<FormulaDefine> GetFormulaInForms(int schemeID,int[] formIDs)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.Append("FML_SchemeID");
            queryString.Append(" = ");
            queryString.Append(schemeID.ToString());
            queryString.Append(" and ");

            string format = "FML_FormID in ({0})";
            string orExpression = ParamTableProvider.HandlerSQLINExpReachMaxSize<int>(formIDs, format);
            // The generated expression is wrapped in parentheses so that, if it joins several
            // pieces with or, the whole group stays tied to the scheme condition by the preceding
            // and.
            queryString.AppendFormat(" ( {0} ) ", orExpression);

            queryString.AppendFormat(" order by {0} ", "FML_Order");

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }

        }

        /// <summary>
        /// Formulas of one form in every scheme, unlike the two-argument overload, still sorted by
        /// FML_Order.
        /// </summary>
        public  List<FormulaDefine> GetFormulaInForm(int formID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.Append("FML_FormID");
            queryString.Append(" = ");
            queryString.Append(formID.ToString());

            queryString.AppendFormat(" order by {0} ", "FML_Order");


            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Deletes by ID without needing a FormulaDefine object; the resulting statement is the
        /// same as the one DelFormula builds.
        /// </summary>
        public void DelFormulaById(int formulaID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" delete from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            queryString.Append("FML_ID");
            queryString.Append(" = ");
            queryString.Append(formulaID.ToString());
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Removes every formula of the form across all schemes; DeleteFormulaDefinesByFormInScheme
        /// limits the same delete to one scheme.
        /// </summary>
        public void DeleteFormulaDefinesByForm(int formId)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" delete from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            queryString.Append("FML_FormID");
            queryString.Append(" = ");
            queryString.Append(formId.ToString());
            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Deletes only rows matching both the scheme and the form; when none match, the table is
        /// left unchanged and no error is raised here.
        /// </summary>
        public void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" delete from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            queryString.Append("FML_SchemeID");
            queryString.Append(" = ");
            queryString.Append(formulaSchemeID.ToString()); 
            queryString.Append(" and ");
            queryString.Append("FML_FormID");
            queryString.Append(" = ");
            queryString.Append(formId.ToString());

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Deletes every formula of a scheme; the scheme row itself is removed separately through
        /// DelFormulaScheme.
        /// </summary>
        public void DeleteFormulaDefinesByScheme(int formulaSchemeID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" delete from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            queryString.Append("FML_SchemeID");
            queryString.Append(" = ");
            queryString.Append(formulaSchemeID.ToString());

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Returns every formula row sorted by FML_Order first, then scheme, then form, so equal
        /// order values from different schemes sit next to each other rather than being grouped by
        /// scheme.
        /// </summary>
        public List<FormulaDefine> GetAllFormulas()
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.AppendFormat(" order by {0},{1},{2} ", "FML_Order",
                "FML_SchemeID", "FML_FormID");

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }

        }

        /// <summary>
        /// All schemes sorted by FS_Order, with FS_TaskID only breaking ties between equal orders.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaSchemes()
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaSchemeTableName);

            queryString.AppendFormat(" order by {0},{1} ", "FS_Order", "FS_TaskID");
            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaSchemeDefineList)new DataReaderProxy(queryResult);
            }

        }

        /// <summary>
        /// Same select as GetAllFormulaSchemes but with no ORDER BY, so rows arrive in whatever
        /// order the database returns them.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaScheme()
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaSchemeTableName);
            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaSchemeDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Inserts a scheme and returns its ID; an ID below 1 is replaced by the next value of the
        /// scheme sequence and written back onto the passed object. Column list, value list and
        /// GetFormulaSchemeParams must stay aligned position for position, as for formulas.
        /// </summary>
        public int AddFormulaScheme(FormulaSchemeDefine formulaScheme)
        {
            if (formulaScheme == null)
            {
                throw new ArgumentNullException("formulaScheme");
            }
            if (formulaScheme.ID < 1)
            {
                formulaScheme.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAM_TABLE_FORMULA_SCHEME);
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("insert into ");
            queryString.Append(this.FormulaSchemeTableName);
            queryString.Append("(");
            queryString.Append("FS_ID");
            queryString.Append(",");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, false));
            queryString.Append(") values( ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, true, true));
            queryString.Append(")");

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString(), FormulaDAOHelper.GetFormulaSchemeParams(dao, formulaScheme, true));
            return formulaScheme.ID;
        }

        /// <summary>
        /// Deletes the scheme row whose FS_ID equals formulaScheme.ID; formula rows pointing at the
        /// scheme are not touched by this method.
        /// </summary>
        public void DelFormulaScheme(FormulaSchemeDefine formulaScheme)
        {

            if (formulaScheme == null)
            {
                throw new ArgumentNullException("formulaScheme");

            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("delete from ");
            queryString.Append(this.FormulaSchemeTableName);
            queryString.Append(" where ");
            queryString.Append("FS_ID");
            queryString.Append(" = ");
            queryString.Append(formulaScheme.ID.ToString());

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(queryString.ToString());
        }

        /// <summary>
        /// Rewrites the scheme row identified by formulaScheme.ID using the helper's assignment
        /// list and GetFormulaSchemeParams; the ID in the WHERE clause is inlined as a literal.
        /// </summary>
        public void UpdateFormulaScheme(FormulaSchemeDefine formulaScheme)
        {
            if (formulaScheme == null)
            {
                throw new ArgumentNullException("formulaScheme");
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("update ");
            queryString.Append(this.FormulaSchemeTableName);
            queryString.Append(" set ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(STR_UPDATE, true, true));
            queryString.Append(" where ");
            queryString.Append("FS_ID");
            queryString.Append(" = ");
            queryString.Append(formulaScheme.ID);
            IDao dao = this.Context.Dao;

            dao.ExecuteNonQuery(queryString.ToString(), FormulaDAOHelper.GetFormulaSchemeParams(dao, formulaScheme, true));
        }

        /// <summary>
        /// Loads one scheme by FS_ID through the single-object DataReaderProxy cast.
        /// </summary>
        public FormulaSchemeDefine GetFormulaSchemeByID(int formulaSchemeID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaSchemeTableName);

            queryString.Append(" where ");
            queryString.Append("FS_ID");
            queryString.Append(" = ");
            queryString.Append(formulaSchemeID.ToString());
            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaSchemeDefine)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Schemes belonging to one task, sorted by FS_Order, with the task ID inlined as a
        /// literal.
        /// </summary>
        public List<FormulaSchemeDefine> GetFormulaSchemeInTask(int taskID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaSchemeTableName);

            queryString.Append(" where ");
            queryString.Append("FS_TaskID");
            queryString.Append(" = ");
            queryString.Append(taskID.ToString());

            queryString.AppendFormat(" order by {0} ", "FS_Order");

            IDao dao = this.Context.Dao;
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                return (FormulaSchemeDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Swaps the Order values of two schemes on the objects, then saves each in its own update;
        /// a failure in the second update leaves the first already executed and both objects
        /// holding the swapped values.
        /// </summary>
        public void SwapFormulaScheme(FormulaSchemeDefine orinScheme, FormulaSchemeDefine targetScheme)
        {
            if (orinScheme == null)
            {
                throw new ArgumentNullException("orinScheme");

            }
            if (targetScheme == null)
            {
                throw new ArgumentNullException("targetScheme");
            }
            string temOrder = orinScheme.Order;
            orinScheme.Order = targetScheme.Order;
            targetScheme.Order = temOrder;
            this.UpdateFormulaScheme(orinScheme);
            this.UpdateFormulaScheme(targetScheme);
        }

        /// <summary>
        /// Returns one formula matching a code within a scheme; the code is bound as a parameter,
        /// with null sent as an empty string, while the scheme ID is inlined.
        /// </summary>
        public FormulaDefine GetFormulaByCode(string formulaCode, int schemeID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.AppendFormat(" {0}={1}{0} ", "FML_Code", this.Helper.ParameterToken);

            queryString.Append(" and ");
            queryString.AppendFormat(" {0}={1} ", "FML_SchemeID", schemeID);

            IDao dao = this.Context.Dao;
            IDaParameter codePara = dao.CreateParameter("FML_Code", DbType.String, formulaCode ?? string.Empty);
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), new IDaParameter[] { codePara }))
            {
                return (FormulaDefine)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Returns one formula matching a code within a form, in any scheme; the code is bound as a
        /// parameter, null becoming an empty string, and the form ID is inlined.
        /// </summary>
        public FormulaDefine GetFormulaByCodeInForm(string code, int formID)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);

            queryString.Append(" where ");
            queryString.AppendFormat(" {0}={1}{0} ", "FML_Code", this.Helper.ParameterToken);

            queryString.Append(" and ");
            queryString.AppendFormat(" {0}={1} ", "FML_FormID", formID);

            IDao dao = this.Context.Dao;
            IDaParameter codePara = dao.CreateParameter("FML_Code", DbType.String, code ?? string.Empty);
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), new IDaParameter[] { codePara }))
            {
                return (FormulaDefine)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Updates many formulas through the DAO's bulk interface with one statement text. The SET
        /// part is the same as in UpdateFormula, but the WHERE placeholder is bound too, so every
        /// row's ID comes from the parameter arrays instead of the SQL. A null list throws
        /// ArgumentNullException; an empty list is passed on with a row count of zero.
        /// </summary>
        public void BulkUpdateFormula(List<FormulaDefine> formulas)
        {
            if (formulas == null)
            {
                throw new ArgumentNullException("formulas");
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("update ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" set ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(STR_UPDATE, true, true));
            queryString.Append(" where ");
            queryString.Append("FML_ID");
            queryString.Append(" = ");
            queryString.Append(this.Helper.ParameterToken);
            queryString.Append("FML_ID");

            IDao dao = this.Context.Dao;

            // One array per column, each sized to the list, so slot i of every array belongs to
            // formulas[i]; for three formulas each array has three slots and the bulk call
            // receives a count of 3.
            int batchSize = formulas.Count;
            int[] paraAFML_ID = new int[batchSize];
            string[] paraAFML_Order = new string[batchSize];
            string[] paraAFML_Title = new string[batchSize];
            int[] paraAFML_SchemeID = new int[batchSize];
            int[] paraAFML_FormID = new int[batchSize];
            string[] paraAFML_Code = new string[batchSize];
            string[] paraAFML_Expression = new string[batchSize];
            string[] paraAFML_Descripton = new string[batchSize];
            string[] paraAFML_DataItems = new string[batchSize];
            string[] paraAFML_AdjustItems = new string[batchSize];
            bool[] paraAFML_AutoExecute = new bool[batchSize];
            bool[] paraAFML_UseCalculate = new bool[batchSize];
            int[] paraAFML_CheckType = new int[batchSize];
            bool[] paraAFML_UseBalance = new bool[batchSize];
            string[] paraAFML_ServerCode = new string[batchSize];
            DateTime[] paraAFML_UpdateTime = new DateTime[batchSize];
            string[] paraAFormulaLevelCode = new string[batchSize];
            int[] paraASubmitCheckStrategy = new int[batchSize];
            // A null entry in the list throws NullReferenceException during this loop, before
            // anything is sent to the database.
            for (int i = 0; i < batchSize; i++)
            {
                paraAFML_ID[i] = formulas[i].ID;
                paraAFML_Order[i] = formulas[i].Order;
                paraAFML_Title[i] = formulas[i].Title;
                paraAFML_SchemeID[i] = formulas[i].SchemeID;
                paraAFML_FormID[i] = formulas[i].FormID;
                paraAFML_Code[i] = formulas[i].Code;
                paraAFML_Expression[i] = formulas[i].Expression;
                paraAFML_Descripton[i] = formulas[i].Description;
                paraAFML_DataItems[i] = formulas[i].DataItems;
                paraAFML_AdjustItems[i] = formulas[i].AdjustItems;
                paraAFML_AutoExecute[i] = formulas[i].AutoExecute;
                paraAFML_UseCalculate[i] = formulas[i].UseCalculate;
                // CheckType and SubmitCheckStrategy are stored as their integer values, matching
                // the Int32 type declared for their parameters below.
                paraAFML_CheckType[i] =(int)formulas[i].CheckType;
                paraAFML_UseBalance[i] = formulas[i].UseBalance;
                paraAFML_ServerCode[i] = formulas[i].ServerCode;
                paraAFML_UpdateTime[i] = formulas[i].UpdateTime;
                paraAFormulaLevelCode[i] = formulas[i].FormulaLevelCode;
                paraASubmitCheckStrategy[i] =(int)formulas[i].SubmitCheckStrategy;
            }
            
            // Parameter names have to match the placeholders in the SET and WHERE text. FML_ID is
            // listed twice, both entries backed by the same paraAFML_ID array, so both positions
            // carry the same ID for a given row. Server code and update time use the names
            // SERVERCODE and UPDATETIME without the FML_ prefix.
            BulkValuesParameter[] parameters = new BulkValuesParameter[]{
                new BulkValuesParameter("FML_ID", DbType.Int32, paraAFML_ID),
                new BulkValuesParameter("FML_Order", DbType.String, paraAFML_Order),
                new BulkValuesParameter("FML_Title", DbType.String, paraAFML_Title),
                new BulkValuesParameter("FML_SchemeID", DbType.Int32, paraAFML_SchemeID),
                new BulkValuesParameter("FML_FormID", DbType.Int32, paraAFML_FormID),
                new BulkValuesParameter("FML_Code", DbType.String, paraAFML_Code),
                new BulkValuesParameter("FML_Expression", DbType.String, paraAFML_Expression),
                new BulkValuesParameter("FML_Descripton", DbType.String, paraAFML_Descripton),
                new BulkValuesParameter("FML_DataItems", DbType.String, paraAFML_DataItems),
                new BulkValuesParameter("FML_AdjustItems", DbType.String, paraAFML_AdjustItems),
                new BulkValuesParameter("FML_AutoExecute", DbType.Int32, paraAFML_AutoExecute),
                new BulkValuesParameter("FML_UseCalculate", DbType.Int32, paraAFML_UseCalculate),
                new BulkValuesParameter("FML_CheckType", DbType.Int32, paraAFML_CheckType),
                new BulkValuesParameter("FML_UseBalance", DbType.Int32, paraAFML_UseBalance),
                new BulkValuesParameter("SERVERCODE", DbType.String, paraAFML_ServerCode),
                new BulkValuesParameter("UPDATETIME", DbType.DateTime, paraAFML_UpdateTime),
                new BulkValuesParameter("FML_ID", DbType.Int32, paraAFML_ID),
                new BulkValuesParameter("FML_FORMULALEVELCODE", DbType.String, paraAFormulaLevelCode),
                new BulkValuesParameter("FML_SUBMITCHECKSTRATEGY", DbType.Int32, paraASubmitCheckStrategy)
                
            };


            IBulkOps bulkOps = dao.ForBulkOps();

            

            // The row count equals the length of every array, so the executor takes exactly one
            // slot per array for each row.
            bulkOps.ExecuteNonQuery(queryString.ToString(), formulas.Count,parameters);
        }

        /// <summary>
        /// Bulk counterpart of UpdateFormulaScheme: the WHERE clause binds FS_ID by parameter and
        /// every property travels in a parallel array, one slot per scheme. A null list throws
        /// ArgumentNullException and a null entry throws NullReferenceException in the copy loop.
        /// </summary>
        public void BulkUpdateFormulaScheme(List<FormulaSchemeDefine> formulaScheme)
        {
            if (formulaScheme == null)
            {
                throw new ArgumentNullException("formulaScheme");
            }
            StringBuilder queryString = new StringBuilder();
            queryString.Append("update ");
            queryString.Append(this.FormulaSchemeTableName);
            queryString.Append(" set ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(STR_UPDATE, true, true));
            queryString.Append(" where ");
            queryString.Append("FS_ID");
            queryString.Append(" = ");
            queryString.Append(this.Helper.ParameterToken);
            queryString.Append("FS_ID");

            IDao dao = this.Context.Dao;
            // Slot i of each array is filled from formulaScheme[i], so all arrays must keep the
            // list's length and order.
            int batchSize = formulaScheme.Count;
            int[] paraAFS_ID = new int[batchSize];
            string[] paraAFS_Order = new string[batchSize];
            string[] paraAFS_Title = new string[batchSize];
            string[] paraAFS_Description = new string[batchSize];
            int[] paraAFS_TaskID = new int[batchSize];
            bool[] paraAFS_AutoExecute = new bool[batchSize];
            bool[] paraAFS_UseCalculate = new bool[batchSize];
            bool[] paraAFS_UseCheck = new bool[batchSize];
            bool[] paraAFS_UseBalance = new bool[batchSize];
            bool[] paraAFS_UseFinacial = new bool[batchSize];
            bool[] paraAFS_ListInMenu = new bool[batchSize];
            string[] paraAFS_ServerCode = new string[batchSize];
            DateTime[] paraAFS_UpdateTime = new DateTime[batchSize];


            for (int i = 0; i < batchSize; i++)
            {
                paraAFS_ID[i] = formulaScheme[i].ID;
                paraAFS_Order[i] = formulaScheme[i].Order;
                paraAFS_Title[i] = formulaScheme[i].Title;
                paraAFS_Description[i] = formulaScheme[i].Description;
                paraAFS_TaskID[i] = formulaScheme[i].TaskID;
                paraAFS_AutoExecute[i] = formulaScheme[i].AutoExecute;
                paraAFS_UseCalculate[i] = formulaScheme[i].UseCalculate;
                paraAFS_UseCheck[i] = formulaScheme[i].UseCheck;
                paraAFS_UseBalance[i] = formulaScheme[i].UseBalance;
                paraAFS_UseFinacial[i] = formulaScheme[i].UseFinacialExtract;
                paraAFS_ListInMenu[i] = formulaScheme[i].ListInMenu;
                paraAFS_ServerCode[i] = formulaScheme[i].ServerCode;
                paraAFS_UpdateTime[i] = formulaScheme[i].UpdateTime;
            }

            // Names must match the placeholders in the SET and WHERE text; FS_ID is listed twice,
            // both backed by paraAFS_ID, so both positions get the same ID for each row.
            BulkValuesParameter[] parameters = new BulkValuesParameter[]{
                new BulkValuesParameter("FS_ID", DbType.Int32, paraAFS_ID),
                new BulkValuesParameter("FS_Order", DbType.String, paraAFS_Order),
                new BulkValuesParameter("FS_Title", DbType.String, paraAFS_Title),
                new BulkValuesParameter("FS_Description", DbType.String, paraAFS_Description),
                new BulkValuesParameter("FS_TaskID", DbType.Int32, paraAFS_TaskID),
                new BulkValuesParameter("FS_AutoExecute", DbType.Int32, paraAFS_AutoExecute),
                new BulkValuesParameter("FS_UseCalculate", DbType.Int32, paraAFS_UseCalculate),
                new BulkValuesParameter("FS_UseCheck", DbType.Int32, paraAFS_UseCheck),
                new BulkValuesParameter("FS_UseBalance", DbType.Int32, paraAFS_UseBalance),
                new BulkValuesParameter("FS_UseFinacial", DbType.Int32, paraAFS_UseFinacial),
                new BulkValuesParameter("FS_ListInMenu", DbType.Int32, paraAFS_ListInMenu),
                new BulkValuesParameter("SERVERCODE",DbType.String,paraAFS_ServerCode),
                new BulkValuesParameter("UPDATETIME",DbType.DateTime,paraAFS_UpdateTime),
                new BulkValuesParameter("FS_ID",DbType.Int32,paraAFS_ID)
                
            };

            dao.ForBulkOps().ExecuteNonQuery(queryString.ToString(), formulaScheme.Count, parameters);
        }

        /// <summary>
        /// Returns formulas whose SERVERCODE equals the code of any listed server, with no ORDER
        /// BY. A null or empty list throws a plain Exception, which is what allows the do-while
        /// below to run its body once without checking the index first.
        /// </summary>
        public List<FormulaDefine> GetAllFormulaByServer(List<Server> servers)
        {
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            StringBuilder queryString = new StringBuilder();

            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaTableName);
            queryString.Append(" where ");
            int idx = 0;

            List<IDaParameter> parameterList = new List<IDaParameter>();
            IDao dao = this.Context.Dao;

            // Each pass appends one equality, joined to the previous one by or, plus a numbered
            // parameter. With two servers the condition is " SERVERCODE=<token>SERVERCODE0  or
            // SERVERCODE=<token>SERVERCODE1 ", bound to the servers' codes in list order. A null
            // server entry throws NullReferenceException when its Code is read.
            do
            {
                if (idx != 0)
                {
                    queryString.Append(" or ");
                }
                // Here {1} is the token and {0} the numbered name; the number keeps each
                // placeholder distinct so every server code gets its own parameter.
                queryString.AppendFormat(" SERVERCODE={1}{0} ", "SERVERCODE" + idx, this.Helper.ParameterToken);
                parameterList.Add(
                        dao.CreateParameter("SERVERCODE" + idx, DbType.String,servers[idx].Code)
                    );
                idx++;

            } while (servers.Count > idx);

            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), parameterList.ToArray()))
            {
                return (FormulaDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Same server-code filter as GetAllFormulaByServer, applied to the scheme table: a null or
        /// empty list throws, each server adds one or-joined numbered parameter, and no ORDER BY is
        /// added.
        /// </summary>
        public List<FormulaSchemeDefine> GetAllFormulaSchemeByServer(List<Server> servers)
        {
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            StringBuilder queryString = new StringBuilder();

            queryString.Append("select ");
            queryString.Append(FormulaDAOHelper.GetFormulaSchemeFieldString(ID_Seperator, false, true));
            queryString.Append(" from ");
            queryString.Append(this.FormulaSchemeTableName);
            queryString.Append(" where ");
            int idx = 0;

            List<IDaParameter> parameterList = new List<IDaParameter>();

            IDao dao = this.Context.Dao;
            
            do
            {
                if (idx != 0)
                {
                    queryString.Append(" or ");
                }
                queryString.AppendFormat(" SERVERCODE={1}{0} ", "SERVERCODE" + idx, this.Helper.ParameterToken);
                
                parameterList.Add(
                        dao.CreateParameter("SERVERCODE" + idx, DbType.String, servers[idx].Code)
                    );
                idx++;

            } while (servers.Count > idx);

            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), parameterList.ToArray()))
            {
                return (FormulaSchemeDefineList)new DataReaderProxy(queryResult);
            }
        }

        /// <summary>
        /// Returned by QueryFormulaMaxSequenceValue whenever no usable maximum can be read.
        /// </summary>
        private const int NEXT_VALUE = -1;

        /// <summary>
        /// Returns the largest FML_ID in the formula table, e.g. IDs 4, 9 and 12 give 12. An empty
        /// table makes MAX produce a database null, which arrives as DBNull.Value or null and maps
        /// to -1.
        /// </summary>
        public int QueryFormulaMaxSequenceValue()
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append("SELECT ");
            queryString.Append(String.Format(" MAX({0})", "FML_ID"));
            queryString.Append(" FROM ");
            queryString.Append(this.FormulaTableName);
            IDao dao = this.Context.Dao;
            object result = dao.ExecuteScalar(queryString.ToString());
            if (result == null || result.Equals(DBNull.Value))
            {
                return NEXT_VALUE;
            }
            try
            {
                // The scalar is converted to text and parsed, so any provider type whose text is
                // an integer works; text that int.Parse rejects, including values outside the int
                // range, makes the method return -1 instead of throwing.
                return int.Parse(result.ToString());
            }
            catch
            {
                return NEXT_VALUE;
            }
        }

        #region FormulaScriptDefine
        /// <summary>
        /// Loads the script definition of one task, or null when no row matches. Only the first row
        /// read is mapped; further rows for the same task are ignored.
        /// </summary>
        public FormulaScriptDefine GetFormulaScriptDefine(int taskId)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" SELECT ");
            // The insert builder in column mode with no prefix yields "FSD_TASKID,FSD_SCRIPT",
            // reused here as the select list; that column order is what lets the mapper read the
            // script at ordinal 1.
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(false, null));
            queryString.Append(" FROM ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append(" WHERE ");
            // The format arguments are reversed compared with the formula queries ({1} is the
            // column, {0} the token), but the result has the same " FSD_TASKID=<token>FSD_TASKID "
            // shape.
            queryString.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FSD_TASKID");

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter("FSD_TASKID", DbType.Int32, taskId);
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString(), new IDaParameter[] { para }))
            {
                if (queryResult.Read())
                {
                    FormulaScriptDefine result = new FormulaScriptDefine();
                    FormulaDAO.DataReader2FormulaScriptDefine(queryResult, ref result);
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Inserts one script row from TaskId and Script and returns true when the DAO reports at
        /// least one affected row. The object's ID is not among the two columns written, so it is
        /// not stored.
        /// </summary>
        public bool InsertFormulaEcriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" INSERT INTO ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append("(");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(false, null));
            queryString.Append(") values (");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(true, null));
            queryString.Append(")");

            IDao dao = this.Context.Dao;
            int singleResult = dao.ExecuteNonQuery(queryString.ToString(), FormulaDAO.GetFormulaScriptDefineParas(dao, formulaScriptDefine));
            return singleResult > 0;
        }

        /// <summary>
        /// Bulk form of the insert: the list overload of GetFormulaScriptDefineParas supplies one
        /// task ID and one script per row. A null list throws NullReferenceException when Count is
        /// read; the result is true when the executor reports a positive count.
        /// </summary>
        public bool InsertFormulaEcriptDefines(List<FormulaScriptDefine> formulaScriptDefines)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" INSERT INTO ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append("(");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(false, null));
            queryString.Append(") VALUES (");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(true, null));
            queryString.Append(")");
            IDao dao = this.Context.Dao;
            int batchResult = dao.ForBulkOps().ExecuteNonQuery(queryString.ToString(), formulaScriptDefines.Count, FormulaDAO.GetFormulaScriptDefineParas(dao, formulaScriptDefines));
            return batchResult > 0;
        }

        public bool DeleteFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // Only TaskId is read from the definition, so every row with that task ID is removed;
            // a null argument throws NullReferenceException here.
            return this.DeleteFormulaScriptDefineByTaskId(formulaScriptDefine.TaskId);
        }

        /// <summary>
        /// Removes every script row for the task and returns true when at least one row was
        /// deleted, false when none matched.
        /// </summary>
        public bool DeleteFormulaScriptDefineByTaskId(int taskId)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" DELETE FROM ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append(" WHERE ");
            queryString.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FSD_TASKID");

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter("FSD_TASKID", DbType.Int32, taskId);
            int singleResult = dao.ExecuteNonQuery(queryString.ToString(), new IDaParameter[] { para });
            return singleResult > 0;
        }

        /// <summary>
        /// Updates the row keyed by TaskId. The SET text assigns both FSD_TASKID and FSD_SCRIPT
        /// from placeholders and the WHERE clause reuses the FSD_TASKID placeholder, so both bind
        /// to the single FSD_TASKID parameter and the task ID is written back unchanged. Returns
        /// false when no row has that task ID.
        /// </summary>
        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" UPDATE ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append(" SET ");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfUpdate(null));
            queryString.Append(" WHERE ");
            queryString.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "FSD_TASKID");
            IDao dao = this.Context.Dao;
            return dao.ExecuteNonQuery(queryString.ToString(), FormulaDAO.GetFormulaScriptDefineParas(dao, formulaScriptDefine)) > 0;
        }

        /// <summary>
        /// Reads every script row, ordered by task ID, into a new list; an empty table gives an
        /// empty list rather than null.
        /// </summary>
        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            StringBuilder queryString = new StringBuilder();
            queryString.Append(" SELECT ");
            queryString.Append(FormulaDAO.GetFormulaScriptDefineSqlStrOfInsert(false, null));
            queryString.Append(" FROM ");
            queryString.Append(this.FormulaScriptDefineTableName);
            queryString.Append(" ORDER BY ");
            queryString.Append("FSD_TASKID");
            IDao dao = this.Context.Dao;
            List<FormulaScriptDefine> result = new List<FormulaScriptDefine>();
            using (IDataReader queryResult = dao.ExecuteReader(queryString.ToString()))
            {
                while (queryResult.Read())
                {
                    FormulaScriptDefine item = new FormulaScriptDefine();
                    FormulaDAO.DataReader2FormulaScriptDefine(queryResult, ref item);
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Allocates an ID from the script sequence and returns an unsaved object; nothing is
        /// written to the table and the other fields keep their defaults.
        /// </summary>
        public FormulaScriptDefine CreateFormulaScriptDefine()
        {
            FormulaScriptDefine result = new FormulaScriptDefine();
            result.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAM_TABLE_FORMULA_SCRIPT);
            return result;
        }

        /// <summary>
        /// Resolved from the table type and _paramType on each access; none of the three table
        /// names is cached.
        /// </summary>
        private string FormulaTableName
        {
            get
            {
                return ParamTableProvider.GetTableName(ParamTableType.PARAM_TABLE_FORMULA, this._paramType);
            }
        }

        private string FormulaSchemeTableName
        {
            get
            {
                return ParamTableProvider.GetTableName(ParamTableType.PARAM_TABLE_FORMULA_SCHEME, this._paramType);
            }
        }

        private string FormulaScriptDefineTableName
        {
            get
            {
                return ParamTableProvider.GetTableName(ParamTableType.PARAM_TABLE_FORMULA_SCRIPT, this._paramType);
            }
        }

        /// <summary>
        /// Builds the SET clause for the script table; with tableNamePre "T" it yields "
        /// T.FSD_TASKID=&lt;token&gt;FSD_TASKID,  T.FSD_SCRIPT=&lt;token&gt;FSD_SCRIPT ", and with
        /// null or empty the "T." part is dropped. Being static, it takes its token from a
        /// DatabaseHelper over AppUtils.CurrentContext instead of the instance Helper.
        /// </summary>
        private static string GetFormulaScriptDefineSqlStrOfUpdate(string tableNamePre)
        {
            StringBuilder result = new StringBuilder();
            DatabaseHelper helper = new DatabaseHelper(AppUtils.CurrentContext);
            string paraToken = helper.ParameterToken;
            string tableNameWithDot = string.IsNullOrEmpty(tableNamePre)
                ? "" : tableNamePre + ".";
            result.AppendFormat(" {0}{2}={1}{2}, ", tableNameWithDot, paraToken, "FSD_TASKID");
            result.AppendFormat(" {0}{2}={1}{2} ", tableNameWithDot, paraToken, "FSD_SCRIPT");
            return result.ToString();
        }

        /// <summary>
        /// Returns the two script columns in a fixed order, task ID then script. In paramMode each
        /// name gets the parameter token, forming a value list, and tableNamePre is ignored;
        /// otherwise each name gets the optional "prefix." to form a column list. Example: (false,
        /// null) gives "FSD_TASKID,FSD_SCRIPT".
        /// </summary>
        private static string GetFormulaScriptDefineSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            StringBuilder result = new StringBuilder();
            string paraToken = paramMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken :
                string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            result.Append(paraToken).Append("FSD_TASKID").Append(",");
            result.Append(paraToken).Append("FSD_SCRIPT");
            return result.ToString();
        }

        /// <summary>
        /// Creates the two named parameters for one definition, the script bytes as DbType.Binary;
        /// the names match the placeholders built above.
        /// </summary>
        private static IDaParameter[] GetFormulaScriptDefineParas(IDao dao, FormulaScriptDefine formulaScriptDefine)
        {
            return new IDaParameter[] { 
                    dao.CreateParameter("FSD_TASKID", DbType.Int32, formulaScriptDefine.TaskId),
                   dao.CreateParameter("FSD_SCRIPT", DbType.Binary, formulaScriptDefine.Script)
            };
        }

        /// <summary>
        /// Packs the list into one task-ID array and one jagged byte array, slot i belonging to
        /// definition i, for the bulk insert. A null entry throws NullReferenceException during the
        /// copy.
        /// </summary>
        private static BulkValuesParameter[] GetFormulaScriptDefineParas(IDao dao, List<FormulaScriptDefine> formulaScriptDefines)
        {
            int batchSize = formulaScriptDefines.Count;
            int[] paraFSD_TASKID = new int[batchSize];
            byte[][] paraFSD_SCRIPT = new byte[batchSize][];
            for (int i = 0; i < batchSize; i++)
            {
                paraFSD_TASKID[i] = formulaScriptDefines[i].TaskId;
                paraFSD_SCRIPT[i] = formulaScriptDefines[i].Script;
            }
            BulkValuesParameter[] result = new BulkValuesParameter[] { 
                    new BulkValuesParameter("FSD_TASKID", DbType.Int32, paraFSD_TASKID),
                   new BulkValuesParameter("FSD_SCRIPT", DbType.Binary, paraFSD_SCRIPT)
            };

            return result;
        }

        /// <summary>
        /// Copies one row into the given object. The task ID is looked up by column name and
        /// skipped when null; the script is read by ordinal 1, which relies on the select list
        /// putting FSD_SCRIPT second.
        /// </summary>
        private static void DataReader2FormulaScriptDefine(IDataReader dataReader, ref FormulaScriptDefine formulaScriptDefine)
        {
            if (dataReader["FSD_TASKID"] != DBNull.Value)
            {
                formulaScriptDefine.TaskId = Convert.ToInt32(dataReader["FSD_TASKID"].ToString());
            }

            if (!dataReader.IsDBNull(1))
            {
                // GetBytes with a null buffer returns the field length without copying anything;
                // when that length is zero, Script is not assigned.
                long length = dataReader.GetBytes(1, 0, null, 0, 0);
                if (length > 0)
                {
                    byte[] bytes = new byte[length];
                    // The second call fills a buffer sized from the first call, copying the whole
                    // value from offset 0.
                    dataReader.GetBytes(1, 0, bytes, 0, (int)length);
                    formulaScriptDefine.Script = bytes;
                } 
            }
        }
        #endregion
    }
}
