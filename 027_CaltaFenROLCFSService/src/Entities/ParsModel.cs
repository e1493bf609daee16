using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 被投资单位的模型 (InvestCldModel.ParsM)
    /// </summary>
    [Serializable]
    public class ParsModel
    {
    }
}
