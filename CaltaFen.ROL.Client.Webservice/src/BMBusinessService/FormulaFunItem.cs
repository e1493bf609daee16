using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 公式函数项在业务建模服务（webservice/BMBusinessService.asmx）上的传输形式，与本地的 FormulaFunItem 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 FormulaFunItem，传输类型以 FormulaFunItemTransfer 为 XML 类型名
    [XmlType(TypeName = "FormulaFunItemTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public class FormulaFunItem : CaltaFen.ROL.BM.BusinessInterface.FormulaFunItem
    {
    }
}
