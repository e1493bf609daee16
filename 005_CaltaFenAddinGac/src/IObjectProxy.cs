namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 代理接口。
    /// </summary>
    public interface IObjectProxy
    {
        /// <summary>
        /// 发起方法调用。    
        /// </summary>
        /// <param name="name">方法名称。</param>
        /// <param name="paramTypes">参数类型数组。</param>
        /// <param name="args">参数值数组。</param>
        /// <returns>方法返回值。</returns>
        object Invoke(string name, System.Type[] paramTypes, object[] args);

        /// <summary>
        /// 获取属性值。
        /// </summary>
        /// <param name="name">属性名称。</param>
        /// <returns>属性值。</returns>
        object GetPropertyValue(string name);

        /// <summary>
        /// 设置属性值。
        /// </summary>
        /// <param name="name">属性名称。</param>
        /// <param name="value">属性值。</param>
        void SetPropertyValue(string name, object value);
    }
}
