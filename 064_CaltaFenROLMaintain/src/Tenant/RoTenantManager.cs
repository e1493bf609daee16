/*
 * Reads and writes tenants in RO_TENANT and applications to join a tenant in RO_TENANTAPPLICATION
 * through DaoQuery, with all values passed as named parameters. Each table has one column list,
 * one row reader and one parameter builder, shared by its insert, update and queries, so the three
 * must change together. ReadTenant is also used by the tenant group manager to read the tenants of
 * a group. Application lookups all pass through Applications, which orders by creation time, so
 * single-result lookups return the oldest match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    /// 租户与加入租户的申请（IRoTenantManager 的服务端）：表 RO_TENANT、RO_TENANTAPPLICATION。
    /// 租户管理员的用户 id 以逗号分隔存于一列。表名、列名为此处所定。
    /// </summary>
    public class RoTenantManager : IRoTenantManager
    {
        /// <summary>
        /// Column order here is the order of the value placeholders in InsertTenant's insert
        /// statement.
        /// </summary>
        private const string TenantColumns = "TN_ID, TN_CODE, TN_TITLE, TN_URL, TN_PUBLICKEY, TN_PRIVATEKEY, TN_ADMINPASSWORD, TN_INFO, TN_STATE, TN_STATEINFO, TN_ADMINS";
        private const string ApplicationColumns = "TA_ID, TA_APPLICANT, TA_PERSONAPPROVING, TA_INVITECODE, TA_TENANTID, TA_DESCRIPTION, TA_USERNAME, TA_DWDM, TA_DWTITLE, TA_DWLX, TA_SJDW, TA_CREATETIME";

        /// <summary>
        /// Administrators comes from the comma-separated TN_ADMINS text: "3,17" gives {3, 17}, and
        /// null or empty gives an empty array, never null. Each part goes through int.Parse, so the
        /// text must hold only integers separated by single commas.
        /// </summary>
        internal static RoTenant ReadTenant(IDataRecord r)
        {
            string admins = DaoQuery.Str(r, "TN_ADMINS");
            return new RoTenant(DaoQuery.Str(r, "TN_ID"))
            {
                Code = DaoQuery.Str(r, "TN_CODE"),
                Title = DaoQuery.Str(r, "TN_TITLE"),
                Url = DaoQuery.Str(r, "TN_URL"),
                PublicKey = DaoQuery.Str(r, "TN_PUBLICKEY"),
                PrivateKey = DaoQuery.Str(r, "TN_PRIVATEKEY"),
                AdminPassword = DaoQuery.Str(r, "TN_ADMINPASSWORD"),
                Info = DaoQuery.Str(r, "TN_INFO"),
                State = DaoQuery.Int(r, "TN_STATE"),
                StateInfo = DaoQuery.Str(r, "TN_STATEINFO"),
                Administrators = string.IsNullOrEmpty(admins) ? new int[0] : admins.Split(',').Select(int.Parse).ToArray()
            };
        }

        /// <summary>
        /// Serves both InsertTenant and Update, so every name here must match a placeholder in both
        /// statements. Administrators is written in the form ReadTenant parses: {3, 17} becomes
        /// "3,17", and null or an empty array becomes an empty string, which reads back as an empty
        /// array.
        /// </summary>
        private static IDaParameter[] TenantParams(RoTenant t)
        {
            return new[]
            {
                DaoQuery.Param("id", t.Id), DaoQuery.Param("code", t.Code), DaoQuery.Param("title", t.Title),
                DaoQuery.Param("url", t.Url), DaoQuery.Param("pubkey", t.PublicKey), DaoQuery.Param("prikey", t.PrivateKey),
                DaoQuery.Param("adminpwd", t.AdminPassword), DaoQuery.Param("info", t.Info), DaoQuery.Param("state", t.State),
                DaoQuery.Param("stateinfo", t.StateInfo),
                DaoQuery.Param("admins", t.Administrators == null ? string.Empty : string.Join(",", t.Administrators))
            };
        }

        public RoTenant FindById(string id)
        {
            return DaoQuery.QueryOne("select " + TenantColumns + " from RO_TENANT where TN_ID = :id", ReadTenant, DaoQuery.Param("id", id));
        }

        /// <summary>
        /// 新增租户（Id 为空时取一个 Guid）；代码为空或已有同代码的租户时不增加，返回 false
        /// </summary>
        public bool InsertTenant(RoTenant newTenant)
        {
            // A null tenant, an empty code or a code already found by FindByCode returns false
            // before any id is assigned or any row is written.
            if (newTenant == null || string.IsNullOrEmpty(newTenant.Code) || FindByCode(newTenant.Code) != null)
            {
                return false;
            }
            // The id is set on the caller's object, so after a true result the caller holds the
            // stored id.
            newTenant.Id = DaoQuery.NewId(newTenant.Id);
            return DaoQuery.Execute("insert into RO_TENANT (" + TenantColumns + ") values (:id, :code, :title, :url, :pubkey, :prikey, :adminpwd, :info, :state, :stateinfo, :admins)",
                TenantParams(newTenant)) > 0;
        }

        /// <summary>
        /// 删除租户，连同它在租户组中的链接
        /// </summary>
        public bool Delete(string tenantId)
        {
            // Links go first so no RO_TENANTGROUPLINK row is left pointing at a removed tenant;
            // the result reflects only the tenant row, false for an unknown id.
            DaoQuery.Execute("delete from RO_TENANTGROUPLINK where TGL_TENANTID = :id", DaoQuery.Param("id", tenantId));
            return DaoQuery.Execute("delete from RO_TENANT where TN_ID = :id", DaoQuery.Param("id", tenantId)) > 0;
        }

        public bool Update(RoTenant roTenant)
        {
            // Rewrites every column but TN_ID from the object, the code included, and matches the
            // row by Id; false when no row has that id.
            return DaoQuery.Execute("update RO_TENANT set TN_CODE = :code, TN_TITLE = :title, TN_URL = :url, TN_PUBLICKEY = :pubkey, TN_PRIVATEKEY = :prikey, " +
                "TN_ADMINPASSWORD = :adminpwd, TN_INFO = :info, TN_STATE = :state, TN_STATEINFO = :stateinfo, TN_ADMINS = :admins where TN_ID = :id",
                TenantParams(roTenant)) > 0;
        }

        public RoTenant FindByCode(string code)
        {
            return DaoQuery.QueryOne("select " + TenantColumns + " from RO_TENANT where TN_CODE = :code", ReadTenant, DaoQuery.Param("code", code));
        }

        public List<RoTenant> QueryAllTenants()
        {
            return DaoQuery.Query("select " + TenantColumns + " from RO_TENANT order by TN_CODE", ReadTenant);
        }

        public List<string> QueryAllTenantId()
        {
            // Ordered by code, the same order QueryAllTenants uses.
            return DaoQuery.Query("select TN_ID from RO_TENANT order by TN_CODE", r => DaoQuery.Str(r, "TN_ID"));
        }

        public bool IsTenantAdmin(string tenantId, int userId)
        {
            RoTenant tenant = FindById(tenantId);
            // An unknown tenant gives false rather than an error.
            return tenant != null && tenant.Administrators != null && tenant.Administrators.Contains(userId);
        }

        private static RoAddToTenantApplication ReadApplication(IDataRecord r)
        {
            return new RoAddToTenantApplication(DaoQuery.Str(r, "TA_ID"))
            {
                Applicant = DaoQuery.Int(r, "TA_APPLICANT"),
                PersonApproving = DaoQuery.Int(r, "TA_PERSONAPPROVING"),
                InviteCode = DaoQuery.Str(r, "TA_INVITECODE"),
                TanantId = DaoQuery.Str(r, "TA_TENANTID"),
                Description = DaoQuery.Str(r, "TA_DESCRIPTION"),
                UserName = DaoQuery.Str(r, "TA_USERNAME"),
                Dwdm = DaoQuery.Str(r, "TA_DWDM"),
                DwTitle = DaoQuery.Str(r, "TA_DWTITLE"),
                Dwlx = DaoQuery.Str(r, "TA_DWLX"),
                Sjdw = DaoQuery.Str(r, "TA_SJDW"),
                CreateTime = DaoQuery.Date(r, "TA_CREATETIME")
            };
        }

        /// <summary>
        /// The where text is spliced into the statement as given, with values bound from the
        /// parameters; rows come oldest first by TA_CREATETIME.
        /// </summary>
        private static List<RoAddToTenantApplication> Applications(string where, params IDaParameter[] parameters)
        {
            return DaoQuery.Query("select " + ApplicationColumns + " from RO_TENANTAPPLICATION where " + where + " order by TA_CREATETIME", ReadApplication, parameters);
        }

        private static RoAddToTenantApplication Application(string where, params IDaParameter[] parameters)
        {
            // Takes the first of the ordered list, so with several matches this is the oldest
            // application, and null when none match.
            return Applications(where, parameters).FirstOrDefault();
        }

        public RoAddToTenantApplication FindApplicationById(string appId)
        {
            return Application("TA_ID = :id", DaoQuery.Param("id", appId));
        }

        public List<RoAddToTenantApplication> QueryApplicationsByApplicant(int applicant)
        {
            return Applications("TA_APPLICANT = :applicant", DaoQuery.Param("applicant", applicant));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantIdAndUkey(string tenantId, int ukey)
        {
            return Applications("TA_TENANTID = :tid and TA_APPLICANT = :ukey", DaoQuery.Param("tid", tenantId), DaoQuery.Param("ukey", ukey));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantId(string tenantId)
        {
            return Applications("TA_TENANTID = :tid", DaoQuery.Param("tid", tenantId));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantIDAndUkey(string tenantId, int ukey)
        {
            // Delegates, so the two spellings of this lookup always return the same rows.
            return QueryApplicantionByTenantIdAndUkey(tenantId, ukey);
        }

        public RoAddToTenantApplication QueryApplicationByInvitecodeAndUkey(string icode, int ukey)
        {
            return Application("TA_INVITECODE = :icode and TA_APPLICANT = :ukey", DaoQuery.Param("icode", icode), DaoQuery.Param("ukey", ukey));
        }

        public RoAddToTenantApplication QueryApplicationByTenantIdAndUtitle(string tenantid, string utitle)
        {
            return Application("TA_TENANTID = :tid and TA_USERNAME = :utitle", DaoQuery.Param("tid", tenantid), DaoQuery.Param("utitle", utitle));
        }

        public List<RoAddToTenantApplication> QueryApplicationsByPersonApproving(int personApproving)
        {
            return Applications("TA_PERSONAPPROVING = :person", DaoQuery.Param("person", personApproving));
        }

        /// <summary>
        /// Shared by InsertApplication and UpdateApplication; each name must match a placeholder in
        /// both statements.
        /// </summary>
        private static IDaParameter[] ApplicationParams(RoAddToTenantApplication a)
        {
            return new[]
            {
                DaoQuery.Param("id", a.Id), DaoQuery.Param("applicant", a.Applicant), DaoQuery.Param("person", a.PersonApproving),
                DaoQuery.Param("icode", a.InviteCode), DaoQuery.Param("tid", a.TanantId), DaoQuery.Param("descr", a.Description),
                DaoQuery.Param("uname", a.UserName), DaoQuery.Param("dwdm", a.Dwdm), DaoQuery.Param("dwtitle", a.DwTitle),
                DaoQuery.Param("dwlx", a.Dwlx), DaoQuery.Param("sjdw", a.Sjdw), DaoQuery.Param("ctime", a.CreateTime)
            };
        }

        /// <summary>
        /// 新增申请（Id 为空时取一个 Guid，未给时间时取当前时间），返回存下的申请
        /// </summary>
        public RoAddToTenantApplication InsertApplication(RoAddToTenantApplication application)
        {
            application.Id = DaoQuery.NewId(application.Id);
            // An unset CreateTime holds DateTime.MinValue, the default; it becomes the server's
            // local time, so the ordering by TA_CREATETIME places the new application last.
            if (application.CreateTime == DateTime.MinValue)
            {
                application.CreateTime = DateTime.Now;
            }
            DaoQuery.Execute("insert into RO_TENANTAPPLICATION (" + ApplicationColumns + ") values (:id, :applicant, :person, :icode, :tid, :descr, :uname, :dwdm, :dwtitle, :dwlx, :sjdw, :ctime)",
                ApplicationParams(application));
            // Returns the row read back, so the caller sees the id NewId chose and the time
            // stored.
            return FindApplicationById(application.Id);
        }

        /// <summary>
        /// 改写申请，返回存下的申请；没有该申请时为 null
        /// </summary>
        public RoAddToTenantApplication UpdateApplication(RoAddToTenantApplication application)
        {
            // Writes CreateTime as given; unlike InsertApplication, DateTime.MinValue is not
            // replaced here.
            DaoQuery.Execute("update RO_TENANTAPPLICATION set TA_APPLICANT = :applicant, TA_PERSONAPPROVING = :person, TA_INVITECODE = :icode, TA_TENANTID = :tid, " +
                "TA_DESCRIPTION = :descr, TA_USERNAME = :uname, TA_DWDM = :dwdm, TA_DWTITLE = :dwtitle, TA_DWLX = :dwlx, TA_SJDW = :sjdw, TA_CREATETIME = :ctime where TA_ID = :id",
                ApplicationParams(application));
            return FindApplicationById(application.Id);
        }

        public bool DeleteApplicationById(string applicationId)
        {
            // True only when a row with that id was removed.
            return DaoQuery.Execute("delete from RO_TENANTAPPLICATION where TA_ID = :id", DaoQuery.Param("id", applicationId)) > 0;
        }
    }
}
