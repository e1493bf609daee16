using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 关系查找的策略在服务（webservice/CommonService.asmx）上的传输形式，与本地的 SearchConfig 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 SearchConfig，传输类型以 SearchConfigTransfer 为 XML 类型名
    [XmlType(TypeName = "SearchConfigTransfer", Namespace = CommonService.ServiceNamespace)]
    public class SearchConfig : CaltaFen.ROL.ParamCheck.Relation.SearchConfig
    {
    }
}
