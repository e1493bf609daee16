namespace CaltaFen.ROL.UI.Model.Model
{
    /// <summary>
    /// 模型实例的生存范围，取值同 Common.Model.ScopeCode（模型构造函数所用的那一个）；
    /// 供以 CaltaFen.ROL.UI.Model.Model 命名空间引用它的文件使用。
    /// </summary>
    public enum ScopeCode
    {
        /// <summary>只在一次页面请求中存在。</summary>
        Page = 0,

        /// <summary>保存在会话中，跨请求存在。</summary>
        Session = 1
    }
}
