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
        private const string TenantColumns = "TN_ID, TN_CODE, TN_TITLE, TN_URL, TN_PUBLICKEY, TN_PRIVATEKEY, TN_ADMINPASSWORD, TN_INFO, TN_STATE, TN_STATEINFO, TN_ADMINS";
        private const string ApplicationColumns = "TA_ID, TA_APPLICANT, TA_PERSONAPPROVING, TA_INVITECODE, TA_TENANTID, TA_DESCRIPTION, TA_USERNAME, TA_DWDM, TA_DWTITLE, TA_DWLX, TA_SJDW, TA_CREATETIME";

        internal static RoTenant ReadTenant(IDataRecord r)
        {
            string admins = MaintainDao.Str(r, "TN_ADMINS");
            return new RoTenant(MaintainDao.Str(r, "TN_ID"))
            {
                Code = MaintainDao.Str(r, "TN_CODE"),
                Title = MaintainDao.Str(r, "TN_TITLE"),
                Url = MaintainDao.Str(r, "TN_URL"),
                PublicKey = MaintainDao.Str(r, "TN_PUBLICKEY"),
                PrivateKey = MaintainDao.Str(r, "TN_PRIVATEKEY"),
                AdminPassword = MaintainDao.Str(r, "TN_ADMINPASSWORD"),
                Info = MaintainDao.Str(r, "TN_INFO"),
                State = MaintainDao.Int(r, "TN_STATE"),
                StateInfo = MaintainDao.Str(r, "TN_STATEINFO"),
                Administrators = string.IsNullOrEmpty(admins) ? new int[0] : admins.Split(',').Select(int.Parse).ToArray()
            };
        }

        private static IDaParameter[] TenantParams(RoTenant t)
        {
            return new[]
            {
                MaintainDao.Param("id", t.Id), MaintainDao.Param("code", t.Code), MaintainDao.Param("title", t.Title),
                MaintainDao.Param("url", t.Url), MaintainDao.Param("pubkey", t.PublicKey), MaintainDao.Param("prikey", t.PrivateKey),
                MaintainDao.Param("adminpwd", t.AdminPassword), MaintainDao.Param("info", t.Info), MaintainDao.Param("state", t.State),
                MaintainDao.Param("stateinfo", t.StateInfo),
                MaintainDao.Param("admins", t.Administrators == null ? string.Empty : string.Join(",", t.Administrators))
            };
        }

        public RoTenant FindById(string id)
        {
            return MaintainDao.QueryOne("select " + TenantColumns + " from RO_TENANT where TN_ID = :id", ReadTenant, MaintainDao.Param("id", id));
        }

        /// <summary>
        /// 新增租户（Id 为空时取一个 Guid）；代码为空或已有同代码的租户时不增加，返回 false
        /// </summary>
        public bool InsertTenant(RoTenant newTenant)
        {
            if (newTenant == null || string.IsNullOrEmpty(newTenant.Code) || FindByCode(newTenant.Code) != null)
            {
                return false;
            }
            newTenant.Id = MaintainDao.NewId(newTenant.Id);
            return MaintainDao.Dao.ExecuteNonQuery("insert into RO_TENANT (" + TenantColumns + ") values (:id, :code, :title, :url, :pubkey, :prikey, :adminpwd, :info, :state, :stateinfo, :admins)",
                TenantParams(newTenant)) > 0;
        }

        /// <summary>
        /// 删除租户，连同它在租户组中的链接
        /// </summary>
        public bool Delete(string tenantId)
        {
            MaintainDao.Dao.ExecuteNonQuery("delete from RO_TENANTGROUPLINK where TGL_TENANTID = :id", MaintainDao.Param("id", tenantId));
            return MaintainDao.Dao.ExecuteNonQuery("delete from RO_TENANT where TN_ID = :id", MaintainDao.Param("id", tenantId)) > 0;
        }

        public bool Update(RoTenant roTenant)
        {
            return MaintainDao.Dao.ExecuteNonQuery("update RO_TENANT set TN_CODE = :code, TN_TITLE = :title, TN_URL = :url, TN_PUBLICKEY = :pubkey, TN_PRIVATEKEY = :prikey, " +
                "TN_ADMINPASSWORD = :adminpwd, TN_INFO = :info, TN_STATE = :state, TN_STATEINFO = :stateinfo, TN_ADMINS = :admins where TN_ID = :id",
                TenantParams(roTenant)) > 0;
        }

        public RoTenant FindByCode(string code)
        {
            return MaintainDao.QueryOne("select " + TenantColumns + " from RO_TENANT where TN_CODE = :code", ReadTenant, MaintainDao.Param("code", code));
        }

        public List<RoTenant> QueryAllTenants()
        {
            return MaintainDao.Query("select " + TenantColumns + " from RO_TENANT order by TN_CODE", ReadTenant);
        }

        public List<string> QueryAllTenantId()
        {
            return MaintainDao.Query("select TN_ID from RO_TENANT order by TN_CODE", r => MaintainDao.Str(r, "TN_ID"));
        }

        public bool IsTenantAdmin(string tenantId, int userId)
        {
            RoTenant tenant = FindById(tenantId);
            return tenant != null && tenant.Administrators != null && tenant.Administrators.Contains(userId);
        }

        private static RoAddToTenantApplication ReadApplication(IDataRecord r)
        {
            return new RoAddToTenantApplication(MaintainDao.Str(r, "TA_ID"))
            {
                Applicant = MaintainDao.Int(r, "TA_APPLICANT"),
                PersonApproving = MaintainDao.Int(r, "TA_PERSONAPPROVING"),
                InviteCode = MaintainDao.Str(r, "TA_INVITECODE"),
                TanantId = MaintainDao.Str(r, "TA_TENANTID"),
                Description = MaintainDao.Str(r, "TA_DESCRIPTION"),
                UserName = MaintainDao.Str(r, "TA_USERNAME"),
                Dwdm = MaintainDao.Str(r, "TA_DWDM"),
                DwTitle = MaintainDao.Str(r, "TA_DWTITLE"),
                Dwlx = MaintainDao.Str(r, "TA_DWLX"),
                Sjdw = MaintainDao.Str(r, "TA_SJDW"),
                CreateTime = MaintainDao.Date(r, "TA_CREATETIME")
            };
        }

        private static List<RoAddToTenantApplication> Applications(string where, params IDaParameter[] parameters)
        {
            return MaintainDao.Query("select " + ApplicationColumns + " from RO_TENANTAPPLICATION where " + where + " order by TA_CREATETIME", ReadApplication, parameters);
        }

        private static RoAddToTenantApplication Application(string where, params IDaParameter[] parameters)
        {
            return Applications(where, parameters).FirstOrDefault();
        }

        public RoAddToTenantApplication FindApplicationById(string appId)
        {
            return Application("TA_ID = :id", MaintainDao.Param("id", appId));
        }

        public List<RoAddToTenantApplication> QueryApplicationsByApplicant(int applicant)
        {
            return Applications("TA_APPLICANT = :applicant", MaintainDao.Param("applicant", applicant));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantIdAndUkey(string tenantId, int ukey)
        {
            return Applications("TA_TENANTID = :tid and TA_APPLICANT = :ukey", MaintainDao.Param("tid", tenantId), MaintainDao.Param("ukey", ukey));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantId(string tenantId)
        {
            return Applications("TA_TENANTID = :tid", MaintainDao.Param("tid", tenantId));
        }

        public List<RoAddToTenantApplication> QueryApplicantionByTenantIDAndUkey(string tenantId, int ukey)
        {
            return QueryApplicantionByTenantIdAndUkey(tenantId, ukey);
        }

        public RoAddToTenantApplication QueryApplicationByInvitecodeAndUkey(string icode, int ukey)
        {
            return Application("TA_INVITECODE = :icode and TA_APPLICANT = :ukey", MaintainDao.Param("icode", icode), MaintainDao.Param("ukey", ukey));
        }

        public RoAddToTenantApplication QueryApplicationByTenantIdAndUtitle(string tenantid, string utitle)
        {
            return Application("TA_TENANTID = :tid and TA_USERNAME = :utitle", MaintainDao.Param("tid", tenantid), MaintainDao.Param("utitle", utitle));
        }

        public List<RoAddToTenantApplication> QueryApplicationsByPersonApproving(int personApproving)
        {
            return Applications("TA_PERSONAPPROVING = :person", MaintainDao.Param("person", personApproving));
        }

        private static IDaParameter[] ApplicationParams(RoAddToTenantApplication a)
        {
            return new[]
            {
                MaintainDao.Param("id", a.Id), MaintainDao.Param("applicant", a.Applicant), MaintainDao.Param("person", a.PersonApproving),
                MaintainDao.Param("icode", a.InviteCode), MaintainDao.Param("tid", a.TanantId), MaintainDao.Param("descr", a.Description),
                MaintainDao.Param("uname", a.UserName), MaintainDao.Param("dwdm", a.Dwdm), MaintainDao.Param("dwtitle", a.DwTitle),
                MaintainDao.Param("dwlx", a.Dwlx), MaintainDao.Param("sjdw", a.Sjdw), MaintainDao.Param("ctime", a.CreateTime)
            };
        }

        /// <summary>
        /// 新增申请（Id 为空时取一个 Guid，未给时间时取当前时间），返回存下的申请
        /// </summary>
        public RoAddToTenantApplication InsertApplication(RoAddToTenantApplication application)
        {
            application.Id = MaintainDao.NewId(application.Id);
            if (application.CreateTime == DateTime.MinValue)
            {
                application.CreateTime = DateTime.Now;
            }
            MaintainDao.Dao.ExecuteNonQuery("insert into RO_TENANTAPPLICATION (" + ApplicationColumns + ") values (:id, :applicant, :person, :icode, :tid, :descr, :uname, :dwdm, :dwtitle, :dwlx, :sjdw, :ctime)",
                ApplicationParams(application));
            return FindApplicationById(application.Id);
        }

        /// <summary>
        /// 改写申请，返回存下的申请；没有该申请时为 null
        /// </summary>
        public RoAddToTenantApplication UpdateApplication(RoAddToTenantApplication application)
        {
            MaintainDao.Dao.ExecuteNonQuery("update RO_TENANTAPPLICATION set TA_APPLICANT = :applicant, TA_PERSONAPPROVING = :person, TA_INVITECODE = :icode, TA_TENANTID = :tid, " +
                "TA_DESCRIPTION = :descr, TA_USERNAME = :uname, TA_DWDM = :dwdm, TA_DWTITLE = :dwtitle, TA_DWLX = :dwlx, TA_SJDW = :sjdw, TA_CREATETIME = :ctime where TA_ID = :id",
                ApplicationParams(application));
            return FindApplicationById(application.Id);
        }

        public bool DeleteApplicationById(string applicationId)
        {
            return MaintainDao.Dao.ExecuteNonQuery("delete from RO_TENANTAPPLICATION where TA_ID = :id", MaintainDao.Param("id", applicationId)) > 0;
        }
    }
}
