using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 投资底稿合并模型所用的行表 (InvestCldModel.DtCA_CA, DtLastCA_CA, DtNowCA_CA)
    /// </summary>
    [Serializable]
    public class CommonRowsTable
    {
    }
}
