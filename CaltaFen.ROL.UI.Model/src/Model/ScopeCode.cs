namespace CaltaFen.ROL.UI.Model.Model
{
    /// <summary>
    /// 模型实例的生存范围。
    /// </summary>
    public enum ScopeCode
    {
        /// <summary>只在一次页面请求中存在。</summary>
        Page = 0,

        /// <summary>保存在会话中，跨请求存在。</summary>
        Session = 1
    }
}
