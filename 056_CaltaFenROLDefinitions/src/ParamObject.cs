/*
 * Carries call parameters: a design-state flag and a user isolation range.
 */
using System;
using CaltaFen.ROL.Definitions.Common;


namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 调用参数对象
    /// </summary>
    [Serializable]
    public class ParamObject
    {
        /// <summary>
        /// 是否设计态
        /// </summary>
        public bool IsDesign { get; set; }
        /// <summary>
        /// 用户隔离范围
        /// </summary>
        public string UserRing { get; set; }

        public static ParamObject New()
        {
            ParamObject param = new ParamObject();
            // New differs from the parameterless constructor, which leaves IsDesign false;
            // UserRing stays null in both cases.
            param.IsDesign = true;
            return param;
        }
    }
}
