using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// The misspelled member names stand as they are; renaming them changes any text-based
    /// serialization.
    /// </summary>
    public enum DebitCreditCompany
    {
        /// <summary>
        /// 投资单位
        /// </summary>
        [Description("投资单位")]
        InvesterCompay,
        /// <summary>
        /// 本部单位
        /// </summary>
        [Description("本部单位")]
        SelfCompany,
        /// <summary>
        /// 被投资单位
        /// </summary>
        [Description("被投资单位")]
        InvesteeCompay
    }
}
