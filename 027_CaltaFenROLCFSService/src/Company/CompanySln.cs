using System;

namespace CaltaFen.ROL.CFS.Service.Company
{
    /// <summary>
    /// 单位方案（公司版本）；其内容由方案控制器按 id 存取。
    /// </summary>
    [Serializable]
    public class CompanySln
    {
    }
}
