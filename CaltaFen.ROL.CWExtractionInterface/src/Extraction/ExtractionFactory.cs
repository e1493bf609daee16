using System.Linq;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.CWExtractionInterface.Extraction
{
    /// <summary>
    /// 财务取数接口工厂
    /// </summary>
    public class ExtractionFactory
    {
        /// <summary>
        /// 创建已安装的财务取数实现的新实例。没有安装财务取数引擎时返回 null：调用方只在
        /// 配置了 EFDC 地址(EfdcSysOption.EfdcHttpUrl)时才使用它。
        /// </summary>
        public static IExtraction CreateExtractionHelper()
        {
            return LateBindingManager.BindingInstances<IExtraction>().FirstOrDefault();
        }
    }
}
