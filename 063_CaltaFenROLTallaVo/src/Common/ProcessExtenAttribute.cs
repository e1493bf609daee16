/*
 * Marker attribute for process extensions; adds nothing to its ExtensionAttribute base.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.TallaVo.Common
{
    /// <summary>
    /// 流程扩展的标记
    /// </summary>
    public class ProcessExtenAttribute : ExtensionAttribute
    {
        public ProcessExtenAttribute()
        {
        }
    }
}
