/*
 * Reads and writes per-user profile rows in an owner-qualified SYS_PROFILE table, keyed by USERID
 * and SECTION, with the columns ISSERIALIZE, SERIALIZEMODE and CONTENT. Each public method first
 * resolves the schema owner. It then builds SQL text whose placeholders come from a fresh
 * DatabaseHelper's ParameterToken, creates matching IDaParameter values through the injected IDao,
 * and runs the statement through that same IDao. Private helpers share the column lists and the
 * USERID/SECTION key condition, which keeps the parameter names aligned across insert, select,
 * update and delete. Contents are serialized through ProfileDef on write and deserialized with the
 * stored mode on read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Profile
{
    class ProfileDao : IProfileDao
    {
        #region 私有字段
        /// <summary>
        /// Runs every statement and creates every parameter; its UserId also supplies the fallback
        /// owner.
        /// </summary>
        readonly IDao _dao;
        /// <summary>
        /// Null until set; while it is null, Owner falls back to the DAO's UserId on every read.
        /// </summary>
        string _owner;
        #endregion
        /// <summary>
        /// Builds a new DatabaseHelper from the current application context on every access; only
        /// its ParameterToken is used here, so each placeholder gets its own helper.
        /// </summary>
        DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }
        public string Owner
        {
            get
            {
                if (_owner == null)
                {
                    return _dao.UserId;
                }
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }
        public ProfileDao(IDao dao)
        {
            _dao = dao;
        }
        /// <summary>
        /// A null owner is ignored, which leaves _owner null so that Owner keeps following the
        /// DAO's UserId.
        /// </summary>
        public ProfileDao(string owner, IDao dao)
        {
            _dao = dao;
            if (owner != null)
            {
                Owner = owner;
            }            
        }

        #region IProfileDao 成员
        public int Insert<T>(ProfileDef<T> profile)
        {
            string owner = Owner;
            // Owner falls back only when _owner is null; this second check also covers an owner
            // explicitly set to an empty string, which would otherwise produce ".SYS_PROFILE".
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder(GetInsertSql(owner));
            // The insert SQL and the parameter list use the same five names in the same order.
            return _dao.ExecuteNonQuery(builder.ToString(), CommandType.Text, this.GetInsertParamList<T>(_dao, profile));
        }

        /// <summary>
        /// Counts rows matching the user and section key. The scalar is converted to decimal,
        /// so a provider may return count(*) as any numeric type.
        /// </summary>
        public bool ExsitProfile<T>(ProfileDef<T> profile)
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("select count(*) ");
            builder.Append(" ");
            builder.Append(" from ");
            builder.Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE").Append(" ");
            // PrimaryKeyConditionSql never returns an empty string, so the WHERE clause is always
            // added and the count covers only the rows for this user and section.
            string pstr = PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(pstr))
            {
                builder.Append(" WHERE ");
                builder.Append(pstr);
            }
            object obj = _dao.ExecuteScalar(builder.ToString(), CommandType.Text, this.GetPrimaryKeyParamList(_dao, profile));
            if (obj != null)
            {
                // A null scalar and a count of zero both give false; for example, one matching row
                // gives 1m, which is greater than 0, so the result is true.
                decimal a = Convert.ToDecimal(obj);
                if (a > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the row that matches profileBase's UserID and Section and returns the affected
        /// row count reported by the DAO.
        /// </summary>
        public int Delete(IProfileBase profileBase)
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("delete");
            builder.Append(" ");
            builder.Append(" from ");
            builder.Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE").Append(" ");
            string pstr = PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(pstr))
            {
                builder.Append(" WHERE ");
                builder.Append(pstr);
            }
            return _dao.ExecuteNonQuery(builder.ToString(), CommandType.Text, GetPrimaryKeyParamList(_dao, profileBase));
        }


        /// <summary>
        /// Returns the first row for userID and section, or null when there is none; the key values
        /// are put into a throwaway ProfileDef that is used only to build the two key parameters.
        /// </summary>
        public ProfileDef<T> QueryProfile<T>(int userID, string section, Converter<string, T> typeConverDelegate)
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder(GetSelectSql(owner));
            string pstr = PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(pstr))
            {
                builder.Append(" WHERE ");
                builder.Append(pstr);
            }
            IProfileBase profilepkInstance = new ProfileDef<T>();
            profilepkInstance.UserID = userID;
            profilepkInstance.Section = section;
            using (IDataReader reader = _dao.ExecuteReader(builder.ToString(), CommandType.Text, GetPrimaryKeyParamList(_dao, profilepkInstance)))
            {
                while (reader.Read())
                {
                    ProfileDef<T> profileInstance = new ProfileDef<T>();
                    profileInstance.TypeConverDelegate = typeConverDelegate;
                    // USERID is read as a double and truncated to int, so a stored 42.0 becomes
                    // 42.
                    profileInstance.UserID = (int)reader.GetDouble(0);

                    profileInstance.Section = reader.GetString(1);
                    profileInstance.IsSerialize = reader.GetBoolean(2);
                    // SERIALIZEMODE is read as a decimal, converted to Int32 and cast to byte
                    // before becoming the enum; for example, 2m becomes 2 and then SerializeModes
                    // value 2.
                    profileInstance.SerializeMode = (SerializeModes)(byte)Convert.ToInt32(reader.GetDecimal(3));
                    // CONTENT is turned into text with ToString and passed to Deserialize with the
                    // mode just read, so SerializeMode and TypeConverDelegate must both be set
                    // before this line.
                    profileInstance.Contents = profileInstance.Deserialize(reader.GetValue(4).ToString(), profileInstance.SerializeMode);
                    // Returning inside the loop means only the first row is used; leaving the
                    // using block disposes the reader.
                    return profileInstance;
                }
            }
            return null;
        }
        /// <summary>
        /// Forwards the profile's key and converter; the result is a new instance built from the
        /// row, not the argument.
        /// </summary>
        public ProfileDef<T> QueryProfile<T>(ProfileDef<T> profile)
        {
            return QueryProfile<T>(profile.UserID, profile.Section, profile.TypeConverDelegate);
        }

        /// <summary>
        /// Lists all sections for one user; an empty list means no rows were found. As in the
        /// single-row query, USERID is read as a double and truncated to int; unlike it, the
        /// returned items have no TypeConverDelegate set.
        /// </summary>
        public List<ProfileDef<T>> QueryProfile<T>(int userID, Converter<string, T> typeConverDelegate)
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder(GetSelectSql(owner));
            // Filters on USERID alone, unlike the shared two-column key condition.
            builder.Append(" WHERE ").AppendFormat(" {0}={1}{0} ", "USERID", Helper.ParameterToken);
            IDaParameter uidParam = _dao.CreateParameter("USERID", DbType.Double, userID);
            List<ProfileDef<T>> resutls = new List<ProfileDef<T>>();
            using (IDataReader reader = _dao.ExecuteReader(builder.ToString(), CommandType.Text, uidParam))
            {
                while (reader.Read())
                {
                    ProfileDef<T> profileInstance = new ProfileDef<T>();
                    profileInstance.UserID = (int)Convert.ToDouble(reader.GetValue(0));

                    profileInstance.Section = reader.GetString(1);
                    profileInstance.IsSerialize = reader.GetBoolean(2);
                    profileInstance.SerializeMode = (SerializeModes)(byte)Convert.ToInt32(reader.GetDecimal(3));
                    profileInstance.Contents = profileInstance.Deserialize(reader.GetValue(4).ToString(), profileInstance.SerializeMode);
                    resutls.Add(profileInstance);
                }
            }
            return resutls;
        }
        public int Update<T>(ProfileDef<T> profile)
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            // The three SET parameters come first and the key parameters follow. With two key
            // parameters the array has 5 slots: ISSERIALIZE, SERIALIZEMODE, CONTENT, USERID,
            // SECTION. This matches the order of the placeholders in the final statement.
            int paramBeforeCondition = 3;
            IDaParameter[] conditionParamters = GetPrimaryKeyParamList(_dao, profile);
            IDaParameter[] paramters = new IDaParameter[paramBeforeCondition + conditionParamters.Length];
            // The boolean is stored as 1 or 0 in a Double parameter, the same encoding Insert
            // uses.
            paramters[0] = _dao.CreateParameter("ISSERIALIZE", DbType.Double, profile.IsSerialize ? 1 : 0);
            paramters[1] = _dao.CreateParameter("SERIALIZEMODE", DbType.Double, Convert.ToInt32(profile.SerializeMode));
            paramters[2] = _dao.CreateParameter("CONTENT", DbType.String, profile.Serialize(profile.Contents, profile.SerializeMode));
            for (int i = 0; i < conditionParamters.Length; i++)
            {
                paramters[paramBeforeCondition + i] = conditionParamters[i];
            }
            StringBuilder builder = new StringBuilder(GetUpdateSql(owner));
            builder.Append(" WHERE ");
            builder.Append(PrimaryKeyConditionSql());
            // Returns the affected row count, which is 0 when no row has this USERID and SECTION.
            return _dao.ExecuteNonQuery(builder.ToString(), CommandType.Text, paramters);
        }
        /// <summary>
        /// 根据用户ID删除
        /// </summary>
        public int DeleteByuserID(int userID)
        {
            // Zero and negative IDs return 0 without touching the database.
            if (userID < 1)
            {
                return 0;
            }
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("delete");
            builder.Append(" ");
            builder.Append(" from ");
            builder.Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE").Append(" ");
            // Removes every section belonging to this user.
            builder.Append(" WHERE ").AppendFormat(" {0}={1}{0} ", "USERID", Helper.ParameterToken);
            IDaParameter uidParam = _dao.CreateParameter("USERID", DbType.Double, userID);
            return _dao.ExecuteNonQuery(builder.ToString(), CommandType.Text, uidParam);
        }
        /// <summary>
        /// 删除全部表中内容
        /// </summary>
        public int DeleteAll()
        {
            string owner = Owner;
            if (string.IsNullOrEmpty(owner))
            {
                owner = _dao.UserId;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("delete");
            builder.Append(" ");
            builder.Append(" from ");
            builder.Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE").Append(" ");
            // With no WHERE clause and no parameters, every row in owner.SYS_PROFILE is removed
            // and the affected count is returned.
            return _dao.ExecuteNonQuery(builder.ToString(), CommandType.Text);
        }
        #endregion

        /// <summary>
        /// Produces INSERT INTO owner.SYS_PROFILE with five columns and five placeholders; each
        /// placeholder is ParameterToken followed by the column name, for example
        /// VALUES(pUSERID,pSECTION,...) where p is the token.
        /// </summary>
        private string GetInsertSql(string owner)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("INSERT INTO ").Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE").Append("(");
            builder.Append("USERID").Append(",");
            builder.Append("SECTION").Append(",");
            builder.Append("ISSERIALIZE").Append(",");
            builder.Append("SERIALIZEMODE").Append(",");
            builder.Append("CONTENT");
            builder.Append(")").Append(" ");
            builder.Append("VALUES").Append("(");
            builder.Append(Helper.ParameterToken).Append("USERID").Append(",");
            builder.Append(Helper.ParameterToken).Append("SECTION").Append(",");
            builder.Append(Helper.ParameterToken).Append("ISSERIALIZE").Append(",");
            builder.Append(Helper.ParameterToken).Append("SERIALIZEMODE").Append(",");
            builder.Append(Helper.ParameterToken).Append("CONTENT");
            builder.Append(")");
            return builder.ToString();
        }
        /// <summary>
        /// 生成插入参数列表
        /// </summary>
        IDaParameter[] GetInsertParamList<T>(IDao dao, ProfileDef<T> profileDef)
        {
            // Names and order match GetInsertSql; UserID and the two small integers are sent as
            // Double, while Section and the serialized Contents are sent as String.
            var parameters = new IDaParameter[]{
                        dao.CreateParameter("USERID", DbType.Double, profileDef.UserID),
                dao.CreateParameter("SECTION", DbType.String, profileDef.Section),
                dao.CreateParameter("ISSERIALIZE", DbType.Double,profileDef.IsSerialize?1:0),
                dao.CreateParameter("SERIALIZEMODE", DbType.Double,Convert.ToInt32(profileDef.SerializeMode)),
                        dao.CreateParameter("CONTENT", DbType.String,profileDef.Serialize(profileDef.Contents,profileDef.SerializeMode))
            };
            return parameters;
        }
        /// <summary>
        /// Builds only the SET part, so callers must append a WHERE clause, as Update does with the
        /// key condition.
        /// </summary>
        private string GetUpdateSql(string owner)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("UPDATE ");
            builder.Append(owner).Append(".").Append("SYS_PROFILE");
            builder.Append(" ").Append("SET").Append(" ");
            builder.AppendFormat(" {0}={1}{0} ", "ISSERIALIZE", Helper.ParameterToken);
            builder.Append(",");
            builder.AppendFormat(" {0}={1}{0} ", "SERIALIZEMODE", Helper.ParameterToken);
            builder.Append(",");
            builder.AppendFormat(" {0}={1}{0}", "CONTENT", Helper.ParameterToken);
            return builder.ToString();
        }

        /// <summary>
        /// 主建判断条件SQL
        /// </summary>
        private string PrimaryKeyConditionSql()
        {
            StringBuilder builder = new StringBuilder();
            // Produces "USERID=pUSERID  AND  SECTION=pSECTION", where p is the parameter token;
            // these names must match those in GetPrimaryKeyParamList.
            builder.AppendFormat("{0}={1}{0}", "USERID", Helper.ParameterToken);
            builder.Append(" ").Append(" AND ").Append(" ");
            builder.AppendFormat("{0}={1}{0}", "SECTION", Helper.ParameterToken);
            return builder.ToString();
        }
        /// <summary>
        /// Always exactly two parameters, USERID then SECTION, in the order they appear in the key
        /// condition.
        /// </summary>
        private IDaParameter[] GetPrimaryKeyParamList(IDao dao, IProfileBase profileBase)
        {
            var parameters = new IDaParameter[]{
                        dao.CreateParameter("USERID", DbType.Double, profileBase.UserID),
                dao.CreateParameter("SECTION", DbType.String, profileBase.Section)
            };
            return parameters;
        }
        /// <summary>
        /// The column order here fixes the reader ordinals 0 to 4 that both reading QueryProfile
        /// overloads use.
        /// </summary>
        private string GetSelectSql(string owner)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select ").Append(" ");
            builder.Append("USERID").Append(",");
            builder.Append("SECTION").Append(",");
            builder.Append("ISSERIALIZE").Append(",");
            builder.Append("SERIALIZEMODE").Append(",");
            builder.Append("CONTENT").Append(" ");
            builder.Append(" from ").Append(" ");
            builder.Append(owner).Append(".");
            builder.Append("SYS_PROFILE");
            return builder.ToString();
        }
    }
}
