/*
 * Data access for a portal made of tabs stored in SYS_TABS and modules stored in a modules table
 * chosen at construction. The constructor writes that table name into a static field, so every
 * instance and the static title query use whichever name the most recent constructor set.
 * GetPortal builds the whole tree: it reads the top-level tabs, attaches each tab's modules, and
 * then recurses through the child tabs. The insert, update, delete and swap methods write single
 * rows with parameterized SQL, and renaming a tab also moves its child tabs and its modules to the
 * new code. A module's parameter list is stored as one string of code=value pairs joined by '&',
 * and ParamToList and ParamToStr convert between that string and the list form.
 */
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using com.miletra.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using CaltaFen.ROL.UI.Model.Types;
using Portal.API.Authority;

namespace Portal.API
{
    public class PortalDao
    {
        #region Fields

        private const string TabTableName = "SYS_TABS";
        private const string ModulesTableName = "SYS_MODULES";
        /// <summary>
        /// Declared here but not read by any method in this class.
        /// </summary>
        private const string ModulesTableName_1 = "SYS_MODULES_1";

        // Sequence 序列
        private const string Sequence = "SEQ_PORTAL";

        //默认模块／分组标题
        private static int defaultTabTitles;

        //默认模块／分组标题
        private static int defaultModuleTitles;

        /// <summary>
        /// Prefix matched by GetTabWithDefaultTitle. It is public and mutable, so changing it also
        /// changes which rows that query matches and how many characters it strips.
        /// </summary>
        public static string DefaultTabTitle = "新分组";
        public static string DefaultModuleTitle = "新模块";

        /// <summary>
        /// Static, so it is shared by all instances and by GetModuleWithDefaultTitle, which stays
        /// null until a PortalDao has been constructed.
        /// </summary>
        private static string _modulesTableName;

        #endregion

        #region Properties

        /// <summary>
        /// A new DatabaseHelper is built on every access. In this class it is only used for the
        /// parameter prefix token and for the sequence SQL.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Resolves the modules table name: the "ModulesTableName" app setting if it is present and
        /// names an existing table, otherwise SYS_MODULES.
        /// </summary>
        public PortalDao() {
            var tableName = ConfigurationManager.AppSettings["ModulesTableName"];
            if (tableName == null) {
                _modulesTableName = ModulesTableName;
            } else {
                _modulesTableName = tableName.ToString();
                // A configured name that does not exist in the database silently falls back to the
                // default table instead of failing later in queries.
                if (!AppUtils.CurrentContext.Dao.ExistsTable(_modulesTableName)) {
                    _modulesTableName = ModulesTableName;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the top-level tabs as PortalDefinition.Tab objects, each carrying its modules
        /// and, recursively, its child tabs, sorted by TORDER.
        /// </summary>
        public ArrayList GetPortal()
        {
            ArrayList tabs = new ArrayList();

            // Firstly, query top-level tabs
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from SYS_TABS");
            // query all, or only non-parent tabs
            sb.Append(" where TPARENTTAB is null or TPARENTTAB = ''");
            sb.Append(" order by TORDER ASC");

            using (IDaReader reader = AppUtils.CurrentContext.Dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    // Rows without a code are skipped, because the code is the key used to find
                    // the tab's modules and children.
                    if (reader["TCODE"] is DBNull)
                    {
                        continue;
                    }
                    PortalDefinition.Tab tab = PortalDefinition.Tab.Create();
                    tab.reference = reader["TCODE"].ToString();
                    // The resource key is the code plus "_TAB", so a tab "12" gets "12_TAB".
                    tab.reskey = tab.reference + "_TAB";
                    tab.title = reader["TTITLE"] is DBNull ? string.Empty : reader["TTITLE"].ToString();
                    tab.layout = reader["TLAYOUT"] is DBNull ? string.Empty : reader["TLAYOUT"].ToString();
                    // Only a stored value of 1 means true. DBNull and any other number give false.
                    // The same rule applies to TNEWWINDOWOPEN.
                    tab.IsPublic = (reader["TISPUBLIC"] is DBNull) ? false : Convert.ToInt32(reader["TISPUBLIC"]) == 1;
                    tab.NewWindowOpen = (reader["TNEWWINDOWOPEN"] is DBNull) ? false : Convert.ToInt32(reader["TNEWWINDOWOPEN"]) == 1;
                    tab.parent = null;

                    tabs.Add(tab);
                }
            }


            // Secondly, query modules for each tabs
            foreach (PortalDefinition.Tab tab in tabs)
            {

                // Modules are loaded only after the reader is disposed, because each
                // GetModulesByTab call opens its own reader.
                tab.modules = GetModulesByTab(tab.reference);
            }

            // Then, query sub tabs
            foreach (PortalDefinition.Tab tab in tabs)
            {
                // Children are loaded last, so each tab already has its modules before its subtree
                // is built.
                tab.tabs = GetSubTabs(tab);
            }

            return tabs;
        }

        /// <summary>
        /// Loads the direct children of parentTab, their modules and, recursively, their
        /// descendants. The recursion stops only at tabs with no children, so the TPARENTTAB links
        /// must form a tree.
        /// </summary>
        private ArrayList GetSubTabs(PortalDefinition.Tab parentTab)
        {
            ArrayList tabs = new ArrayList();

            StringBuilder sb = new StringBuilder();
            sb.Append("select * from SYS_TABS");
            sb.AppendFormat(" where TPARENTTAB ={0}PARENTCODE", Helper.ParameterToken);
            sb.Append(" order by TORDER ASC");

            IDaParameter parent = AppUtils.CurrentContext.Dao.CreateParameter("PARENTCODE", DbType.String, parentTab.reference);

            using (IDaReader reader = AppUtils.CurrentContext.Dao.ExecuteReader(sb.ToString(), parent))
            {
                while (reader.Read())
                {
                    if (reader["TCODE"] is DBNull)
                    {
                        continue;
                    }
                    PortalDefinition.Tab tab = PortalDefinition.Tab.Create();
                    tab.reference = reader["TCODE"].ToString();
                    tab.reskey = tab.reference + "_TAB";
                    tab.title = reader["TTITLE"] is DBNull ? string.Empty : reader["TTITLE"].ToString();
                    tab.layout = reader["TLAYOUT"] is DBNull ? string.Empty : reader["TLAYOUT"].ToString();
                    tab.IsPublic = (reader["TISPUBLIC"] is DBNull) ? false : Convert.ToInt32(reader["TISPUBLIC"]) == 1;
                    tab.NewWindowOpen = (reader["TNEWWINDOWOPEN"] is DBNull) ? false : Convert.ToInt32(reader["TNEWWINDOWOPEN"]) == 1;
                    // Each child keeps a back-reference to its parent object. InsertTab and
                    // UpdateTab read parent.reference from it.
                    tab.parent = parentTab;

                    tabs.Add(tab);
                }
            }

            // Secondly, query modules for each tabs (only one level)
            foreach (PortalDefinition.Tab tab in tabs)
            {
                // Each level loads modules for its own tabs only, and deeper levels are handled by
                // the recursive call below.
                tab.modules = GetModulesByTab(tab.reference);
            }

            // Then, query sub tabs
            foreach (PortalDefinition.Tab tab in tabs)
            {
                tab.tabs = GetSubTabs(tab);
            }


            return tabs;
        }

        /// <summary>
        /// Reads every module owned by the given tab code from the configured modules table, in
        /// MORDER order. Unlike the tab readers it does not check for DBNull, except for the config
        /// column.
        /// </summary>
        private ArrayList GetModulesByTab(String tabCede)
        {
            ArrayList modules = new ArrayList();

            // Query modules
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from " + _modulesTableName);
            sb.AppendFormat(" where MOWNERTAB ={0}OWNER ", Helper.ParameterToken);
            sb.Append(" order by MORDER ASC ");

            IDaParameter owner = AppUtils.CurrentContext.Dao.CreateParameter("OWNER", DbType.String, tabCede);

            using (IDaReader reader = AppUtils.CurrentContext.Dao.ExecuteReader(sb.ToString(), owner))
            {
                while (reader.Read())
                {
                    PortalDefinition.Module module = PortalDefinition.Module.Create();
                    module.reference = reader["MCODE"].ToString();
                    // The module resource key is the code plus "_MOD", so "M7" gets "M7_MOD".
                    module.reskey = module.reference + "_MOD";
                    module.title = reader["MTITLE"].ToString();
                    module.type = reader["MTYPE"].ToString();
                    module.cellid = reader["MCELL"].ToString();
                    module.container = reader["MCONTAINER"].ToString();
                    // As with tabs, only 1 maps to true. Here the value is converted without a
                    // DBNull check.
                    module.NeedAdmin = (Convert.ToInt32(reader["MNEEDADMIN"]) == 1);
                    module.Enable = (Convert.ToInt32(reader["MENABLE"]) == 1);
                    // The config text is parsed only when it is non-empty and is not the literal
                    // "System.Char[]", which is what ToString yields when the column comes back as
                    // a char array. Both cases give an empty parameter list.
                    if (string.Empty !=reader["MCONFIGINFORMATION"].ToString()&& ("System.Char[]".Equals(reader["MCONFIGINFORMATION"].ToString())) == false) {
                        module.paras =
                            ParamToList(reader["MCONFIGINFORMATION"].ToString());
                    }
                    else
                    {
                        module.paras = new ArrayList();
                    }
                    
                    modules.Add(module);
                }
            }
            return modules;
        }

        /// <summary>
        /// Inserts a tab and returns its code, or null when no code could be obtained. The code is
        /// tab.reference when set, otherwise the next sequence value.
        /// </summary>
        public string InsertTab(PortalDefinition.Tab tab)
        {
            // Generate code
            string code = string.IsNullOrEmpty(tab.reference) ? this.GetCode() : tab.reference;
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            // An empty title is replaced by the next title that PortalDecribption provides, not by
            // the in-memory counter that UpdateTab uses.
            string title = string.IsNullOrEmpty(tab.title) ? PortalDecribption.Load().NextTabTitle : tab.title;

            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into SYS_TABS");
            // The insert has no column list, so the seven values must match the column order of
            // SYS_TABS exactly.
            sb.AppendFormat(" values({0}TCODE, {0}TTITLE, {0}TPARENTTAB, {0}TLAYOUT, {0}TISPUBLIC, {0}TORDER, {0}TNEWWINDOWOPEN)", Helper.ParameterToken);

            IDaParameter TCODE = dao.CreateParameter("TCODE", DbType.String, code);
            IDaParameter TTITLE = dao.CreateParameter("TTITLE", DbType.String, title);
            // A tab without a parent is stored with a null parent code, which GetPortal then reads
            // as top level.
            IDaParameter TPARENT = dao.CreateParameter("TPARENTTAB", DbType.String, tab.parent == null ? null : tab.parent.reference);
            IDaParameter TLAYOUT = dao.CreateParameter("TLAYOUT", DbType.String, tab.layout);
            // TISPUBLIC is always written as 0, whatever tab.IsPublic holds.
            IDaParameter TISPUBLIC = dao.CreateParameter("TISPUBLIC", DbType.Int32, 0);
            // The new row's sort key comes from OrderGenerator, which decides where the tab falls
            // in the TORDER ordering.
            IDaParameter TORDER = dao.CreateParameter("TORDER", DbType.String, OrderGenerator.NewStringOrder());
            IDaParameter TNEWWINDOWOPEN = dao.CreateParameter("TNEWWINDOWOPEN", DbType.Int32, tab.NewWindowOpen ? 1 : 0);

            dao.ExecuteNonQuery(sb.ToString(), TCODE, TTITLE, TPARENT, TLAYOUT, TISPUBLIC, TORDER, TNEWWINDOWOPEN);

            return code;
        }

        /// <summary>
        /// Inserts a module under tabCode and returns its code, or null for an empty tabCode. A
        /// missing reference becomes "M" plus the sequence value, for example "M42".
        /// </summary>
        public string InsertModule(string tabCode, PortalDefinition.Module module)
        {
            if (string.IsNullOrEmpty(tabCode))
            {
                return null;
            }
            string code = string.IsNullOrEmpty(module.reference) ? "M" + GetCode() : module.reference;
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            string title = string.IsNullOrEmpty(module.title) ? PortalDecribption.Load().NextModuleTitle : module.title;

            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into "+_modulesTableName);
            // The positional values must line up with the ten columns of the configured modules
            // table, in this order.
            sb.AppendFormat(" values({0}MCODE, {0}MTITLE, {0}MOWNER, {0}MTYPE, {0}MCELL, {0}MCONTAINER, {0}MCONFIGINFO, {0}MNEEDADMIN, {0}MENABLE, {0}MORDER)", Helper.ParameterToken);

            IDaParameter MCODE = dao.CreateParameter("MCODE", DbType.String, code);
            IDaParameter MTITLE = dao.CreateParameter("MTITLE", DbType.String, title);
            IDaParameter MOWNER = dao.CreateParameter("MOWNER", DbType.String, tabCode);
            IDaParameter MTYPE = dao.CreateParameter("MTYPE", DbType.String, module.type);
            IDaParameter MCELL = dao.CreateParameter("MCELL", DbType.String, module.cellid);
            IDaParameter MCONTAINER = dao.CreateParameter("MCONTAINER", DbType.String, module.container);
            // A null parameter list is stored as an empty string, which GetModulesByTab reads back
            // as an empty list.
            IDaParameter MCONFIGINFO = dao.CreateParameter("MCONFIGINFO", DbType.String, module.paras == null ? string.Empty : ParamToStr(module.paras));
            // New modules always start with MNEEDADMIN 0 and MENABLE 1, whatever the module object
            // holds.
            IDaParameter MNEEDADMIN = dao.CreateParameter("MNEEDADMIN", DbType.Int32, 0);
            IDaParameter MENABLE = dao.CreateParameter("MENABLE", DbType.Int32, 1);
            IDaParameter MORDER = dao.CreateParameter("MORDER", DbType.String, OrderGenerator.NewStringOrder());

            dao.ExecuteNonQuery(sb.ToString(), MCODE, MTITLE, MOWNER, MTYPE, MCELL, MCONTAINER, MCONFIGINFO, MNEEDADMIN, MENABLE, MORDER);

            return code;
        }

        /// <summary>
        /// Deletes the tab row, then its modules, then the toolbar configuration stored under the
        /// same code. Child tabs are left unchanged.
        /// </summary>
        public bool DeleteTab(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            IDao dao = AppUtils.CurrentContext.Dao;

            StringBuilder sb = new StringBuilder();
            sb.Append("delete from SYS_TABS");
            sb.AppendFormat(" where TCODE ={0}CODE ", Helper.ParameterToken);

            IDaParameter TCODE = dao.CreateParameter("CODE", DbType.String, code);

            // The tab row is deleted before its modules. Both statements run separately, with no
            // transaction around them in this method.
            dao.ExecuteNonQuery(sb.ToString(), TCODE);

            if (!this.DeleteModulesInTab(code))
            {
                return false;
            }

            //删除配置表中数据
            IToolBarConfigRuntimeController runtimeController = ToolBarConfigFactory.NewInstance();
            // The toolbar configuration is removed under the tab code, with null as the second
            // argument.
            runtimeController.Delete(code, null);

            return true;
        }

        /// <summary>
        /// Deletes the module with the given code. It returns true whenever the code is non-empty,
        /// whether or not any row matched.
        /// </summary>
        public bool DeleteModule(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("delete from "+_modulesTableName);
                sb.AppendFormat(" where MCODE ={0}CODE ", Helper.ParameterToken);

                IDao dao = AppUtils.CurrentContext.Dao;
                IDaParameter MCODE = dao.CreateParameter("CODE", DbType.String, code);

                dao.ExecuteNonQuery(sb.ToString(), MCODE);
            }
            return true;
        }

        /// <summary>
        /// Removes every module whose MOWNERTAB is the given tab code, and returns true after the
        /// statement runs.
        /// </summary>
        private bool DeleteModulesInTab(string tabCode)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from " + _modulesTableName);
            sb.AppendFormat(" where MOWNERTAB ={0}MOWNERTAB", Helper.ParameterToken);

            IDaParameter MOWNERTAB = dao.CreateParameter("MOWNERTAB", DbType.String, tabCode);

            dao.ExecuteNonQuery(sb.ToString(), MOWNERTAB);

            return true;
        }

        /// <summary>
        /// Updates the tab with oldcode and may also rename it. When tab.reference is empty the
        /// code stays the same. When the code changes, child tabs and modules are moved to the new
        /// code.
        /// </summary>
        public bool UpdateTab(string oldcode, PortalDefinition.Tab tab)
        {
            if (string.IsNullOrEmpty(oldcode))
            {
                return false;
            }
            string newcode = string.IsNullOrEmpty(tab.reference) ? oldcode : tab.reference;

            // An empty title becomes DefaultTabTitle plus the static counter, and the counter is
            // advanced even if the update matches no row.
            string title = string.IsNullOrEmpty(tab.title) ? DefaultTabTitle + defaultTabTitles++ : tab.title;
            string TPARENTTAB = tab.parent == null ? null : tab.parent.reference;

            IDao dao = AppUtils.CurrentContext.Dao;

            StringBuilder sb = new StringBuilder();
            sb.Append("update SYS_TABS");
            sb.AppendFormat(" set TTITLE ={0}TTITLE,", Helper.ParameterToken);
            // TCODE is part of the SET clause, so the row is found by TOLDCODE and can get a new
            // key in the same statement.
            sb.AppendFormat("TCODE ={0}TCODE,", Helper.ParameterToken);
            sb.AppendFormat("TPARENTTAB ={0}TPARENT,", Helper.ParameterToken);
            sb.AppendFormat("TLAYOUT ={0}TLAYOUT,", Helper.ParameterToken);
            sb.AppendFormat("TISPUBLIC ={0}TISPUBLIC,", Helper.ParameterToken);
            sb.AppendFormat("TNEWWINDOWOPEN ={0}TNEWWINDOWOPEN ", Helper.ParameterToken);
            sb.AppendFormat(" where TCODE ={0}TOLDCODE", Helper.ParameterToken);

            IDaParameter TTITLE = dao.CreateParameter("TTITLE", DbType.String, title);
            IDaParameter TPARENT = dao.CreateParameter("TPARENT", DbType.String, TPARENTTAB);
            IDaParameter TLAYOUT = dao.CreateParameter("TLAYOUT", DbType.String, tab.layout);
            // TISPUBLIC is reset to 0 on every update.
            IDaParameter TISPUBLIC = dao.CreateParameter("TISPUBLIC", DbType.Int32, 0);
            IDaParameter TOLDCODE = dao.CreateParameter("TOLDCODE", DbType.String, oldcode);
            IDaParameter TNEWWINDOWOPEN = dao.CreateParameter("TNEWWINDOWOPEN", DbType.Int32, tab.NewWindowOpen ? 1 : 0);
            IDaParameter TCODE = dao.CreateParameter("TCODE", DbType.String, newcode);

            dao.ExecuteNonQuery(sb.ToString(), TTITLE, TCODE, TPARENT, TLAYOUT, TISPUBLIC, TOLDCODE, TNEWWINDOWOPEN);
            // The cascade runs only for a real rename. For example, renaming "A" to "B" sets
            // TPARENTTAB from "A" to "B" on child tabs and MOWNERTAB from "A" to "B" on modules,
            // so GetPortal still finds them under the tab.
            if (!oldcode.Equals(newcode))
            {
                UpdateSubTabs(newcode,oldcode);
                sb = new StringBuilder();
                sb.Append("update " + _modulesTableName);
                sb.AppendFormat(" set MOWNERTAB ={0}TNEWCODE ", Helper.ParameterToken);
                sb.AppendFormat(" where MOWNERTAB ={0}TOLDCODE ", Helper.ParameterToken);

                IDaParameter TNEWCODE = dao.CreateParameter("TNEWCODE", DbType.String, newcode);
                // A fresh parameter object is created for the second statement instead of reusing
                // the one bound to the first.
                TOLDCODE = dao.CreateParameter("TOLDCODE", DbType.String, oldcode);

                dao.ExecuteNonQuery(sb.ToString(), TNEWCODE, TOLDCODE);
            }

            return true;
        }

        /// <summary>
        /// Rewrites the module with oldCode. It can rename the module through module.reference and
        /// move it to tabCode. An empty title falls back to DefaultModuleTitle plus the static
        /// counter.
        /// </summary>
        public bool UpdateModule(string tabCode, string oldCode, PortalDefinition.Module module)
        {
            if (string.IsNullOrEmpty(tabCode) || string.IsNullOrEmpty(oldCode))
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            string code = string.IsNullOrEmpty(module.reference) ? oldCode : module.reference;
            string title = string.IsNullOrEmpty(module.title) ? DefaultModuleTitle + defaultModuleTitles++ : module.title; ;

            IDao dao = AppUtils.CurrentContext.Dao;
            sb.AppendFormat("update " + _modulesTableName);
            sb.AppendFormat(" set MTITLE ={0}MTITLE,", Helper.ParameterToken);
            sb.AppendFormat("MCODE ={0}MCODE,", Helper.ParameterToken);
            sb.AppendFormat("MOWNERTAB ={0}MOWNER,", Helper.ParameterToken);
            sb.AppendFormat("MTYPE ={0}MTYPE,", Helper.ParameterToken);
            sb.AppendFormat("MCELL ={0}MCELL,", Helper.ParameterToken);
            // The placeholder is spelled "MCONTAONER" here and in its parameter below. Both
            // spellings must stay identical for the value to bind.
            sb.AppendFormat("MCONTAINER ={0}MCONTAONER,", Helper.ParameterToken);
            sb.AppendFormat("MENABLE ={0}MENABLE,", Helper.ParameterToken);
            sb.AppendFormat("MNEEDADMIN ={0}MNEEDADMIN, ", Helper.ParameterToken);
            sb.AppendFormat("MCONFIGINFORMATION ={0}MCONFIGINFO ", Helper.ParameterToken);
            sb.AppendFormat(" where MCODE ={0}MOLDCODE", Helper.ParameterToken);

            IDaParameter MTITLE = dao.CreateParameter("MTITLE", DbType.String, title);
            IDaParameter MOWNER = dao.CreateParameter("MOWNER", DbType.String, tabCode);
            IDaParameter MTYPE = dao.CreateParameter("MTYPE", DbType.String, module.type);
            IDaParameter MCELL = dao.CreateParameter("MCELL", DbType.String, module.cellid);
            IDaParameter MCONTAINER = dao.CreateParameter("MCONTAONER", DbType.String, module.container);
            // MENABLE is forced to 1 and MNEEDADMIN to 0 on every update, overwriting whatever was
            // stored.
            IDaParameter MENABLE = dao.CreateParameter("MENABLE", DbType.Int32, 1);
            IDaParameter MNEEDADMIN = dao.CreateParameter("MNEEDADMIN", DbType.Int32, 0);
            IDaParameter MOLDCODE = dao.CreateParameter("MOLDCODE", DbType.String, oldCode);
            IDaParameter MCONFIGINFO = dao.CreateParameter("MCONFIGINFO", DbType.String, module.paras == null ? string.Empty : ParamToStr(module.paras));
            IDaParameter MCODE = dao.CreateParameter("MCODE", DbType.String, code);
            dao.ExecuteNonQuery(sb.ToString(), MTITLE, MCODE, MOWNER, MTYPE, MCELL, MCONTAINER, MENABLE, MNEEDADMIN, MCONFIGINFO, MOLDCODE);


            return true;
        }

        /// <summary>
        /// Swaps the TORDER values of two tabs. For example, if code1 has "001" and code2 has
        /// "005", then afterwards code1 has "005" and code2 has "001", which swaps their positions
        /// in GetPortal's ordering.
        /// </summary>
        public bool ExchangeTabs(string code1, string code2)
        {
            if (string.IsNullOrEmpty(code1) || string.IsNullOrEmpty(code2))
            {
                return false;
            }

            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("select TORDER from ");
            sb.Append(TabTableName);
            sb.AppendFormat(" where TCODE ={0}TCODE ", Helper.ParameterToken);

            IDaParameter TCODE = dao.CreateParameter("TCODE", DbType.String, code1);

            // Both orders are read before anything is written, so the second write still uses
            // code2's original value.
            object tab1value = dao.ExecuteScalar(sb.ToString(), TCODE);

            TCODE = dao.CreateParameter("TCODE", DbType.String, code2);

            object tab2value = dao.ExecuteScalar(sb.ToString(), TCODE);

            sb = new StringBuilder();
            sb.Append("update ");
            sb.Append(TabTableName);
            sb.AppendFormat(" set TORDER ={0}TORDER where TCODE ={0}TCODE", Helper.ParameterToken);

            IDaParameter TORDER = dao.CreateParameter("TORDER", DbType.String, tab1value);
            TCODE = dao.CreateParameter("TCODE", DbType.String, code2);

            dao.ExecuteNonQuery(sb.ToString(), TORDER, TCODE);

            TORDER = dao.CreateParameter("TORDER", DbType.String, tab2value);
            TCODE = dao.CreateParameter("TCODE", DbType.String, code1);

            dao.ExecuteNonQuery(sb.ToString(), TORDER, TCODE);

            return true;
        }

        /// <summary>
        /// Moves every direct child of oldParent under newParent. It only changes the parent
        /// column, so grandchildren keep pointing at their own parent. It always returns true.
        /// </summary>
        public bool UpdateSubTabs(string newParent,string oldParent)
        {
            StringBuilder sb = new StringBuilder();

            IDao dao = AppUtils.CurrentContext.Dao;
            sb.Append("update SYS_TABS");
            sb.AppendFormat(" set TPARENTTAB ={0}TPARENT", Helper.ParameterToken);
            sb.AppendFormat(" where TPARENTTAB ={0}TOLDPARENT", Helper.ParameterToken);

            IDaParameter TPARENT = dao.CreateParameter("TPARENT", DbType.String, newParent);

            IDaParameter TOLDPARENT = dao.CreateParameter("TOLDPARENT", DbType.String, oldParent);

            dao.ExecuteNonQuery(sb.ToString(), TPARENT, TOLDPARENT);
            return true;
        }

        /// <summary>
        /// Fetches the next value of the portal sequence and returns it as a decimal string, for
        /// example 42 becomes "42".
        /// </summary>
        private string GetCode()
        {
            // Sequence
            string sql = "select " +
                        Helper.GetNextSequenceValueSql(Sequence.Substring(4)) +
                        " from dual";

            return Convert.ToInt32(AppUtils.CurrentContext.Dao.ExecuteScalar(sql)).ToString(); // convert to string
        }

        /// <summary>
        /// Returns the suffix of every tab title that starts with DefaultTabTitle, for example
        /// "新分组3" gives "3" and a title equal to the prefix gives "".
        /// </summary>
        public static List<string> GetTabWithDefaultTitle()
        {
            List<string> titles = new List<string>();
            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("select TTITLE from SYS_TABS");
            sb.AppendFormat(" where TTITLE like {0}TTITLE", new DatabaseHelper(AppUtils.CurrentContext).ParameterToken);
            IDaParameter TTITLE = dao.CreateParameter("TTITLE", DbType.String, DefaultTabTitle + "%");
            using (IDaReader reader = dao.ExecuteReader(sb.ToString(), TTITLE))
            {
                while (reader.Read())
                {
                    // Remove assumes the title really begins with the prefix. The LIKE pattern
                    // ensures this for every row it returns.
                    titles.Add(reader[0].ToString().Remove(0, DefaultTabTitle.Length));
                }
            }
            return titles;
        }

        /// <summary>
        /// Same as GetTabWithDefaultTitle but for module titles. It reads the static
        /// _modulesTableName, so a PortalDao must have been constructed first.
        /// </summary>
        public static List<string> GetModuleWithDefaultTitle()
        {
            List<string> titles = new List<string>();
            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.Append("select MTITLE from " + _modulesTableName);
            sb.AppendFormat(" where MTITLE like {0}MTITLE", new DatabaseHelper(AppUtils.CurrentContext).ParameterToken);
            IDaParameter MTITLE = dao.CreateParameter("MTITLE", DbType.String, DefaultModuleTitle + "%");
            using (IDaReader reader = dao.ExecuteReader(sb.ToString(), MTITLE))
            {
                while (reader.Read())
                {
                    titles.Add(reader[0].ToString().Remove(0, DefaultModuleTitle.Length));
                }
            }
            return titles;
        }


        /// <summary>
        /// 根据TAB code获取mtype
        /// </summary>
        /// <param name="mtab"></param>
        /// <returns></returns>
        public static string GetMTypeByMtab(string mtab)
        {
            // The table name is written literally as SYS_MODULES here, not taken from the
            // configured name. With several matching modules the last row read wins, and with none
            // the result is an empty string.
            string mtype = string.Empty;
            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select MTYPE from  SYS_MODULES  where MOWNERTAB ={0}MOWNERTAB", new DatabaseHelper(AppUtils.CurrentContext).ParameterToken);
            // A null tab code is queried as an empty string.
            IDaParameter MOWNERTAB = dao.CreateParameter("MOWNERTAB", DbType.String, mtab ?? string.Empty);
            using (IDaReader reader = dao.ExecuteReader(sb.ToString(), MOWNERTAB))
            {
                while (reader.Read())
                {
                    mtype = reader[0].ToString();
                }
            }

            return mtype;
        }

        /// <summary>
        /// 根据模块tab获取模块module
        /// </summary>
        /// <param name="mtab">模块所属的Tab</param>
        /// <returns></returns>
        public static string GetMcodeByMtab(string mtab)
        {
            // Works like GetMTypeByMtab: it queries SYS_MODULES directly, returns the MCODE of the
            // last row read, and returns an empty string when no row matches.
            string mcode = string.Empty;

            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select MCODE from SYS_MODULES  where MOWNERTAB={0}MOWNERTAB", new DatabaseHelper(AppUtils.CurrentContext).ParameterToken);
            IDaParameter MOWNERTAB = dao.CreateParameter("MOWNERTAB", DbType.String, mtab ?? string.Empty);
            using (IDaReader reader = dao.ExecuteReader(sb.ToString(), MOWNERTAB))
            {
                while (reader.Read())
                {
                    mcode = reader[0].ToString();
                }

            }

            return mcode;
        }

        /// <summary>
        /// 字符串转list
        /// </summary>
        /// <param name="paramlink"></param>
        /// <returns></returns>
        public ArrayList ParamToList(string paramlink)
        {
            ArrayList list = new ArrayList();

            // Splits on '&' and skips empty pieces, so "a=1&&b=-1" yields two entries, the first
            // with Value "1" and the second with Value null.
            string[] result = paramlink.Split('&');
            for (int i = 0; i < result.Length; i++)
            {

                if (!string.IsNullOrEmpty(result[i]))
                {
                    string tmp = result[i];
                    // The split happens at the first '=', so in "c=x=y" the code is "c" and the
                    // value is "x=y".
                    int index = tmp.IndexOf("=", StringComparison.Ordinal);
                    string code = tmp.Substring(0, index);
                    string value = tmp.Substring(index + 1, tmp.Length - index - 1);
                    JsonObject jo = new JsonObject();
                    jo.Add("Code", code);
                    // "-1" is the stored marker for a null value, so a real value of "-1" also
                    // comes back as null.
                    if (value != "-1")
                    {
                        jo.Add("Value", value);
                    }
                    else
                    {


                        jo.Add("Value", null);
                    }

                    list.Add(jo);
                }

            }

            return list;
        }

        /// <summary>
        ///list 转 string
        /// </summary>
        /// <param name="paramlist"></param>
        /// <returns></returns>
        public string ParamToStr(ArrayList paramlist)
        {
            string re = "";
            for (int i = 0; i < paramlist.Count; i++)
            {
                Dictionary<string, object> d = (Dictionary<string, object>)paramlist[i];
                string code = d["Code"].ToString();
                // A null value is written as "-1", the marker ParamToList turns back into null.
                // For example, entries (a, 1) and (b, null) become "a=1&b=-1".
                object value = d["Value"] ?? "-1";


                // The first pair has no leading '&', so an empty list gives "".
                if (i == 0)
                {
                    re = re + code + "=" + value;
                }
                else
                {
                    re = re + "&" + code + "=" + value;
                }

            }
            return re;

        }


    }
}
