/*
 * Keeps an in-memory dictionary of area settings, keyed by area code, that mirrors the
 * T$_AREASETTING table in the owner's schema, and answers name, user and tablespace lookups from
 * that dictionary without querying the database. The constructors fill the dictionary through
 * LoadAreaSetting, and ResetAllAreaSetting refills it the same way. InsertArea, UpdateArea and
 * DeleteArea each run one parameterised statement and then apply the same change to the
 * dictionary, all under _syncRoot. The schema prefix for every statement is Owner, or the Dao's
 * UserId when Owner is null or empty, resolved again on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;

namespace CaltaFen.ROL.Definitions
{
    public class AreaManager : IAreaManager
    {
        /// <summary>
        /// Holds the cache; LoadAreaSetting replaces the instance, so writes, reloads and full
        /// copies lock _syncRoot instead of the dictionary.
        /// </summary>
        private Dictionary<string, AreaSetting> _areaSettingList;

        /// <summary>
        /// Readonly, so the lock keeps the same identity for the instance's whole life even though
        /// reloads swap the dictionary it guards.
        /// </summary>
        private readonly object _syncRoot = new object();

        private bool _loaded = false;

        /// <summary>
        /// Read afresh from AppUtils.CurrentContext on each access, so each call uses the Dao of
        /// whichever context is current at that moment.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Changing Owner after construction affects later statements, but the cache keeps rows
        /// from the previous schema until ResetAllAreaSetting runs.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Owner is unset here, so the first load reads the table in the Dao user's own schema.
        /// </summary>
        public AreaManager()
        {
            LoadAreaSetting();
        }

        public AreaManager(string owner)
        {
            // Owner must be assigned before LoadAreaSetting runs, because the load reads Owner to
            // choose the schema.
            Owner = owner;
            LoadAreaSetting();
        }

        #region IAreaManager 成员


        #region InsertArea
        /// <summary>
        /// Writes the row first and caches it only after ExecuteNonQuery returns, so if the
        /// statement throws the dictionary is left as it was. Returns the affected-row count
        /// reported by the Dao.
        /// </summary>
        public int InsertArea(AreaSetting areaSetting)
        {
            lock (_syncRoot)
            {
                IDao dao = Context.Dao;
                string owner = Owner;
                if (string.IsNullOrEmpty(owner))
                {
                    owner = dao.UserId;
                }
                StringBuilder sb = new StringBuilder(GetInsertSql(owner));
                int result = dao.ExecuteNonQuery(sb.ToString(), 0, GetInsertParamList(dao, areaSetting).ToArray());
                // Dictionary.Add throws ArgumentException when the code is already cached and
                // ArgumentNullException for a null Code; either happens after the statement has
                // run.
                _areaSettingList.Add(areaSetting.Code, areaSetting);

                return result;
            }
        }


        public int BulkInsertArea(IList<AreaSetting> areaSettingList)
        {
            lock (_syncRoot)
            {
                int result = 0;
                return result;
            }
        }
        #endregion


        #region UpdateArea
        /// <summary>
        /// Only AS_TABLESPACE and AS_USER are in the SET list and AS_CODE appears only in the WHERE
        /// clause, so an area's code cannot be changed here; the row is matched by
        /// areaSetting.Code.
        /// </summary>
        public int UpdateArea(AreaSetting areaSetting)
        {
            lock (_syncRoot)
            {
                IDao dao = Context.Dao;
                string owner = Owner;
                if (string.IsNullOrEmpty(owner))
                {
                    owner = dao.UserId;
                }
                List<IDaParameter> paraList = new List<IDaParameter>();
                paraList.Add(dao.CreateParameter("AS_TABLESPACE", DbType.String, areaSetting.TableSpace));
                paraList.Add(dao.CreateParameter("AS_USER", DbType.String, areaSetting.User));
                StringBuilder sb = new StringBuilder(GetUpdateSql(owner));
                sb.Append(" WHERE ");
                sb.Append(PrimaryKeyConditionSql());
                // The key parameter is added after the two SET parameters, following the order in
                // which the placeholders appear in the finished statement.
                foreach (IDaParameter p in GetPrimaryKeyParamList(dao, areaSetting))
                {
                    paraList.Add(p);
                }
                int result = dao.ExecuteNonQuery(sb.ToString(), 0, paraList.ToArray());
                // The cache is updated whatever the affected-row count is, so a code with no
                // matching row in the table is still added to the dictionary.
                AreaSetting existArea;
                if (_areaSettingList.TryGetValue(areaSetting.Code, out existArea))
                {
                    _areaSettingList[areaSetting.Code] = areaSetting;
                }
                else
                {
                    _areaSettingList.Add(areaSetting.Code, areaSetting);
                }
                return result;
            }

        }
        #endregion


        #region DeleteArea
        /// <summary>
        /// The delete runs through the context's step-by-step worker, and the cached entry is
        /// removed only after DoStep has returned its result.
        /// </summary>
        public int DeleteArea(AreaSetting areaSetting)
        {

            lock (_syncRoot)
            {
                IDao dao = Context.Dao;
                string owner = Owner;
                if (string.IsNullOrEmpty(owner))
                {
                    owner = dao.UserId;
                }
                StringBuilder sql = new StringBuilder();
                sql.Append("delete");
                sql.Append(" ");
                sql.Append(" from ");
                sql.Append(" ");
                sql.Append(owner);
                sql.Append(".");
                sql.Append("T$_AREASETTING");
                sql.Append(" ");

                string where = PrimaryKeyConditionSql();
                // PrimaryKeyConditionSql returns a fixed non-empty string, so the WHERE clause is
                // appended on every call.
                if (!string.IsNullOrEmpty(where))
                {
                    sql.Append(" WHERE ");
                    sql.Append(where);
                }

                IStepByStepWorker worker = Context.ForStepByStep();
                int result = worker.DoStep<int>(delegate(IContext ctx)
                {
                    return dao.ExecuteNonQuery(sql.ToString(), 0, GetPrimaryKeyParamList(dao, areaSetting).ToArray());
                });

                // Remove returns false without throwing when the code is not cached.
                _areaSettingList.Remove(areaSetting.Code);
                return result;
            }
        }
        #endregion


        #region GetAreaSetting
        /// <summary>
        /// Returns null for a code that is not cached; a null code makes the dictionary throw
        /// ArgumentNullException, whereas FindAreaSetting returns null for null or empty input.
        /// </summary>
        public AreaSetting GetAreaSetting(string areaCode)
        {
            AreaSetting areaSetting;
            _areaSettingList.TryGetValue(areaCode, out  areaSetting);

            return areaSetting;
        }
        #endregion


        #region ResetAllAreaSetting
        /// <summary>
        /// Replaces the whole dictionary with a fresh read of the table, dropping any entry that
        /// exists only in the cache.
        /// </summary>
        public void ResetAllAreaSetting()
        {
            LoadAreaSetting();
        }
        #endregion


        #region GetAllAreaSetting
        /// <summary>
        /// Returns a new dictionary filled under the lock, so later inserts, deletes or reloads do
        /// not change the set of keys the caller holds.
        /// </summary>
        public Dictionary<string, AreaSetting> GetAllAreaSetting()
        {
            Dictionary<string, AreaSetting> areseSetting = new Dictionary<string, AreaSetting>();
            lock (_syncRoot)
            {
                foreach (KeyValuePair<string, AreaSetting> p in _areaSettingList)
                {
                    areseSetting.Add(p.Key, p.Value);
                }
            }
            return areseSetting;

        }
        #endregion


        #region LoadAreaSetting
        /// <summary>
        /// Owner is resolved before taking the lock; the select and the swap both run inside it, so
        /// writers wait until the new dictionary is in place.
        /// </summary>
        private void LoadAreaSetting()
        {
            IDao dao = Context.Dao;
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = dao.UserId;
            }
            StringBuilder sb = new StringBuilder(GetSelectSql(owner));
            // A fresh dictionary is filled first and assigned only once complete, under the
            // same lock the writers use.
            lock (_syncRoot)
            {
                Dictionary<string, AreaSetting> areaSettingList = new Dictionary<string, AreaSetting>();
                using (IDataReader reader = dao.ExecuteReader(sb.ToString(), 0))
                {
                    while (reader.Read())
                    {
                        AreaSetting areaSetting = new AreaSetting();
                        // Columns are read by position, so they must stay in the order
                        // GetSelectSql lists them: code, tablespace, user.
                        areaSetting.Code = reader.GetString(0);
                        // A database NULL becomes an empty string through DBNull.ToString, which
                        // the lookup methods below treat as unset.
                        areaSetting.TableSpace = reader.GetValue(1).ToString();
                        areaSetting.User = reader.GetValue(2).ToString();

                        // Two rows with the same code make Add throw; _areaSettingList then still
                        // points at the previous dictionary, or stays unset when this runs from a
                        // constructor.
                        areaSettingList.Add(areaSetting.Code, areaSetting);
                    }
                }
                _areaSettingList = areaSettingList;
            }
        }
        #endregion


        #region GetFullName
        /// <summary>
        /// 得到全称，规则为:User.areacode_ObjectName（区域未设置用户时为areacode_ObjectName），其中ObjectName仅是名称，不包括owner
        /// </summary>
        /// <param name="areaCode">区域代码</param>
        /// <param name="ObjectName">对象名称</param>
        /// <returns>全名称</returns>
        public string GetFullName(string areaCode, string ObjectName)
        {
            if (string.IsNullOrEmpty(ObjectName))
            {
                return null;
            }
            if (string.IsNullOrEmpty(areaCode))
            {
                return ObjectName;
            }

            string fullName = null;
            AreaSetting areaSetting;
            // Worked example with ObjectName "T": area "A1" cached with User "U1" gives "U1.A1_T";
            // with User "" or "0" it gives "A1_T"; an area code missing from the cache leaves
            // fullName null.
            if (_areaSettingList.TryGetValue(areaCode, out areaSetting))
            {
                if (!string.IsNullOrEmpty(areaSetting.User) && areaSetting.User != "0")
                {
                    fullName = areaSetting.User + "." + areaCode + "_" + ObjectName;
                }
                else
                {
                    fullName = areaCode + "_" + ObjectName;
                }
            }

            return fullName;
        }
        #endregion


        #region GetUser
        /// <summary>
        /// 根据区域代码获取用户名
        /// </summary>
        /// <param name="areaCode">区域代码</param>
        /// <returns>用户名字符串</returns>
        public string GetUser(string areaCode)
        {
            // Returns the cached User only when it is neither empty nor "0"; those two values, an
            // uncached code and an empty code all give null.
            if (string.IsNullOrEmpty(areaCode))
            {
                return null;
            }

            AreaSetting areaSetting;
            if (_areaSettingList.TryGetValue(areaCode, out areaSetting))
            {
                if (!string.IsNullOrEmpty(areaSetting.User) && areaSetting.User != "0")
                {
                    return areaSetting.User;
                }
            }

            return null;
        }
        #endregion


        #region GetTableSpace

        /// <summary>
        /// Same rule as GetUser applied to TableSpace: an empty value or "0" counts as no
        /// tablespace and yields null.
        /// </summary>
        public string GetTableSpace(string areaCode)
        {
            if (string.IsNullOrEmpty(areaCode))
            {
                return null;
            }

            AreaSetting areaSetting;
            if (_areaSettingList.TryGetValue(areaCode, out areaSetting))
            {
                if (!string.IsNullOrEmpty(areaSetting.TableSpace) && areaSetting.TableSpace != "0")
                {
                    return areaSetting.TableSpace;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Null-tolerant form of GetAreaSetting: a null or empty code returns null instead of
        /// reaching the dictionary.
        /// </summary>
        public AreaSetting FindAreaSetting(string areaCode)
        {
            if (string.IsNullOrEmpty(areaCode))
            {
                return null;
            }


            AreaSetting areaSetting;
            if (_areaSettingList.TryGetValue(areaCode, out areaSetting))
            {
                return areaSetting;
            }


            return null;
        }

        #endregion


        #region InsertArea
        /// <summary>
        /// Produces "INSERT INTO  &lt;owner&gt;.T$_AREASETTING(AS_CODE,AS_TABLESPACE,AS_USER)
        /// VALUES(:AS_CODE,:AS_TABLESPACE,:AS_USER)"; owner is inserted as text, and the
        /// colon-prefixed names must match those created in GetInsertParamList.
        /// </summary>
        private string GetInsertSql(string owner)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("INSERT INTO ").Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("T$_AREASETTING").Append("(");
            builder.Append("AS_CODE").Append(",");
            builder.Append("AS_TABLESPACE").Append(",");
            builder.Append("AS_USER");
            builder.Append(")").Append(" ");
            builder.Append("VALUES").Append("(");
            builder.Append(":").Append("AS_CODE").Append(",");
            builder.Append(":").Append("AS_TABLESPACE").Append(",");
            builder.Append(":").Append("AS_USER");
            builder.Append(")");

            return builder.ToString();
        }

        /// <summary>
        /// An iterator, so the parameters are created only when the caller enumerates it;
        /// InsertArea forces that with ToArray.
        /// </summary>
        private IEnumerable<IDaParameter> GetInsertParamList(IDao dao, AreaSetting areaSetting)
        {
      
            yield return dao.CreateParameter("AS_CODE", DbType.String, areaSetting.Code);
            yield return dao.CreateParameter("AS_TABLESPACE", DbType.String, areaSetting.TableSpace);
            yield return dao.CreateParameter("AS_USER", DbType.String, areaSetting.User);
        }
        #endregion


        #region UpdateArea
        /// <summary>
        /// For owner "O" this yields "UPDATE O.T$_AREASETTING SET  AS_TABLESPACE=:AS_TABLESPACE ,
        /// AS_USER=:AS_USER ", to which UpdateArea appends the WHERE clause.
        /// </summary>
        private string GetUpdateSql(string owner)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("UPDATE ");
            builder.Append(owner).Append(".").Append("T$_AREASETTING");
            builder.Append(" ").Append("SET").Append(" ");

            builder.AppendFormat(" {0}={1}{0} ", "AS_TABLESPACE", ":");
            builder.Append(",");
            builder.AppendFormat(" {0}={1}{0} ", "AS_USER", ":");
            return builder.ToString();
        }

        /// <summary>
        /// Gives "AS_CODE=:AS_CODE"; UpdateArea and DeleteArea both use it, paired with the single
        /// parameter from GetPrimaryKeyParamList.
        /// </summary>
        private string PrimaryKeyConditionSql()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}={1}{0}", "AS_CODE", ":");

            return builder.ToString();
        }

        private IEnumerable<IDaParameter> GetPrimaryKeyParamList(IDao dao, AreaSetting areaSetting)
        {
            
            yield return dao.CreateParameter("AS_CODE", DbType.String, areaSetting.Code);
        }
        #endregion

        #region GetAllAreaSetting
        /// <summary>
        /// Selects every row with no filter or ordering, so the dictionary holds the whole table;
        /// for owner "O" the text is "select  AS_CODE,AS_TABLESPACE,AS_USER  from
        /// O.T$_AREASETTING".
        /// </summary>
        private string GetSelectSql(string owner)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("select ").Append(" ");
            builder.Append("AS_CODE").Append(",");
            builder.Append("AS_TABLESPACE").Append(",");
            builder.Append("AS_USER").Append(" ");
            builder.Append(" from ").Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("T$_AREASETTING");
            return builder.ToString();
        }
        #endregion

    }

}
