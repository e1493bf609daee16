/*
 * Reads and writes rows of a character-notice table. The table name comes from NoticeTableProvider
 * for the NoticeParamType fixed at construction, and so does the name of a second, module-mapping
 * table that some queries join. Each operation builds its SQL text in a StringBuilder with
 * colon-prefixed named placeholders, runs it through an IDao obtained from NoticeTableProvider,
 * and copies every result row field by field into a CharacterNotice; the two binary columns are
 * read in two GetBytes passes. List methods return all matching rows, or an empty list when none
 * match; single-row methods return null when nothing comes back. The private helpers at the end
 * build the parameter arrays, so each placeholder name in the SQL must match a ParameterName
 * there.
 */
using System;
using System.Data;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Text;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// Implements ICharacterNoticeDAO. The only state is the table variant; every method fetches
    /// its own IDao from NoticeTableProvider and opens and disposes its own reader.
    /// </summary>
    public class CharacterNoticeDAO : ICharacterNoticeDAO
    {
        /// <summary>
        /// Decides which physical tables GetTableName and GetTableNameB resolve to; readonly, so it
        /// is set once per instance and never changes afterwards.
        /// </summary>
        private readonly NoticeParamType _paramType;

        /// <summary>
        /// Parameterless form used when no variant is given; it selects the qpt_Runtime variant.
        /// </summary>
        public CharacterNoticeDAO()
        {
            _paramType = NoticeParamType.qpt_Runtime;
        }

        /// <summary>
        /// Lets the caller choose another variant, so the same query code runs against whatever
        /// tables NoticeTableProvider maps that variant to.
        /// </summary>
        public CharacterNoticeDAO(NoticeParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// Name of the notice table itself; every select, insert, update and delete in this class
        /// targets it, including the type subqueries in the navigation methods.
        /// </summary>
        private string GetTableName()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_CharacterNotice, _paramType);
        }

        /// <summary>
        /// Name of the table joined only in GetQueryStr, where its CHARACTERID is matched to cn_id
        /// and its SHOWMODULEID column is filtered on.
        /// </summary>
        private string GetTableNameB()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_CharacterInModule, _paramType);
        }

        #region ICharacterNoticeDAO 成员

        /// <summary>
        /// Returns every notice whose cn_noticetype is 4, the type the per-user navigation methods
        /// also require, for all owners together, oldest cn_createdate first.
        /// </summary>
        public List<CharacterNotice> GetUserAllCharacterNotice()
        {
            // Starts empty and is returned empty when no row matches.
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_noticetype");
            // The type is written into the SQL text as the literal 4; this query binds no
            // parameters.
            sb.Append(" = 4 ");
            sb.Append(" order by ").Append("cn_createdate");

            // Read methods get their DAO from GetCharacterNoticeDAO, while insert, update, delete
            // and order changes use GetDAO.
            IDao userAllCharaterNoticeDao = NoticeTableProvider.GetCharacterNoticeDAO();

            // The using block disposes the reader even when a parse below throws; in that case the
            // method returns nothing and the rows read so far are lost.
            using (IDataReader reader = userAllCharaterNoticeDao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    // The four text fields go through ToString, so a database NULL in any of them
                    // becomes an empty string, not null.
                    CharacterNotice characterNotice = new CharacterNotice
                    {
                        Title = reader["cn_title"].ToString(),
                        Order = reader["cn_order"].ToString(),
                        CreateUserIp = reader["cn_createuserip"].ToString(),
                        Author = reader["cn_author"].ToString()
                    };
                    // int.Parse throws a FormatException when the column text is not a whole
                    // number, which ends the whole read.
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        // The stored integer is cast directly to CharacterNoticeType; C# accepts
                        // the cast even when no enum member has that value.
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        // Convert.ToDateTime parses the column's text form with the current
                        // culture's date rules.
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        // CreateUserID is parsed to an int, while cn_userid below is kept as text.
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // The ordinal is looked up once so both GetBytes calls can address the column
                    // by index.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    // A NULL blob converts to an empty string, so this block is skipped and
                    // Content keeps the value CharacterNotice gives it; a non-null byte array
                    // converts to its type name and passes.
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        // With a null buffer GetBytes copies nothing and returns the field's total
                        // length in bytes. Example: a 300-byte body returns 300, which sizes the
                        // array below.
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        // A zero-length blob returns 0 here, so Content is left unset exactly as
                        // for NULL.
                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            // The second pass copies the whole field from offset 0 into the array
                            // sized by the first pass; the cast to int caps one read at
                            // int.MaxValue bytes.
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    // cn_property follows the same two-pass read as cn_content and likewise stays
                    // unset when NULL or empty.
                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }

                    // Rows are added in reader order, so the ORDER BY clause alone decides the
                    // list order seen by callers.
                    characterNoticeList.Add(characterNotice);
                }
            }
            return characterNoticeList;
        }

        /// <summary>
        /// Returns every notice except those of type 4, sorted by cn_order descending so the
        /// largest order value comes first.
        /// </summary>
        public List<CharacterNotice> GetAllCharacterNotice()
        {
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_noticetype").Append(" <> 4 ");  //用户公告不显示
            sb.Append(" order by ").Append("cn_order").Append(" desc ");
            // Each call asks the provider for a DAO; nothing is cached on the instance between
            // calls.
            IDao allCharacterNoticeDAO = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader reader = allCharacterNoticeDAO.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    // This mapping block matches the one in GetUserAllCharacterNotice field for
                    // field; it is repeated in every read method, so a new column has to be added
                    // to each copy.
                    CharacterNotice characterNotice = new CharacterNotice
                                                        { Title = reader["cn_title"].ToString(), 
                                                        Order = reader["cn_order"].ToString(), 
                                                        CreateUserIp = reader["cn_createuserip"].ToString(), 
                                                        Author = reader["cn_author"].ToString() 
                                                    };

                    // The id and the other numeric and date fields are parsed from their text
                    // form, so a value that does not parse stops this whole list.
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    
                    // Content and property are only assigned when the column holds at least one
                    // byte.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;

                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }

                    // Every row is kept; the query, not this loop, does all the filtering.
                    characterNoticeList.Add(characterNotice);
                }
            }
            return characterNoticeList;
        }

        /// <summary>
        /// Inserts one notice and returns its id. When the caller's ID is zero or less, the next
        /// sequence value is written into characterNotice.ID before the insert, so the caller's
        /// object is changed; an ID above zero is stored as given.
        /// </summary>
        public int InsertCharacterNotice(CharacterNotice characterNotice)
        {
            // One DAO serves the sequence call, the insert and the optional scalar read that
            // follows.
            IDao dao = NoticeTableProvider.GetDAO();

            if (characterNotice.ID <= 0)
            {
                // Example: an ID of 0 and a next sequence value of 57 set ID to 57, which the
                // insert stores and the method returns.
                characterNotice.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_CharacterNotice);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            // The column list, the placeholder list and the array from GetInsertParams follow the
            // same order; keep all three aligned when adding or removing a column.
            sb.Append("(");
            sb.Append("cn_id").Append(",");
            sb.Append("cn_title").Append(",");
            sb.Append("cn_content").Append(",");
            sb.Append("cn_createdate").Append(",");
            sb.Append("cn_author").Append(",");
            sb.Append("cn_noticetype").Append(",");
            sb.Append("cn_createuserid").Append(",");
            sb.Append("cn_createuserip").Append(",");
            sb.Append("cn_order").Append(",");
            sb.Append("cn_editdate").Append(",");
            sb.Append("cn_userid").Append(",");
            sb.Append("cn_property");
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            // Each placeholder is the column name with a colon prefix; GetInsertParams uses the
            // same names without the colon.
            sb.Append(":").Append("cn_id").Append(",");
            sb.Append(":").Append("cn_title").Append(",");
            sb.Append(":").Append("cn_content").Append(",");
            sb.Append(":").Append("cn_createdate").Append(",");
            sb.Append(":").Append("cn_author").Append(",");
            sb.Append(":").Append("cn_noticetype").Append(",");
            sb.Append(":").Append("cn_createuserid").Append(",");
            sb.Append(":").Append("cn_createuserip").Append(",");
            sb.Append(":").Append("cn_order").Append(",");
            sb.Append(":").Append("cn_editdate").Append(",");
            sb.Append(":").Append("cn_userid").Append(",");
            sb.Append(":").Append("cn_property");
            sb.Append(")");


            // Twelve columns, twelve placeholders and twelve parameters go out in one statement.
            dao.ExecuteNonQuery(sb.ToString(), GetInsertParams(dao, characterNotice));

            // Reached only when the sequence call above left ID at zero or below; the current
            // sequence value is then read back and parsed as the returned id.
            if (characterNotice.ID <= 0)
            {
                object id = dao.ExecuteScalar(NoticeTableProvider.GetSqlForCurSeq(NoticeTableType.qt_CharacterNotice));
                return int.Parse(id.ToString());
            }
            // Normal path: the id assigned before the insert, or the one the caller supplied.
            return characterNotice.ID;
        }

        /// <summary>
        /// Returns every notice whose cn_userid equals userId, of any type and with no module
        /// filter, oldest cn_createdate first.
        /// </summary>
        public List<CharacterNotice> GetCharacterNoticeByUserID(string userId)
        {
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();

            //获取动态公告列表
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Unlike the type-4 query above, the user id is bound as a parameter rather than
            // written into the text.
            sb.Append("cn_userid").Append("=");
            sb.Append(":").Append("cn_userid");
            sb.Append(" order by ").Append("cn_createdate");

            IDao userDao = NoticeTableProvider.GetCharacterNoticeDAO();
            // The two-argument GetUserNoticeParam overload supplies the single cn_userid parameter
            // this query needs.
            using (IDataReader reader = userDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetUserNoticeParam(userDao, userId) }))
            {
                while (reader.Read())
                {
                    // Same field mapping as the other read methods.
                    CharacterNotice characterNotice = new CharacterNotice
                    {
                        Title = reader["cn_title"].ToString(),
                        Order = reader["cn_order"].ToString(),
                        CreateUserIp = reader["cn_createuserip"].ToString(),
                        Author = reader["cn_author"].ToString()
                    };
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns are read here exactly as in GetUserAllCharacterNotice.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }

                    // A user with no notices gets an empty list, not null.
                    characterNoticeList.Add(characterNotice);
                }
            }


            return characterNoticeList;
        }

        /// <summary>
        /// Returns one user's notices that apply to window winId: those mapped to that module,
        /// those mapped to -1, and those with no mapping row, oldest cn_createdate first.
        /// </summary>
        public List<CharacterNotice> GetCharacterNoticeByUserIDAndWinID(string userId, int winId)
        {
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();

            // isUser true makes GetQueryStr filter on cn_userid, so the parameters supplied must
            // be cn_userid and SHOWMODULEID.
            string sql = GetQueryStr("cn_createdate", true);

            IDao userDao = NoticeTableProvider.GetCharacterNoticeDAO();
            // The three-argument GetUserNoticeParam overload returns both parameters as one array.
            using (IDaReader reader = userDao.ExecuteReader(sql, GetUserNoticeParam(userDao, userId, winId)))
            {
                while (reader.Read())
                {
                    // select * over the join also returns the module table's columns, but only the
                    // cn_ columns are read into the object.
                    CharacterNotice characterNotice = new CharacterNotice
                    {
                        Title = reader["cn_title"].ToString(),
                        Order = reader["cn_order"].ToString(),
                        CreateUserIp = reader["cn_createuserip"].ToString(),
                        Author = reader["cn_author"].ToString()
                    };

                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read as elsewhere.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;

                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }

                    // Example: a notice with mapping rows for module 7 and for -1 comes back twice
                    // when winId is 7, once for each joined row.
                    characterNoticeList.Add(characterNotice);
                }
            }
            return characterNoticeList;
        }

        /// <summary>
        /// Builds the SQL shared by the two window-filtered list methods: the notice table
        /// left-joined to the module table on cn_id = CHARACTERID, filtered on cn_userid when
        /// isUser is true and on cn_noticetype otherwise, then limited to rows whose SHOWMODULEID
        /// equals the bound window, equals -1, or is null.
        /// </summary>
        private string GetQueryStr(string orderColumn, bool isUser)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ").Append("*");
            sql.Append(" from ").Append(GetTableName());
            // The left outer join keeps notices that have no mapping row; their SHOWMODULEID comes
            // back null, which the last OR branch accepts.
            sql.Append(" left outer join ").Append(GetTableNameB()).Append(" on ");
            sql.Append("cn_id").Append("=");
            sql.Append("CHARACTERID");
            sql.Append(" where ");
            // The branch chosen here decides which parameter the caller must bind alongside
            // SHOWMODULEID.
            if (isUser)
            {
                sql.Append("cn_userid").Append("=").Append(":").Append("cn_userid");
            }
            else
            {
                sql.Append("cn_noticetype").Append("=").Append(":").Append("cn_noticetype");
            }
            sql.Append(" and ");
            // The parentheses group the three OR branches so they are ANDed as a whole with the
            // owner or type condition.
            sql.Append("(");
            sql.Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID");
            sql.Append(" or ");
            // -1 is part of the SQL text, not a bound value, so it always applies whatever winId
            // is.
            sql.Append("SHOWMODULEID").Append("=").Append("-1");
            sql.Append(" or ");
            sql.Append("SHOWMODULEID").Append(" is null ");
            sql.Append(")");
            // orderColumn is appended verbatim; both callers pass a fixed column name.
            sql.Append(" order by ").Append(orderColumn);
            return sql.ToString();
        }



        /// <summary>
        /// Returns notices of the given type that apply to window winId under the same module rule
        /// as GetCharacterNoticeByUserIDAndWinID, ordered by cn_order ascending.
        /// </summary>
        public List<CharacterNotice> GetCharacterNoticeByTypeAndWinID(CharacterNoticeType type, int winId)
        {
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();
            //获取用户动态公告列表
            string sql = GetQueryStr("cn_order", false);

            IDao characterDao = NoticeTableProvider.GetCharacterNoticeDAO();
            // GetNoticeParam's three-argument overload binds the type's integer value and the
            // window id.
            using (IDaReader reader = characterDao.ExecuteReader(sql, GetNoticeParam(characterDao, type, winId)))
            {
                while (reader.Read())
                {
                    // Same field mapping as the other read methods; module-table columns in the
                    // row are ignored.
                    CharacterNotice characterNotice = new CharacterNotice
                    {
                        Title = reader["cn_title"].ToString(),
                        Order = reader["cn_order"].ToString(),
                        CreateUserIp = reader["cn_createuserip"].ToString(),
                        Author = reader["cn_author"].ToString()
                    };

                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns are read by ordinal in two passes, as in the other read
                    // methods.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }


                    // A notice can appear more than once here for the same reason as in
                    // GetCharacterNoticeByUserIDAndWinID.
                    characterNoticeList.Add(characterNotice);
                }
            }
            return characterNoticeList;
        }


        /// <summary>
        /// Returns every notice of one type, oldest cn_createdate first, with no module filter;
        /// type 4 is allowed here, unlike in GetAllCharacterNotice.
        /// </summary>
        public List<CharacterNotice> GetCharacterNoticeByType(CharacterNoticeType type)
        {
            List<CharacterNotice> characterNoticeList = new List<CharacterNotice>();

            //获取用户动态公告列表
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_noticetype").Append("=");
            sb.Append(":").Append("cn_noticetype");
            sb.Append(" order by ").Append("cn_createdate");

            IDao typeDao = NoticeTableProvider.GetCharacterNoticeDAO();
            // The type goes in as its integer value, the same form InsertCharacterNotice stores in
            // cn_noticetype.
            using (IDaReader reader = typeDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeParam(typeDao, type) }))
            {
                while (reader.Read())
                {
                    // Same field mapping as the other read methods.
                    CharacterNotice characterNotice = new CharacterNotice 
                    { 
                        Title = reader["cn_title"].ToString(), 
                        Order = reader["cn_order"].ToString(), 
                        CreateUserIp = reader["cn_createuserip"].ToString(), 
                        Author = reader["cn_author"].ToString() 
                    };
                    
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns are read here as in GetUserAllCharacterNotice.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }

                    // Rows keep the creation-date order of the query.
                    characterNoticeList.Add(characterNotice);
                }
            }
            return characterNoticeList;
        }

        /// <summary>
        /// Changes only cn_order of the row whose cn_id equals noticeId; all other columns stay as
        /// they are.
        /// </summary>
        public void UpdateNoticeOrder(int noticeId, string order)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" update ");
            sb.Append(GetTableName());
            sb.Append(" set ");
            sb.Append("cn_order").Append("=");
            sb.Append(":").Append("cn_order");
            sb.Append(" where ");
            sb.Append("cn_id").Append("=");
            sb.Append(":").Append("cn_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // Both parameters come from CreateParam; their names match the two placeholders in the
            // SQL above.
            IDaParameter[] parameters = new IDaParameter[2];
            parameters[0] = CreateParam(dao, "cn_id", DbType.Int32, noticeId);
            parameters[1] = CreateParam(dao, "cn_order", DbType.String, order);
            dao.ExecuteNonQuery(sb.ToString(), parameters);
        }

        /// <summary>
        /// Overwrites every column of the row whose cn_id equals characterNotice.ID, including the
        /// creation fields, so the object must carry all current values, not only the changed ones.
        /// </summary>
        public void UpdateCharacterNotice(CharacterNotice characterNotice)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" update ");
            sb.Append(GetTableName());
            sb.Append(" set ");
            // cn_id is set to its own value, and :cn_id appears twice, in SET and in WHERE, while
            // GetUpdateParams supplies a single cn_id entry.
            sb.Append("cn_id").Append("=");
            sb.Append(":").Append("cn_id").Append(",");
            sb.Append("cn_title").Append("=");
            sb.Append(":").Append("cn_title").Append(",");
            sb.Append("cn_noticetype").Append("=");
            sb.Append(":").Append("cn_noticetype").Append(",");
            sb.Append("cn_content").Append("=");
            sb.Append(":").Append("cn_content").Append(",");
            sb.Append("cn_createdate").Append("=");
            sb.Append(":").Append("cn_createdate").Append(",");
            sb.Append("cn_editdate").Append("=");
            sb.Append(":").Append("cn_editdate").Append(",");
            sb.Append("cn_createuserid").Append("=");
            sb.Append(":").Append("cn_createuserid").Append(",");
            sb.Append("cn_property").Append("=");
            sb.Append(":").Append("cn_property").Append(",");
            sb.Append("cn_author").Append("=");
            sb.Append(":").Append("cn_author").Append(",");
            sb.Append("cn_createuserip").Append("=");
            sb.Append(":").Append("cn_createuserip").Append(",");
            sb.Append("cn_order").Append("=");
            sb.Append(":").Append("cn_order").Append(",");
            sb.Append("cn_userid").Append("=");
            sb.Append(":").Append("cn_userid");
            sb.Append(" where ");
            sb.Append("cn_id").Append("=");
            sb.Append(":").Append("cn_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // Uses the write DAO from GetDAO, like the insert and delete.
            dao.ExecuteNonQuery(sb.ToString(),GetUpdateParams(dao, characterNotice));
        }

        /// <summary>
        /// Removes the notice row by id; this method does not touch rows in the module table that
        /// point to it.
        /// </summary>
        public void DeleteCharacterNotice(int characterNoticeId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_id").Append("=");
            sb.Append(":").Append("cn_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // GetNoticeIdParam creates its parameter through AppUtils.CurrentContext.Dao, not
            // through the dao that runs the statement.
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId) });
        }

        /// <summary>
        /// Returns the notice with the given id, or null when no row has it.
        /// </summary>
        public CharacterNotice QueryOneCharacterNotice(int characterNoticeId)
        {
            CharacterNotice characterNotice = null;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_id").Append("=");
            sb.Append(":").Append("cn_id");
            // The ORDER BY only matters if more than one row shares the id.
            sb.Append(" order by ").Append("cn_order");
            IDao characterDao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDaReader reader = characterDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId) }))
            {
                // The loop runs once per row, and each row replaces characterNotice, so if several
                // rows shared the id the last one read would be returned.
                while (reader.Read())
                {
                    // A fresh object is built for each row, with the same field mapping as the
                    // list methods.
                    characterNotice = new CharacterNotice 
                    { 
                        Title = reader["cn_title"].ToString(), 
                        Order = reader["cn_order"].ToString(), 
                        CreateUserIp = reader["cn_createuserip"].ToString(), 
                        Author = reader["cn_author"].ToString() 
                    };

                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }
                }
            }

            // Stays null when the reader returned no rows.
            return characterNotice;
        }

        /// <summary>
        /// Returns the notice with the smallest id above characterNoticeId that has the same type,
        /// or null. Example: with ids 10, 12 and 15 all of type 2, starting at 10 gives 12 and
        /// starting at 15 gives null. Starting from a type-4 notice or from an id with no row also
        /// gives null, because the type test or the subquery then matches nothing.
        /// </summary>
        public CharacterNotice GetNextCharacter(int characterNoticeId)
        {
            CharacterNotice characterNotice = null;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from ( select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // The row limit is applied by the outer query, after the inner ORDER BY, so exactly
            // one row comes back: the lowest id greater than the given one.
            sb.Append("cn_id").Append(" > ");
            sb.Append(":").Append("cn_id");
            // The id is used twice: bound as :cn_id for the range test, and written as text into
            // the subquery that looks up the starting notice's type.
            sb.Append(" and CN_NOTICETYPE=(select CN_NOTICETYPE from " + GetTableName() + " where cn_id=" + characterNoticeId + ")");
            sb.Append(" and ");
            sb.Append("cn_noticetype").Append(" <> 4 "); //用户公告不显示
            // Ascending cn_id defines which notice is next; cn_order and creation date play no
            // part.
            sb.Append(" order by ").Append("cn_id").Append(" ) where rownum=1 ");
            
            // Read DAO, as in the other read methods.
            IDao nextDao = NoticeTableProvider.GetCharacterNoticeDAO();

            //下面用老办法实现的查询过程
            using (IDataReader reader = nextDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId) }))
            {
                while (reader.Read())
                {
                    // Text fields are assigned one by one here, but the same columns are mapped as
                    // in the list methods.
                    characterNotice = new CharacterNotice();
                    characterNotice.Title = reader["cn_title"].ToString();
                    characterNotice.Order = reader["cn_order"].ToString();
                    characterNotice.CreateUserIp = reader["cn_createuserip"].ToString();
                    characterNotice.Author = reader["cn_author"].ToString();
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;
                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }
                }
            }

            // Null means there is no later notice of the same type.
            return characterNotice;
        }

        /// <summary>
        /// Mirror of GetNextCharacter: the highest id below characterNoticeId with the same type,
        /// excluding type 4. Example: with ids 10, 12 and 15 of type 2, starting at 15 gives 12 and
        /// starting at 10 gives null.
        /// </summary>
        public CharacterNotice GetPrevCharacter(int characterNoticeId)
        {
            CharacterNotice characterNotice = null;
            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from ( select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Like GetNextCharacter, one row is taken after ordering: the highest id lower than the given one.
            sb.Append("cn_id").Append(" < ");
            sb.Append(":").Append("cn_id");
            // As in GetNextCharacter, the subquery embeds the id as text while the range test
            // binds it.
            sb.Append(" and CN_NOTICETYPE=(select CN_NOTICETYPE from " + GetTableName() + " where cn_id=" + characterNoticeId + ")");
            sb.Append(" and ");
            sb.Append("cn_noticetype").Append(" <> 4 "); //用户公告不显示
            // Descending order puts the nearest lower id first, so the outer rownum=1 picks it.
            sb.Append(" order by ").Append("cn_id").Append(" desc ) where rownum=1 ");

            IDao prevDao = NoticeTableProvider.GetCharacterNoticeDAO();

            //使用一般SQL进行查询
            using (IDataReader reader = prevDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId) }))
            {
                while (reader.Read())
                {
                    // Same mapping as GetNextCharacter.
                    characterNotice = new CharacterNotice();
                    characterNotice.Title = reader["cn_title"].ToString();
                    characterNotice.Order = reader["cn_order"].ToString();
                    characterNotice.CreateUserIp = reader["cn_createuserip"].ToString();
                    characterNotice.Author = reader["cn_author"].ToString();
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;

                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }


                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }
                }
            }

            // Null means there is no earlier notice of the same type.
            return characterNotice;
        }

        /// <summary>
        /// User counterpart of GetNextCharacter: the smallest higher id among type-4 notices whose
        /// cn_userid equals UserID. The subquery must also return 4, so starting from a notice of
        /// another type gives null.
        /// </summary>
        public CharacterNotice GetNextUserCharacter(int characterNoticeId,string UserID)
        {
            CharacterNotice characterNotice = null;

            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from ( select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_id").Append(" > ");
            sb.Append(":").Append("cn_id");
            // The starting notice's type is compared as text-embedded id, exactly as in the
            // non-user navigation methods.
            sb.Append(" and CN_NOTICETYPE=(select CN_NOTICETYPE from " + GetTableName() + " where cn_id=" + characterNoticeId + ")");
            sb.Append(" and ");
            sb.Append("cn_noticetype").Append(" = 4 ");
            sb.Append(" and ");
            sb.Append("cn_userid").Append(" = :").Append("cn_userid").Append(" "); //用户公告UserID一致
            sb.Append(" order by ").Append("cn_id").Append(" ) where rownum=1 ");

            IDao nextDao = NoticeTableProvider.GetCharacterNoticeDAO();

            //下面用老办法实现的查询过程
            using (IDataReader reader = nextDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId), GetUserNoticeParam(nextDao, UserID) }))
            {
                while (reader.Read())
                {
                    // Same mapping as GetNextCharacter.
                    characterNotice = new CharacterNotice();
                    characterNotice.Title = reader["cn_title"].ToString();
                    characterNotice.Order = reader["cn_order"].ToString();
                    characterNotice.CreateUserIp = reader["cn_createuserip"].ToString();
                    characterNotice.Author = reader["cn_author"].ToString();
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;
                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }

                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;
                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }
                }
            }

            // Null means this user has no later type-4 notice.
            return characterNotice;
        }

        /// <summary>
        /// Mirror of GetNextUserCharacter: the highest lower id among the same user's type-4
        /// notices. Example: a user owning type-4 ids 3, 8 and 20, starting at 20, gets 8; starting
        /// at 3, gets null.
        /// </summary>
        public CharacterNotice GetPrevUserCharacter(int characterNoticeId,string UserID)
        {
            CharacterNotice characterNotice = null;
            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from ( select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("cn_id").Append(" < ");
            sb.Append(":").Append("cn_id");
            sb.Append(" and CN_NOTICETYPE=(select CN_NOTICETYPE from " + GetTableName() + " where cn_id=" + characterNoticeId + ")");
            sb.Append(" and ");
            sb.Append("cn_noticetype").Append(" = 4 "); //所有用户公告显示
            sb.Append(" and ");
            sb.Append("cn_userid").Append(" = :").Append("cn_userid").Append(" "); //用户ID一致
            // Descending id order with rownum=1 yields the nearest earlier notice.
            sb.Append(" order by ").Append("cn_id").Append(" desc ) where rownum=1 ");

            IDao prevDao = NoticeTableProvider.GetCharacterNoticeDAO();

            //使用一般SQL进行查询
            using (IDataReader reader = prevDao.ExecuteReader(sb.ToString(), new IDaParameter[] { GetNoticeIdParam("cn_id", characterNoticeId), GetUserNoticeParam(prevDao, UserID) }))
            {
                while (reader.Read())
                {
                    // Same mapping as GetNextCharacter.
                    characterNotice = new CharacterNotice();
                    characterNotice.Title = reader["cn_title"].ToString();
                    characterNotice.Order = reader["cn_order"].ToString();
                    characterNotice.CreateUserIp = reader["cn_createuserip"].ToString();
                    characterNotice.Author = reader["cn_author"].ToString();
                    if (reader["cn_id"] != null)
                    {
                        characterNotice.ID = int.Parse(reader["cn_id"].ToString());
                    }
                    if (reader["cn_noticetype"] != null)
                    {
                        characterNotice.NoticeType = (CharacterNoticeType)int.Parse(reader["cn_noticetype"].ToString());
                    }
                    if (reader["cn_createdate"] != null)
                    {
                        characterNotice.CreateDate = Convert.ToDateTime(reader["cn_createdate"].ToString());
                    }
                    if (reader["cn_editdate"] != null)
                    {
                        characterNotice.EditDate = Convert.ToDateTime(reader["cn_editdate"].ToString());
                    }
                    if (reader["cn_createuserid"] != null)
                    {
                        characterNotice.CreateUserID = int.Parse(reader["cn_createuserid"].ToString());
                    }
                    if (reader["cn_userid"] != null)
                    {
                        characterNotice.UserID = reader["cn_userid"].ToString();
                    }
                    // Binary columns use the same two-pass GetBytes read.
                    int contentOrdinal = reader.GetOrdinal("cn_content");
                    if (!string.IsNullOrEmpty(reader["cn_content"].ToString()) && reader["cn_content"].ToString().Length > 0)
                    {
                        long contentLength;
                        Byte[] content = null;

                        contentLength = reader.GetBytes(contentOrdinal, 0, content, 0, 1);

                        if (contentLength >= 1)
                        {
                            content = new byte[contentLength];
                            reader.GetBytes(contentOrdinal, 0, content, 0, (int)contentLength);
                            characterNotice.Content = content;
                        }
                    }


                    int propertyOrdinal = reader.GetOrdinal("cn_property");
                    if (!string.IsNullOrEmpty(reader["cn_property"].ToString()) && reader["cn_property"].ToString().Length > 0)
                    {
                        long propertyLength;
                        Byte[] property = null;

                        propertyLength = reader.GetBytes(propertyOrdinal, 0, property, 0, 1);

                        if (propertyLength >= 1)
                        {
                            property = new byte[propertyLength];
                            reader.GetBytes(propertyOrdinal, 0, property, 0, (int)propertyLength);
                            characterNotice.Property = property;
                        }
                    }
                }
            }

            // Null means this user has no earlier type-4 notice.
            return characterNotice;
        }

        #endregion
        #region 私有

        /// <summary>
        /// Builds the twelve insert parameters from the notice, in the same order as the column
        /// list in InsertCharacterNotice; ParameterName carries no colon, which appears only in the
        /// SQL text.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, CharacterNotice characterNotice)
        {
            IDaParameter paramId = dao.CreateParameter();
            paramId.DbType = DbType.Int32;
            paramId.ParameterName = "cn_id";
            // By the time this runs, InsertCharacterNotice has already replaced a non-positive ID
            // when the sequence gave one.
            paramId.Value = characterNotice.ID;

            IDaParameter paramTitle = dao.CreateParameter();
            paramTitle.DbType = DbType.String;
            paramTitle.ParameterName = "cn_title";
            paramTitle.Value = characterNotice.Title;

            IDaParameter paramContent = dao.CreateParameter();
            // Content is bound as Binary, the counterpart of the two-pass GetBytes read.
            paramContent.DbType = DbType.Binary;
            paramContent.ParameterName = "cn_content";
            paramContent.Value = characterNotice.Content;

            IDaParameter paramCreateDate = dao.CreateParameter();
            paramCreateDate.DbType = DbType.DateTime;
            paramCreateDate.ParameterName = "cn_createdate";
            paramCreateDate.Value = characterNotice.CreateDate;

            IDaParameter paramAuthor = dao.CreateParameter();
            paramAuthor.DbType = DbType.String;
            paramAuthor.ParameterName = "cn_author";
            paramAuthor.Value = characterNotice.Author;

            IDaParameter paramNoticeType = dao.CreateParameter();
            paramNoticeType.DbType = DbType.Int32;
            paramNoticeType.ParameterName = "cn_noticetype";
            // The enum is stored as its integer value; the read methods cast it back.
            paramNoticeType.Value = Convert.ToInt32(characterNotice.NoticeType);

            IDaParameter paramCreateUserId = dao.CreateParameter();
            paramCreateUserId.DbType = DbType.Int32;
            paramCreateUserId.ParameterName = "cn_createuserid";
            paramCreateUserId.Value = characterNotice.CreateUserID;

            IDaParameter paramCreateUserIp = dao.CreateParameter();
            paramCreateUserIp.DbType = DbType.String;
            paramCreateUserIp.ParameterName = "cn_createuserip";
            paramCreateUserIp.Value = characterNotice.CreateUserIp;

            IDaParameter paramOrder = dao.CreateParameter();
            paramOrder.DbType = DbType.String;
            paramOrder.ParameterName = "cn_order";
            paramOrder.Value = characterNotice.Order;

            IDaParameter paramEditDate = dao.CreateParameter();
            paramEditDate.DbType = DbType.DateTime;
            paramEditDate.ParameterName = "cn_editdate";
            paramEditDate.Value = characterNotice.EditDate;

            IDaParameter paramUserID = dao.CreateParameter();
            paramUserID.DbType = DbType.String;
            paramUserID.ParameterName = "cn_userid";
            paramUserID.Value = characterNotice.UserID;

            IDaParameter paramProperty = dao.CreateParameter();
            // Property is also bound as Binary.
            paramProperty.DbType = DbType.Binary;
            paramProperty.ParameterName = "cn_property";
            paramProperty.Value = characterNotice.Property;

            // The array order must match InsertCharacterNotice's column list.
            return new IDaParameter[] 
                {
                     paramId,
                    paramTitle,
                    paramContent,   
                    paramCreateDate,   
                    paramAuthor,   
                    paramNoticeType,   
                    paramCreateUserId,  
                    paramCreateUserIp,  
                    paramOrder,
                    paramEditDate,
                    paramUserID,
                    paramProperty
                };
        }

        /// <summary>
        /// Generic builder for one parameter of any type and name; in this class only
        /// UpdateNoticeOrder uses it.
        /// </summary>
        private static IDaParameter CreateParam(IDao dao, string pName, DbType pType, object pValue)
        {
            IDaParameter parameter = dao.CreateParameter();
            parameter.DbType = pType;
            parameter.ParameterName = pName;
            parameter.Value = pValue;
            return parameter;
        }

        /// <summary>
        /// Single-parameter form used by GetCharacterNoticeByType; it binds the enum's integer
        /// value under the cn_noticetype name.
        /// </summary>
        private IDaParameter GetNoticeParam(IDao dao, CharacterNoticeType type)
        {
            IDaParameter noticeParam = dao.CreateParameter();
            noticeParam.DbType = DbType.String;
            noticeParam.ParameterName = "cn_noticetype";
            noticeParam.Value = Convert.ToInt32(type);
            return noticeParam;
        }

        /// <summary>
        /// 获取用户ID查询的参数
        /// </summary>
        private IDaParameter GetUserNoticeParam(IDao dao, string UserID)
        {
            // Used by GetCharacterNoticeByUserID and both per-user navigation methods; the name
            // cn_userid must match their placeholder.
            IDaParameter userIDParam = dao.CreateParameter();
            userIDParam.DbType = DbType.String;
            userIDParam.ParameterName = "cn_userid";
            userIDParam.Value = UserID;
            return userIDParam;
        }

        /// <summary>
        /// Overload for GetQueryStr with isUser true: cn_userid plus the window id under
        /// SHOWMODULEID, made with the DAO's three-argument CreateParameter.
        /// </summary>
        private IDaParameter[] GetUserNoticeParam(IDao dao, string userId, int winId)
        {
            return new IDaParameter[]
                {
                    dao.CreateParameter("cn_userid", DbType.String, userId),
                    dao.CreateParameter("SHOWMODULEID", DbType.Int32, winId)
                };
        }

        /// <summary>
        /// Counterpart for GetQueryStr with isUser false: the type's integer under cn_noticetype
        /// plus the window id.
        /// </summary>
        private IDaParameter[] GetNoticeParam(IDao dao, CharacterNoticeType type, int winId)
        {
            return new IDaParameter[]
                {
                    dao.CreateParameter("cn_noticetype", DbType.String, Convert.ToInt32(type)),
                    dao.CreateParameter("SHOWMODULEID", DbType.Int32, winId)
                };
        }

        /// <summary>
        /// Builds the twelve update parameters, one per column named in UpdateCharacterNotice's
        /// SQL, collects them in a list and returns an array; there is one cn_id entry although the
        /// SQL names :cn_id twice.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, CharacterNotice characterNotice)
        {
            List<IDaParameter> paramList = new List<IDaParameter>();

            IDaParameter paramId = dao.CreateParameter();
            paramId.DbType = DbType.Int32;
            paramId.ParameterName = "cn_id";
            paramId.Value = characterNotice.ID;
            paramList.Add(paramId);

            IDaParameter paramTitle = dao.CreateParameter();
            paramTitle.DbType = DbType.String;
            paramTitle.ParameterName = "cn_title";
            paramTitle.Value = characterNotice.Title;
            paramList.Add(paramTitle);

            IDaParameter paramNoticeType = dao.CreateParameter();
            paramNoticeType.DbType = DbType.Int32;
            paramNoticeType.ParameterName = "cn_noticetype";
            paramNoticeType.Value = Convert.ToInt32(characterNotice.NoticeType);
            paramList.Add(paramNoticeType);

            IDaParameter paramContent = dao.CreateParameter();
            paramContent.DbType = DbType.Binary;
            paramContent.ParameterName = "cn_content";
            paramContent.Value = characterNotice.Content;
            paramList.Add(paramContent);

            IDaParameter paramCreateDate = dao.CreateParameter();
            paramCreateDate.DbType = DbType.DateTime;
            paramCreateDate.ParameterName = "cn_createdate";
            paramCreateDate.Value = characterNotice.CreateDate;
            paramList.Add(paramCreateDate);

            IDaParameter paramEditDate = dao.CreateParameter();
            paramEditDate.DbType = DbType.DateTime;
            paramEditDate.ParameterName = "cn_editdate";
            paramEditDate.Value = characterNotice.EditDate;
            paramList.Add(paramEditDate);

            IDaParameter paramCreateUserId = dao.CreateParameter();
            paramCreateUserId.DbType = DbType.Int32;
            paramCreateUserId.ParameterName = "cn_createuserid";
            paramCreateUserId.Value = characterNotice.CreateUserID;
            paramList.Add(paramCreateUserId);

            IDaParameter paramCreateUserIp = dao.CreateParameter();
            paramCreateUserIp.DbType = DbType.String;
            paramCreateUserIp.ParameterName = "cn_createuserip";
            paramCreateUserIp.Value = characterNotice.CreateUserIp;
            paramList.Add(paramCreateUserIp);

            IDaParameter paramProperty = dao.CreateParameter();
            paramProperty.DbType = DbType.Binary;
            paramProperty.ParameterName = "cn_property";
            paramProperty.Value = characterNotice.Property;
            paramList.Add(paramProperty);

            IDaParameter paramAuthor = dao.CreateParameter();
            paramAuthor.DbType = DbType.String;
            paramAuthor.ParameterName = "cn_author";
            paramAuthor.Value = characterNotice.Author;
            paramList.Add(paramAuthor);

            IDaParameter paramUserID = dao.CreateParameter();
            paramUserID.DbType = DbType.String;
            paramUserID.ParameterName = "cn_userid";
            paramUserID.Value = characterNotice.UserID;
            paramList.Add(paramUserID);

            IDaParameter paramOrder = dao.CreateParameter();
            paramOrder.DbType = DbType.String;
            paramOrder.ParameterName = "cn_order";
            paramOrder.Value = characterNotice.Order;
            paramList.Add(paramOrder);

            // ToArray gives ExecuteNonQuery a fixed-size array in the order the entries were
            // added.
            return paramList.ToArray();
        }

        /// <summary>
        /// Public and static, so it needs no instance; it creates the parameter through
        /// AppUtils.CurrentContext.Dao under the name the caller passes. Every id-based lookup,
        /// delete and navigation query here calls it with cn_id.
        /// </summary>
        public static IDaParameter GetNoticeIdParam(string fieldName, int characterNoticeId)
        {
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = characterNoticeId;

            return param;
        }
        #endregion
    }
}
