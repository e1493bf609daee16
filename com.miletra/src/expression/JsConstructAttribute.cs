using System;
using CaltaFen.ROL.Definitions;

namespace com.miletra.expression
{
    /// <summary>
    /// 标出节点在浏览器端（JS）重建时的构造参数：Index 是参数的位置，ParamType 给定时按该类型写出
    /// （如 STRING 写成字符串），未给定时按属性值的类型写出。IsClassName 为 true 的属性给出 JS 端的
    /// 类名，它不作为参数写出。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class JsConstructAttribute : Attribute
    {
        public JsConstructAttribute(int index)
        {
            Index = index;
        }

        public JsConstructAttribute(int index, ParamType paramType, bool isClassName)
        {
            Index = index;
            ParamType = paramType;
            HasParamType = true;
            IsClassName = isClassName;
        }

        /// <summary>构造参数的位置</summary>
        public int Index { get; private set; }

        /// <summary>参数的类型（HasParamType 为 true 时有效）</summary>
        public ParamType ParamType { get; private set; }

        public bool HasParamType { get; private set; }

        /// <summary>属性值是 JS 端的类名</summary>
        public bool IsClassName { get; private set; }
    }
}
