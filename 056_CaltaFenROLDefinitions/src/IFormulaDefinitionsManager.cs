namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 公式定义管理器.
    /// </summary>
    public interface IFormulaDefinitionsManager
    {
        /// <summary>
        /// 创建设计控制器.
        /// </summary>
        /// <returns>公式定义设计控制器实例.</returns>
        IFormulaDefinitionsDesignController getDesignTimeController() ;

        /// <summary>
        /// 创建运行控制器.
        /// </summary>
        /// <returns>公式定义运行控制器实例.</returns>
        IFormulaDefinitionsController getRuntimeController() ;

        /// <summary>
        /// 释放设计控制器引用.
        /// </summary>
        void ReleaseDesignController() ;

        /// <summary>
        /// 释放运行控制器引用.
        /// </summary>
        void ReleaseRunController() ;
    }
}
