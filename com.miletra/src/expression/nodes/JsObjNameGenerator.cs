/*
 * Produces distinct JS variable names per generator: the counter rises before each name, so prefix
 * "1" yields o1_1 first, then o1_2.
 */
namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 给写成 JS 的子对象取名：前缀加顺序号（如前缀 "1" 得到 o1_1、o1_2…）。
    /// </summary>
    public class JsObjNameGenerator
    {
        private readonly string _prefix;
        private int _count;

        public JsObjNameGenerator(string prefix)
        {
            _prefix = prefix;
        }

        /// <summary>下一个名字</summary>
        public string NextName()
        {
            _count++;
            return "o" + _prefix + "_" + _count;
        }
    }
}
