/*
 * Marks a class, struct or interface with a single converter type, kept as the constructor
 * received it; types derived from the marked one do not inherit the mark.
 */
using System;

namespace CaltaFen.Web.Json
{
    /// <summary>Names the ICustomConverter that serializes the type it stands on.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class UsingCustomConverterAttribute : Attribute
    {
        public UsingCustomConverterAttribute(Type customConverterType)
        {
            CustomConverterType = customConverterType;
        }

        public Type CustomConverterType { get; private set; }
    }
}
