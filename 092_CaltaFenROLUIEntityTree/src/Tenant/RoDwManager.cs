/*
 * Defines a manager for application records tied to a Dw code, plus a plain RoAddToDwApplication
 * record with ID, applicant, code and creation time. IsDwAdmin is built on QueryAllDwAdmins, so an
 * override of the admin query changes the admin check as well.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.EntityTree.Tenant
{
    public class RoDwManager
    {
        #region 数据写入器应用管理
        public RoAddToDwApplication FindApplicationById(string appId)
        {
            return null;
        }

        public List<RoAddToDwApplication> QueryApplicationsByApplicant(int applicant)
        {
            return null;
        }

        public List<RoAddToDwApplication> QueryApplicationsByPersonApproving(int personApproving)
        {
            return null;
        }

        public RoAddToDwApplication InsertApplication(RoAddToDwApplication application)
        {
            return null;
        }

        public RoAddToDwApplication UpdateApplication(RoAddToDwApplication application)
        {
            return null;
        }

        public bool DeleteApplicationById(string applicationId)
        {
            return true;
        }

        public List<int> QueryAllDwAdmins(string dwCode)
        {
            return null;
        }

        public bool IsDwAdmin(string dwCode, int userId)
        {
            List<int> admins = QueryAllDwAdmins(dwCode);
            // A null admin list counts as "not an admin" instead of throwing.
            return admins != null && admins.Contains(userId);
        }
        #endregion
    }

    public class RoAddToDwApplication
    {
        public string Id { get; set; }
        public int Applicant { get; set; }
        public string DwCode { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
