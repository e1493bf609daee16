namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 业务工厂
    /// </summary>
    public interface IBusinessFactory
    {
        /// <summary>
        /// 获取业务数据类型控制器
        /// </summary>
        /// <returns></returns>
        IDesignTimeEnumDataController GetBusinessController();

        /// <summary>
        /// 获取定义类型业务控制器
        /// </summary>
        /// <returns></returns>
        IDesignTimeDefinitionsController GetDefinionsController();
    }
}
