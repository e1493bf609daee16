/*
 * Holds a decimal score and records whether it was ever set: any Point assignment, even of 0,
 * turns IsAssignment true, and nothing here turns it back.
 */
using System;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 分数扩展
    /// </summary>
    [Serializable]
    public class DPoint
    {
        /// <summary>
        /// 是否赋值，默认值为false，作用是确保最后 完成赋值的时候只赋值一次！
        /// </summary>
        public bool IsAssignment { get; set; }

        /// <summary>
        /// 是否包含量表分数
        /// </summary>
        public bool BIncludeSef { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        private decimal _point = 0;
        public decimal Point
        {
            get { return _point; }
            set
            {
                _point = value;
                IsAssignment = true;
            }
        }

     
        /// <summary>
        /// 加法运算
        /// </summary>
        public static decimal operator +(DPoint c1, DPoint c2)
        {
            // Returns a plain decimal, not a DPoint, e.g. 3.5 + 1.25 gives 4.75; a null operand
            // throws NullReferenceException.
            return c1.Point + c2.Point;
        }

        /// <summary>
        /// 减法运算
        /// </summary>
        public static decimal operator -(DPoint c1, DPoint c2)
        {
            return c1.Point - c2.Point;
        }
    }
}
