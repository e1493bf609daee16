/*
 * Stores ProfileInfo rows in the SYS_PROFILE table under an owner schema, building each SQL
 * statement as text from SectionConst column names and binding values through IDao parameters
 * whose names equal those columns. Every public method resolves the owner (set explicitly, or else
 * the DAO's user ID), assembles its statement with the private builders at the bottom, and runs it
 * on the DAO of the current application context. Rows are keyed by USERID plus SECTION:
 * PrimaryKeyConditionSql and GetPrimaryKeyParamList supply that filter together, and GetSelectSql
 * sets the column order the readers rely on.
 */
namespace CaltaFen.ROL.Profile {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using CaltaFen.Framework.Asm;
    using CaltaFen.Library.DAO;
    using CaltaFen.Nep;
    using CaltaFen.Nep.DA;

    public class ProfileInfoProviderDB : IProfileInfoProvider {
        /// <summary>
        /// Explicit schema name; null means the Owner getter reports the DAO's user ID instead.
        /// </summary>
        private string _owner;

        /// <summary>
        /// DAO
        /// </summary>
        private IDao Dao {
            // Read from the current application context on each access, so one provider instance
            // follows whatever context is current at call time.
            get {
                return CaltaFen.Nep.AppUtils.CurrentContext.Dao;
            }
        }

        /// <summary>
        /// 帮助类
        /// </summary>
        private DatabaseHelper Helper {
            // A new DatabaseHelper is built on every access; its ParameterToken is the prefix
            // placed before each parameter name in the SQL text.
            get {
                return new DatabaseHelper(CaltaFen.Nep.AppUtils.CurrentContext);
            }
        }

        public string Owner {
            get {
                // Only null triggers this fallback; an empty string is returned as is, which is
                // why each method below repeats the fallback with IsNullOrEmpty. For example,
                // Owner = "" makes Insert use Dao.UserId.
                if (_owner == null) {
                    return this.Dao.UserId;
                }

                return _owner;
            }
            set {
                this._owner = value;
            }
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public int Insert(ProfileInfo profile) {
            string owner = this.Owner;

            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            // Placeholders in GetInsertSql and values in GetInsertParamList share one column order
            // and the same names, so the five parameters line up whether the driver binds by name
            // or by position; the returned int is the DAO's affected-row count.
            StringBuilder sb = new StringBuilder(this.GetInsertSql(owner));
            return this.Dao.ExecuteNonQuery(sb.ToString(), 0, this.GetInsertParamList(this.Dao, profile));
        }

        /// <summary>
        /// 数据是否存在
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public bool ExsitProfile(ProfileInfo profile) {
            string owner = this.Owner;
            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("select count(*) ").Append(SqlLexicon.SPACE)
                .Append(SqlLexicon.FROM).Append(SqlLexicon.SPACE)
                .Append(owner).Append(Db.Token.DOT)
                .Append(SectionConst.PROFILE)
                .Append(SqlLexicon.SPACE)
                ;


            // PrimaryKeyConditionSql always returns a non-empty USERID-and-SECTION filter, so the
            // WHERE branch is always taken here and in Delete and QueryProfile.
            string keyWhere = this.PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(keyWhere)) {
                sb.Append(SqlLexicon.WHERE);
                sb.Append(keyWhere);
            }

            object count = this.Dao.ExecuteScalar(sb.ToString(), 0, this.GetPrimaryKeyParamList(this.Dao, profile));

            // The scalar type of count(*) depends on the database driver, so it goes through
            // Convert.ToDecimal; a null result counts as not found.
            if (count != null && Convert.ToDecimal(count) > 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="profileBase"></param>
        /// <returns></returns>
        public int Delete(IProfileBase profileBase) {
            string owner = this.Owner;
            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.DELETE).Append(SqlLexicon.SPACE)
               .Append(SqlLexicon.FROM).Append(SqlLexicon.SPACE)
               .Append(owner).Append(Db.Token.DOT)
               .Append(SectionConst.PROFILE)
               .Append(SqlLexicon.SPACE)
                ;

            string keyWhere = this.PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(keyWhere)) {
                sb.Append(SqlLexicon.WHERE);
                sb.Append(keyWhere);
            }

            // Only UserID and Section of profileBase are bound, so any IProfileBase, including a
            // ProfileDef<T>, can identify the row to delete.
            return this.Dao.ExecuteNonQuery(sb.ToString(), 0, this.GetPrimaryKeyParamList(this.Dao, profileBase));
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public ProfileInfo QueryProfile(int userID, string section) {
            string owner = this.Owner;

            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder(this.GetSelectSql(owner));
            string keyWhere = this.PrimaryKeyConditionSql();
            if (!string.IsNullOrEmpty(keyWhere)) {
                sb.Append(SqlLexicon.WHERE);
                sb.Append(keyWhere);
            }

            // pf first carries the key values used to build the parameters, then is overwritten
            // with the row's columns.
            ProfileInfo pf = new ProfileInfo();
            pf.UserID = userID;
            pf.Section = section;


            IDaParameter[] paramArray = this.GetPrimaryKeyParamList(this.Dao, pf);

            using (IDataReader reader = this.Dao.ExecuteReader(sb.ToString(), 0, paramArray)) {
                // Only the first row is read and returned; any further row with the same key is
                // ignored, and no row gives null.
                while (reader.Read()) {
                    // Ordinals 0 to 4 follow GetSelectSql(owner): USERID is read as a double, and
                    // SERIALIZEMODE as a decimal narrowed through int and byte to the enum, so 4
                    // becomes SerializeModes.JavaScriptSerializer.
                    pf.UserID = (int)reader.GetDouble(0);
                    pf.Section = reader.GetString(1);
                    pf.IsSerialize = reader.GetBoolean(2);
                    pf.SerializeMode = (SerializeModes)(byte)Convert.ToInt32(reader.GetDecimal(3));
                    // GetValue(...).ToString() turns a database null into an empty string rather
                    // than throwing, and Deserialize later maps that empty string to default(T).
                    pf.Value = reader.GetValue(4).ToString();

                    return pf;
                }
            }

            return null;
        }

        public ProfileInfo QueryProfile(ProfileInfo profile) {
            // Delegates to the key-based overload; only UserID and Section of the argument are
            // used.
            return this.QueryProfile(profile.UserID, profile.Section);
        }

        /// <summary>
        /// Being an iterator, this method runs no SQL until the result is enumerated, and the
        /// reader stays open on the current context's DAO until enumeration finishes or the
        /// enumerator is disposed.
        /// </summary>
        public IEnumerable<ProfileInfo> QueryProfile(int userID) {
            string owner = this.Owner;

            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder(this.GetSelectSql(owner));
            // The format yields " USERID=<token>USERID ", matching the name of the single
            // parameter created below.
            sb.Append(SqlLexicon.WHERE)
                .AppendFormat(" {0}={1}{0} ", SectionConst.PROFILE_USERID, Helper.ParameterToken)
                ;

            ProfileInfo pfb = new ProfileInfo();
            pfb.UserID = userID;

            IDaParameter param = this.Dao.CreateParameter(SectionConst.PROFILE_USERID, DbType.Double, userID);

            using (IDataReader reader = this.Dao.ExecuteReader(sb.ToString(), 0, param)) {
                while (reader.Read()) {
                    ProfileInfo pf = new ProfileInfo();
                    pf.UserID = (int)reader.GetDouble(0);
                    pf.Section = reader.GetString(1);
                    pf.IsSerialize = reader.GetBoolean(2);
                    pf.SerializeMode = (SerializeModes)(byte)Convert.ToInt32(reader.GetDecimal(3));
                    pf.Value = reader.GetValue(4).ToString();

                    yield return pf;
                }
            }

            yield break;
        }


        public Dictionary<string, object> QueryProfiles(int userid, IList<string> sections) {
            // A null or empty list returns null rather than an empty dictionary, and runs no
            // query.
            if (null == sections || sections.Count < 1) {
                return null;
            }

            Dictionary<string, object> profiles = new Dictionary<string, object>();
            StringBuilder stringBuilder;

            List<string> selectFields = new List<string>();
            selectFields.Add(SectionConst.PROFILE_SECTION);
            selectFields.Add(SectionConst.PROFILE_CONTENT);

            // This overload qualifies the table with the owner schema, like the other statements
            // in this class.
            stringBuilder = new StringBuilder(this.GetSelectSql(selectFields));
            // userid is written into the SQL text as a literal, while each section goes through
            // its own parameter.
            stringBuilder.Append(SqlLexicon.SPACE).Append("WHERE").Append(SqlLexicon.SPACE).Append(SectionConst.PROFILE_USERID)
                   .Append(Db.Symbol.EQUAL_TO).Append(userid.ToString()).Append(SqlLexicon.SPACE).Append(SqlLexicon.AND).Append(SqlLexicon.SPACE).Append(SectionConst.PROFILE_SECTION).Append(SqlLexicon.SPACE).Append("in").Append(" (");
            List<IDaParameter> sectionParams = new List<IDaParameter>();
            foreach (string tmp in sections) {
                // Parameter names are numbered by list position: two sections give SECTION0 and
                // SECTION1, so the IN list becomes (<token>SECTION0,<token>SECTION1) once the
                // trailing comma is removed below.
                string paramName = SectionConst.PROFILE_SECTION + sectionParams.Count;
                stringBuilder.Append(Helper.ParameterToken).Append(paramName).Append(Db.Symbol.COMMA);
                sectionParams.Add(this.Dao.CreateParameter(paramName, DbType.String, tmp));
            }
            // Drops the comma after the last placeholder; the early return above guarantees that
            // at least one placeholder was appended.
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            stringBuilder.Append(") ");

            using (IDataReader sectionReader = this.Dao.ExecuteReader(stringBuilder.ToString(), 0, sectionParams.ToArray())) {

                while (sectionReader.Read()) {
                    // Rows whose SECTION is database null are skipped.
                    string sectionKey = sectionReader[0] is System.DBNull ? null : sectionReader[0].ToString();

                    // The content is kept as the raw reader value, not deserialized, so a database
                    // null arrives as DBNull.
                    object sectionValue = sectionReader[1];
                    if (sectionKey != null) {
                        // Dictionary.Add throws ArgumentException if two returned rows share the
                        // same section.
                        profiles.Add(sectionKey, sectionValue);
                    }
                }
            }

            return profiles;

        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public int Update(ProfileInfo profile) {
            string owner = this.Owner;
            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            // The three SET values come first and the two key values after, matching the order of
            // placeholders in GetUpdateSql followed by PrimaryKeyConditionSql.
            int paramCount = 3;

            IDaParameter[] paramArray = this.GetPrimaryKeyParamList(this.Dao, profile);

            IDaParameter[] updateParamArray = new IDaParameter[paramCount + paramArray.Length];
            // Booleans are stored as 1 or 0 and the mode as its numeric enum value, the same
            // encoding that GetInsertParamList uses.
            updateParamArray[0] = this.Dao.CreateParameter(SectionConst.PROFILE_ISSERIALIZE, DbType.Double, profile.IsSerialize ? 1 : 0);
            updateParamArray[1] = this.Dao.CreateParameter(SectionConst.PROFILE_SERIALIZEMODE, DbType.Double, Convert.ToInt32(profile.SerializeMode));
            updateParamArray[2] = this.Dao.CreateParameter(SectionConst.PROFILE_CONTENT, DbType.String, profile.Value);

            for (int i = 0; i < paramArray.Length; i++) {
                updateParamArray[i + paramCount] = paramArray[i];
            }

            StringBuilder stringBuilder = new StringBuilder(this.GetUpdateSql(owner));
            stringBuilder.Append(SqlLexicon.WHERE);
            // Unlike the other methods, this appends WHERE without checking the condition, which
            // is never empty.
            stringBuilder.Append(this.PrimaryKeyConditionSql());

            return this.Dao.ExecuteNonQuery(stringBuilder.ToString(), 0, updateParamArray);
        }

        /// <summary>
        /// 通过userId删除
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DeleteByuserID(int userID) {

            // User IDs below 1 are rejected: for example, 0 returns 0 without touching the
            // database.
            if (userID < 1) {
                return 0;
            }

            string owner = this.Owner;

            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.DELETE).Append(SqlLexicon.SPACE)
               .Append(SqlLexicon.FROM).Append(SqlLexicon.SPACE)
               .Append(owner).Append(Db.Token.DOT)
               .Append(SectionConst.PROFILE)
               .Append(SqlLexicon.SPACE);

            // Same filter text as QueryProfile(int) builds, bound to a single USERID parameter.
            sb.Append(SqlLexicon.WHERE)
               .AppendFormat(" {0}={1}{0} "
                  , SectionConst.PROFILE_USERID
                  , new DatabaseHelper(CaltaFen.Nep.AppUtils.CurrentContext).ParameterToken);
            IDaParameter paramDef = this.Dao.CreateParameter(SectionConst.PROFILE_USERID, DbType.Double, userID);

            return this.Dao.ExecuteNonQuery(sb.ToString(), 0, paramDef);
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        /// <returns></returns>
        public int DeleteAll() {
            string owner = this.Owner;

            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.DELETE).Append(SqlLexicon.SPACE)
               .Append(SqlLexicon.FROM).Append(SqlLexicon.SPACE)
               .Append(owner).Append(Db.Token.DOT)
               .Append(SectionConst.PROFILE)
               .Append(SqlLexicon.SPACE);

            // No WHERE clause: every row in the owner's SYS_PROFILE table is removed, and the
            // affected-row count is returned.
            return this.Dao.ExecuteNonQuery(sb.ToString(), 0);
        }


        #region 生成Sql语句
        /// <summary>
        /// Produces INSERT INTO
        /// &lt;owner&gt;.SYS_PROFILE(USERID,SECTION,ISSERIALIZE,SERIALIZEMODE,CONTENT) VALUES(...)
        /// with one placeholder per column, each named after its column.
        /// </summary>
        private string GetInsertSql(string owner) {
            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.INSERT_INTO)
                .Append(SqlLexicon.SPACE);

            sb.Append(owner).Append(Db.Token.DOT);

            sb.Append(SectionConst.PROFILE)
                .Append(Db.Symbol.LEFT_SMALL_BRACKET);

            sb.Append(SectionConst.PROFILE_USERID).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_SECTION).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_ISSERIALIZE).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_SERIALIZEMODE).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_CONTENT);
            sb.Append(Db.Symbol.RIGHT_SMALL_BRACKET);
            sb.Append(SqlLexicon.SPACE);

            sb.Append(SqlLexicon.VALUES)
                .Append(Db.Symbol.LEFT_SMALL_BRACKET);
            sb.Append(Helper.ParameterToken).Append(SectionConst.PROFILE_USERID).Append(Db.Symbol.COMMA);
            sb.Append(Helper.ParameterToken).Append(SectionConst.PROFILE_SECTION).Append(Db.Symbol.COMMA);
            sb.Append(Helper.ParameterToken).Append(SectionConst.PROFILE_ISSERIALIZE).Append(Db.Symbol.COMMA);
            sb.Append(Helper.ParameterToken).Append(SectionConst.PROFILE_SERIALIZEMODE).Append(Db.Symbol.COMMA);
            sb.Append(Helper.ParameterToken).Append(SectionConst.PROFILE_CONTENT);
            sb.Append(Db.Symbol.RIGHT_SMALL_BRACKET);


            return sb.ToString();
        }

        /// <summary>
        /// The array order and names must stay in step with GetInsertSql; UserID is bound as
        /// Double, as in every other method of this class.
        /// </summary>
        private IDaParameter[] GetInsertParamList(IDao dao, ProfileInfo profileDef) {

            int paramCount = 5;

            IDaParameter[] paramArray = new IDaParameter[paramCount];
            paramArray[0] = dao.CreateParameter(SectionConst.PROFILE_USERID, DbType.Double, profileDef.UserID);
            paramArray[1] = dao.CreateParameter(SectionConst.PROFILE_SECTION, DbType.String, profileDef.Section);
            paramArray[2] = dao.CreateParameter(SectionConst.PROFILE_ISSERIALIZE, DbType.Double, profileDef.IsSerialize ? 1 : 0);
            paramArray[3] = dao.CreateParameter(SectionConst.PROFILE_SERIALIZEMODE, DbType.Double, Convert.ToInt32(profileDef.SerializeMode));
            paramArray[4] = dao.CreateParameter(SectionConst.PROFILE_CONTENT, DbType.String, profileDef.Value);

            return paramArray;
        }

        /// <summary>
        /// Builds the SET list for ISSERIALIZE, SERIALIZEMODE and CONTENT with no WHERE clause;
        /// Update appends the key filter after it.
        /// </summary>
        private string GetUpdateSql(string owner) {
            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.UPDATE)
                .Append(owner).Append(Db.Token.DOT)
                .Append(SectionConst.PROFILE)
                .Append(SqlLexicon.SPACE)
                .Append(SqlLexicon.SET)
                .Append(SqlLexicon.SPACE);
            sb.AppendFormat(" {0}={1}{0} ", SectionConst.PROFILE_ISSERIALIZE, Helper.ParameterToken);
            sb.Append(Db.Symbol.COMMA);
            sb.AppendFormat(" {0}={1}{0} ", SectionConst.PROFILE_SERIALIZEMODE, Helper.ParameterToken);
            sb.Append(Db.Symbol.COMMA);
            sb.AppendFormat(" {0}={1}{0}", SectionConst.PROFILE_CONTENT, Helper.ParameterToken);

            return sb.ToString();
        }

        /// <summary>
        /// Returns USERID=&lt;token&gt;USERID AND SECTION=&lt;token&gt;SECTION; it must be paired
        /// with GetPrimaryKeyParamList, whose parameter names match.
        /// </summary>
        private string PrimaryKeyConditionSql() {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}={1}{0}", SectionConst.PROFILE_USERID, Helper.ParameterToken);
            sb.Append(SqlLexicon.SPACE).Append(SqlLexicon.AND).Append(SqlLexicon.SPACE);
            sb.AppendFormat("{0}={1}{0}", SectionConst.PROFILE_SECTION, Helper.ParameterToken);

            return sb.ToString();
        }

        /// <summary>
        /// Two parameters in the order of PrimaryKeyConditionSql; only the key fields of
        /// profileBase are read.
        /// </summary>
        private IDaParameter[] GetPrimaryKeyParamList(IDao dao, IProfileBase profileBase) {

            IDaParameter[] paramArray = new IDaParameter[2];
            paramArray[0] = dao.CreateParameter(SectionConst.PROFILE_USERID, DbType.Double, profileBase.UserID);
            paramArray[1] = dao.CreateParameter(SectionConst.PROFILE_SECTION, DbType.String, profileBase.Section);

            return paramArray;
        }

        /// <summary>
        /// The column order here sets the reader ordinals 0 to 4 used by both QueryProfile
        /// overloads; reordering it breaks their typed GetDouble, GetString, GetBoolean and
        /// GetDecimal reads.
        /// </summary>
        private string GetSelectSql(string owner) {
            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.SELECT)
                .Append(SqlLexicon.SPACE);

            sb.Append(SectionConst.PROFILE_USERID).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_SECTION).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_ISSERIALIZE).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_SERIALIZEMODE).Append(Db.Symbol.COMMA);
            sb.Append(SectionConst.PROFILE_CONTENT).Append(" ");

            sb.Append(SqlLexicon.FROM)
                .Append(SqlLexicon.SPACE);

            sb.Append(owner).Append(Db.Token.DOT);
            sb.Append(SectionConst.PROFILE);

            return sb.ToString();
        }

        /// <summary>
        /// Returns null for a null or empty field list; otherwise it joins the fields with commas
        /// and resolves the owner itself, since this overload receives none.
        /// </summary>
        private string GetSelectSql(List<string> selectFields) {
            if (null == selectFields || selectFields.Count < 1) {
                return null;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(SqlLexicon.SELECT).Append(SqlLexicon.SPACE);

            foreach (string f in selectFields) {
                sb.Append(f).Append(Db.Symbol.COMMA);
            }
            sb.Remove(sb.Length - 1, 1);

            string owner = this.Owner;
            if (string.IsNullOrEmpty(owner)) {
                owner = this.Dao.UserId;
            }

            sb.Append(SqlLexicon.FROM).Append(SqlLexicon.SPACE).Append(owner).Append(Db.Token.DOT).Append(SectionConst.PROFILE);

            return sb.ToString();
        }
        #endregion


    }
}
