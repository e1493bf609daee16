using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// Common base of the CFS entities that are checked against member authority
    /// (CldProject, CompCldStatus, InvestWorkPaperList).
    /// </summary>
    [Serializable]
    public class ComMemberAuth
    {
    }
}
