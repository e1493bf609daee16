using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 公式函数项在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 FormulaFunItem 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = BMBusinessService.ServiceNamespace)]
    public class FormulaFunItem : CaltaFen.ROL.BM.BusinessInterface.FormulaFunItem
    {
    }
}
