/*
 * Maps organization records in the SYS_ORGANIZATIONS table to MyOrganization objects and back,
 * using the data-access object from the current application context. The constructor builds every
 * SQL statement once, embedding the provider's parameter prefix, and the public methods then bind
 * named parameters to those cached strings. Reads map columns by position, so the column order the
 * insert writes (key, code, title, order, description, parent) is the order every select * is read
 * back in. Collection methods append to a list the caller supplies rather than returning a new
 * one.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ActorDao
{
    public class OrganizationDao
    {
        #region SQL

        /// <summary>
        /// Cached parameter prefix, filled the first time ParameterToken is read.
        /// </summary>
        private string _parameterToken;
        private const string TableName = "SYS_ORGANIZATIONS";

        /// <summary>
        /// Column positions of a select * row; position 3 is skipped because it holds the order
        /// value, which the reader methods never map.
        /// </summary>
        public const int OkeyIndex = 0;
        public const int OCodeIndex = 1;
        public const int OTitleIndex = 2;
        public const int ODescriptionIndex = 4;
        public const int OParentKeyIndex = 5;

        /// <summary>
        /// Each read builds a fresh DatabaseHelper over the current context, so only ParameterToken
        /// uses it, and only until the token is cached.
        /// </summary>
        private static DatabaseHelper Helper
        {
            get { return new DatabaseHelper(AppUtils.CurrentContext);}
        }

        private string ParameterToken
        {
            get
            {
                // A null or empty token is not treated as cached, so in that case a new helper is
                // asked again on each read.
                if (!string.IsNullOrEmpty(_parameterToken)) return _parameterToken;

                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        private readonly string _sqlInsert;
        private readonly string _sqlUpdate;
        private readonly string _sqlDelete;
        private readonly string _sqlIsKey;
        private readonly string _sqlFindByKey;
        private readonly string _sqlFindByCode;
        private readonly string _sqlGetParentKey;
        private readonly string _sqlGetAllOrgs;
        private readonly string _sqlGetAllOrgKeys;
        private readonly string _sqlGetChildren;
        private readonly string _sqlGetChildrenKey;
        private readonly string _sqlSearchOrgs;
        private readonly string _sqlGetOrder;
        private readonly string _sqlUpdateOrder;

        /// <summary>
        /// Every statement is built here with the token known at construction time and reused for
        /// the life of this instance. The first Generate call fetches the token and the later ones
        /// reuse the cached value.
        /// </summary>
        public OrganizationDao()
        {
            _sqlInsert = GenerateSqlInsert();
            _sqlUpdate = GenerateSqlUpdate();
            _sqlDelete = GenerateSqlDelete();
            _sqlIsKey = GenerateSqlIsKey();
            _sqlFindByKey = GenerateSqlFindByKey();
            _sqlFindByCode = GenerateSqlFindByCode();
            _sqlGetParentKey = GenerateSqlGetParentKey();
            _sqlGetAllOrgs = GenerateSqlGetAllOrgs();
            _sqlGetAllOrgKeys = GenerateSqlGetAllOrgKeys();
            _sqlGetChildren = GenerateSqlGetChildren();
            _sqlGetChildrenKey = GenerateSqlGetChildrenKey();
            _sqlSearchOrgs = GenerateSqlSearchOrgs();
            _sqlGetOrder = GenerateSqlGetOrder();
            _sqlUpdateOrder = GenerateSqlUpdateOrder();
        }

        /// <summary>
        /// The insert names no columns, so the values must stay in the table's column order; the
        /// DESCRIPTIOON placeholder name is matched exactly by the parameter Insert creates.
        /// </summary>
        private string GenerateSqlInsert()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("insert into {0} ", TableName)
              .AppendFormat(
                  " values({0}KEY, {0}CODE, {0}TITLE, {0}ORDER1, {0}DESCRIPTIOON, {0}PARENT)",
                  ParameterToken);
            return sb.ToString();
        }

        /// <summary>
        /// The order column is not set here; it changes only through Insert and UpdateOrder.
        /// </summary>
        private string GenerateSqlUpdate()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("update {0} ", TableName)
              .AppendFormat(" set OCODE={0}CODE, OTITLE={0}TITLE, ODESCRIPTION={0}DESCRIPTION, OPARENTKEY={0}PARENT ",
                            ParameterToken)
              .AppendFormat(" where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }

        private string GenerateSqlDelete()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("delete from {0} ", TableName)
              .AppendFormat(" where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }
        
        /// <summary>
        /// Yields a row count, which IsKey turns into a yes or no.
        /// </summary>
        private string GenerateSqlIsKey()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select count(*) from {0} ", TableName)
              .AppendFormat(" where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }

        private string GenerateSqlFindByKey()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select * from {0} ", TableName)
              .AppendFormat(" where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }

        private string GenerateSqlFindByCode()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select * from {0} ", TableName)
              .AppendFormat(" where OCODE={0}CODE", ParameterToken);
            return sb.ToString();
        }

        private string GenerateSqlGetParentKey()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select OPARENTKEY from {0} ", TableName)
              .AppendFormat(" where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }

        private string GenerateSqlGetAllOrgs()
        {
            StringBuilder sb = new StringBuilder();
            // Every list query sorts by oOrder ascending, so sibling order comes from the stored
            // order value.
            sb.AppendFormat("select * from {0} ", TableName)
              .AppendFormat(" order by oOrder ASC");
            return sb.ToString();
        }

        private string GenerateSqlGetAllOrgKeys()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select OKEY from {0} ", TableName)
              .AppendFormat(" order by oOrder ASC");
            return sb.ToString();
        }

        /// <summary>
        /// A parent stored as NULL never equals the bound key, so such rows are not returned for
        /// any parentKey.
        /// </summary>
        private string GenerateSqlGetChildren()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select * from {0} ", TableName)
              .AppendFormat(" where OPARENTKEY={0}PARENT ", ParameterToken)
              .AppendFormat(" order by oOrder ASC");
            return sb.ToString();
        }

        private string GenerateSqlGetChildrenKey()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select OKEY from {0} ", TableName)
              .AppendFormat(" where OPARENTKEY={0}PARENT ", ParameterToken)
              .AppendFormat(" order by oOrder ASC");
            return sb.ToString();
        }

        /// <summary>
        /// One STR parameter is used for both the code and the title match, so a row is returned
        /// when either field contains the text.
        /// </summary>
        private string GenerateSqlSearchOrgs()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select * from {0} ", TableName)
              .AppendFormat(" where OCODE like {0}{1} or OTITLE like {0}{1} ", 
              ParameterToken, "STR")
              .AppendFormat(" order by oOrder ASC");
            return sb.ToString();
        }

        private string GenerateSqlGetOrder()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select oOrder from {0} ", TableName)
              .AppendFormat(" where oKey={0}KEY", ParameterToken);
            return sb.ToString();
        }

        /// <summary>
        /// Placeholders appear as order then key, and UpdateOrder passes its parameters in that
        /// same sequence.
        /// </summary>
        private string GenerateSqlUpdateOrder()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("update {0} ", TableName)
              .AppendFormat("set oOrder={0}ORDER1 ", ParameterToken)
              .AppendFormat("where OKEY={0}KEY", ParameterToken);
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Returns false without touching the database when order is null or empty or org is null;
        /// otherwise it runs the insert and returns true. A failing insert is not caught, so errors
        /// surface from ExecuteNonQuery as exceptions.
        /// </summary>
        public bool Insert(MyOrganization org, string order)
        {
            if (string.IsNullOrEmpty(order))
            {
                return false;
            }

            if (org == null)
            {
                return false;
            }

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, org.Key);
            IDaParameter parCode = dao.CreateParameter("CODE", DbType.String, org.Code);
            IDaParameter parTitle = dao.CreateParameter("TITLE", DbType.String, org.Title);
            IDaParameter parOrder = dao.CreateParameter("ORDER1", DbType.String, order);
            IDaParameter parDescription = dao.CreateParameter("DESCRIPTIOON", DbType.String, org.Description);
            // ParentOrganization is bound as Int32, so a top-level organization is written with
            // the value the caller set, for example 0.
            IDaParameter parParentKey = dao.CreateParameter("PARENT", DbType.Int32, org.ParentOrganization);
            dao.ExecuteNonQuery(_sqlInsert, parKey, parCode, parTitle, parOrder, parDescription, parParentKey);
            return true;
        }

        /// <summary>
        /// Always returns true once the statement runs, whether or not a row with org.Key exists; a
        /// null org fails on the first property access.
        /// </summary>
        public bool Update(MyOrganization org)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, org.Key);
            IDaParameter parCode = dao.CreateParameter("CODE", DbType.String, org.Code);
            IDaParameter parTitle = dao.CreateParameter("TITLE", DbType.String, org.Title);
            IDaParameter parDescription = dao.CreateParameter("DESCRIPTION", DbType.String, org.Description);
            IDaParameter parParentKey = dao.CreateParameter("PARENT", DbType.Int32, org.ParentOrganization);
            // Parameters are passed in the order their placeholders appear in the update: code,
            // title, description, parent, then key last for the where clause.
            dao.ExecuteNonQuery(_sqlUpdate, parCode, parTitle, parDescription, parParentKey, parKey);
            return true;
        }

        /// <summary>
        /// Returns true even when no row had this key; child rows that point at it through
        /// OPARENTKEY are left as they are.
        /// </summary>
        public bool Delete(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            dao.ExecuteNonQuery(_sqlDelete, parKey);
            return true;
        }

        public bool IsKey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            object o = dao.ExecuteScalar(_sqlIsKey, parKey);
            // The count is converted from whatever numeric type the provider returns; for example
            // a count of 1 gives true and 0 gives false.
            return Convert.ToInt32(o) > 0;
        }

        /// <summary>
        /// Returns the first matching row or null when none is found. The reader is disposed by the
        /// using block on both paths.
        /// </summary>
        public MyOrganization FindByKey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            using (IDaReader reader = dao.ExecuteReader(_sqlFindByKey, parKey))
            {
                if (reader.Read())
                {
                    MyOrganization org = new MyOrganization(Convert.ToInt32(reader[0]), reader[1].ToString(),
                                                            reader[2].ToString());
                    // A NULL description becomes an empty string and a NULL parent becomes 0, so
                    // callers never see DBNull in these fields.
                    org.Description = reader[4] is DBNull ? string.Empty : reader[4].ToString();
                    org.ParentOrganization = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                    return org;
                }
            }
            return null;
        }

        /// <summary>
        /// Code is not declared unique here; if several rows share a code, only the first one the
        /// database returns is used.
        /// </summary>
        public MyOrganization FindByCode(string code)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parCode = dao.CreateParameter("CODE", DbType.String, code);
            using (IDaReader reader = dao.ExecuteReader(_sqlFindByCode, parCode))
            {
                if (reader.Read())
                {
                    MyOrganization org = new MyOrganization(Convert.ToInt32(reader[0]), reader[1].ToString(),
                                                            reader[2].ToString());
                    org.Description = reader[4] is DBNull ? string.Empty : reader[4].ToString();
                    org.ParentOrganization = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                    return org;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 both when the key has no row (scalar null) and when the row's parent is NULL,
        /// so the two cases cannot be told apart from the result.
        /// </summary>
        public int GetParentKey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            object o = dao.ExecuteScalar(_sqlGetParentKey, parKey);
            if (o != null && !(o is DBNull)) return Convert.ToInt32(o);
            return 0;
        }

        /// <summary>
        /// Adds every organization to orgs in oOrder sequence without clearing the list, so calling
        /// twice on the same list duplicates entries.
        /// </summary>
        public void GetAllOrgs(IList orgs)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(_sqlGetAllOrgs))
            {
                while (reader.Read())
                {
                    MyOrganization org = new MyOrganization(Convert.ToInt32(reader[0]), reader[1].ToString(),
                                                            reader[2].ToString());
                    org.Description = reader[4] is DBNull ? string.Empty : reader[4].ToString();
                    org.ParentOrganization = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                    orgs.Add(org);
                }
            }
        }

        /// <summary>
        /// Each key is boxed as an int before it is added to the non-generic list.
        /// </summary>
        public void GetAllOrgKeys(IList orgKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(_sqlGetAllOrgKeys))
            {
                while (reader.Read())
                {
                    orgKeys.Add(Convert.ToInt32(reader[0]));
                }
            }
        }

        /// <summary>
        /// Returns only direct children of parentKey, one level deep; deeper descendants need
        /// repeated calls.
        /// </summary>
        public void GetChildren(int parentKey, IList orgs)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parParent = dao.CreateParameter("PARENT", DbType.Int32, parentKey);
            using (IDaReader reader = dao.ExecuteReader(_sqlGetChildren, parParent))
            {
                while (reader.Read())
                {
                    MyOrganization org = new MyOrganization(Convert.ToInt32(reader[0]), reader[1].ToString(),
                                                            reader[2].ToString());
                    org.Description = reader[4] is DBNull ? string.Empty : reader[4].ToString();
                    org.ParentOrganization = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                    orgs.Add(org);
                }
            }
        }

        /// <summary>
        /// Same query and sort as GetChildren but reads only the key column, so the list receives
        /// ints instead of MyOrganization objects.
        /// </summary>
        public void GetChildrenKey(int parentKey, IList orgKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parParent = dao.CreateParameter("PARENT", DbType.Int32, parentKey);
            using (IDaReader reader = dao.ExecuteReader(_sqlGetChildrenKey, parParent))
            {
                while (reader.Read())
                {
                    orgKeys.Add(Convert.ToInt32(reader[0]));
                }
            }
        }

        /// <summary>
        /// Null or empty text returns at once and leaves orgs unchanged.
        /// </summary>
        public void SearchOrgs(string str, IList orgs)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            IDao dao = AppUtils.CurrentContext.Dao;
            // The text is wrapped for a contains match, for example "sal" becomes "%sal%"; any %
            // or _ inside str is passed through and acts as a wildcard.
            IDaParameter parStr = dao.CreateParameter("STR", DbType.String, string.Format("%{0}%", str));
            using (IDaReader reader = dao.ExecuteReader(_sqlSearchOrgs, parStr))
            {
                while (reader.Read())
                {
                    MyOrganization org = new MyOrganization(Convert.ToInt32(reader[0]), reader[1].ToString(),
                                                            reader[2].ToString());
                    org.Description = reader[4] is DBNull ? string.Empty : reader[4].ToString();
                    org.ParentOrganization = reader[5] is DBNull ? 0 : Convert.ToInt32(reader[5]);
                    orgs.Add(org);
                }
            }
        }

        /// <summary>
        /// Returns null when the key has no row. A NULL order value comes back as DBNull, whose
        /// ToString is an empty string, so that case returns "" instead of null.
        /// </summary>
        public string GetOrder(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            object o = dao.ExecuteScalar(_sqlGetOrder, parKey);
            if (o == null)
            {
                return null;
            }

            return o.ToString();
        }

        /// <summary>
        /// Returns true regardless of how many rows were updated, and the order is bound as a
        /// string like in Insert.
        /// </summary>
        public bool UpdateOrder(int key, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parOrder = dao.CreateParameter("ORDER1", DbType.String, order);
            IDaParameter parKey = dao.CreateParameter("KEY", DbType.Int32, key);
            dao.ExecuteNonQuery(_sqlUpdateOrder, parOrder, parKey);
            return true;
        }
    }
}
