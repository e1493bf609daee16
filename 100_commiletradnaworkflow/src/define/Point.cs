/*
 * Stores one canvas coordinate as two public integer fields; Clone copies both values into an
 * independent Point, which Points uses to deep-copy its list.
 */
namespace com.miletra.dna.workflow.define
{
    using System;

    /// <summary> 流程图画布中的坐标位置
    /// 
    /// </summary>
    /// <seealso cref="Points">
    /// </seealso>
    [Serializable]
    public class Point : System.ICloneable
    {
        public int x;
        public int y;

        /// <summary> 克隆一个坐标位置</summary>
        public virtual System.Object Clone()
        {
            try
            {
                Point retValue = (Point)MemberwiseClone();
                return retValue;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
