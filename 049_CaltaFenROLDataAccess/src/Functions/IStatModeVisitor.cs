namespace CaltaFen.ROL.DataAccess.Functions
{
    /// <summary>统计方式的访问者：<see cref="StatMode.DoVisit{T}"/> 按实例调用对应的方法。</summary>
    /// <typeparam name="T">访问结果的类型。</typeparam>
    public interface IStatModeVisitor<T>
    {
        /// <summary>访问平均值。</summary>
        T DoAvg();

        /// <summary>访问计数。</summary>
        T DoCount();

        /// <summary>访问最大值。</summary>
        T DoMax();

        /// <summary>访问最小值。</summary>
        T DoMin();

        /// <summary>访问求和。</summary>
        T DoSum();
    }
}
