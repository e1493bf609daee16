/*
 * Hands out design-time controllers. Each call creates a new controller object, so nothing is
 * shared between callers of the same factory.
 */
namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 服务端的业务工厂（BusinessFactoryProvider 经后期绑定找到的实现）：设计时的字典数据控制器与定义控制器
    /// </summary>
    public class BusinessFactory : IBusinessFactory
    {
        public IDesignTimeEnumDataController GetBusinessController()
        {
            return new DesignTimeEnumDataController();
        }

        public IDesignTimeDefinitionsController GetDefinionsController()
        {
            return new DesignTimeDefinitionsController();
        }
    }
}
