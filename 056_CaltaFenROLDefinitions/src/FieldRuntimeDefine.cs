/*
 * An empty class that declares only a public parameterless constructor.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 指标运行态的控制定义
    /// </summary>
   public class FieldRuntimeDefine
    {
        public FieldRuntimeDefine()
        {
        }
    }
}
