using System.Web.Services;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 抵销分录服务（webservice/CttSIHandler.asmx，客户端接口 ICttSIHandler）：客户端 CttSIHandler
    /// 一开始就问的千分位设置
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CttSIHandler : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 金额是否显示千分位分隔符：系统选项“数据录入/显示千分位分隔符”（DataOptions.UseGroupingForNumber）
        /// </summary>
        [WebMethod]
        public bool IsSetPermillage()
        {
            return Do(ctx => DataOptions.UseGroupingForNumber);
        }
    }
}
