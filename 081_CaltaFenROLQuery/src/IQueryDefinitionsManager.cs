namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 这个接口用来提供创建查询相应要使用的控制器，包括设计时的控制器和运行时
    /// 的控制器，同时根据需要来提供创建相应活动记录所要使用的工厂。
    /// 
    /// 利用单件模式来创建这个类的惟一实例。并通过配置文件中所配置的类名，来实
    /// 例化相应的类型，创建相应的控制器对象。
    /// </summary>
    public interface IQueryDefinitionsManager
    {
        /// <summary>
        /// 得到设计时的控制器对象,在不同的库中不同，具体的请参照后面的相关类。
        /// </summary>
        IDesignTimeQueryController GetDesignTimeQueryController();

        /// <summary>
        /// 得到运行时的控制器对象，在不同的库中不同，具体的请参照后面的相关类。
        /// </summary>
        IRunTimeQueryController GetRuntimeQueryController();

        /// <summary>
        /// Supplies the controller for task, form, region, field and entity-view lookups used by
        /// queries.
        /// </summary>
        IQueryParaController GetRuntimeParaController();

        /// <summary>
        /// 释设计器m_designController对象
        /// </summary>
        void ReleaseDesignController();

        /// <summary>
        /// 释设计器m_runController对象
        /// </summary>
        void ReleaseRunController();

        void CreateAllQueryTable();
        void CreateAllQuerySequence();
    }
}
