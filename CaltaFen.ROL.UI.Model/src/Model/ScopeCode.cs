/*
 * Wraps Common.Model.ScopeCode in a struct, and implicit conversions in both directions make the
 * two forms interchangeable. ModelDomain.CreateModel tries a constructor taking this struct when
 * no constructor takes the enum. Equality and hashing follow the wrapped value, so
 * default(ScopeCode) equals Page, whose value is zero.
 */
using System;

namespace CaltaFen.ROL.UI.Model.Model
{
    /// <summary>
    /// 模型实例的生存范围，供以 CaltaFen.ROL.UI.Model.Model 命名空间引用它的文件使用。
    /// 它与模型构造函数所用的 Common.Model.ScopeCode 是同一组取值，两者可以互相隐式转换，
    /// 所以这里的值可以直接传给模型的构造函数。
    /// </summary>
    [Serializable]
    public struct ScopeCode : IEquatable<ScopeCode>
    {
        private readonly Common.Model.ScopeCode _value;

        /// <summary>
        /// Private, so instances come only from the two static fields or from conversion.
        /// </summary>
        private ScopeCode(Common.Model.ScopeCode value)
        {
            _value = value;
        }

        /// <summary>只在一次页面请求中存在。</summary>
        public static readonly ScopeCode Page = new ScopeCode(Common.Model.ScopeCode.Page);

        /// <summary>保存在会话中，跨请求存在。</summary>
        public static readonly ScopeCode Session = new ScopeCode(Common.Model.ScopeCode.Session);

        /// <summary>模型构造函数所用的取值。</summary>
        public static implicit operator Common.Model.ScopeCode(ScopeCode scope)
        {
            return scope._value;
        }

        /// <summary>由模型构造函数所用的取值得到。</summary>
        public static implicit operator ScopeCode(Common.Model.ScopeCode scope)
        {
            return new ScopeCode(scope);
        }

        /// <summary>同一生存范围。</summary>
        public bool Equals(ScopeCode other)
        {
            return _value == other._value;
        }

        /// <summary>同一生存范围。</summary>
        public override bool Equals(object obj)
        {
            return obj is ScopeCode && Equals((ScopeCode)obj);
        }

        /// <summary>哈希值。</summary>
        public override int GetHashCode()
        {
            // Page hashes to 0 and Session to 1, the enum's own numbers.
            return (int)_value;
        }

        /// <summary>取值名（Page、Session）。</summary>
        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
