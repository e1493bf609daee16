/*
 * Holds one browser-side constructor argument as a position and its JS text, both fixed at
 * construction; ToString returns only the text, so concatenating the object writes the value
 * alone.
 */
namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 节点在浏览器端（JS）构造时的一个参数：参数位置与写成 JS 的值（常量或已写出的对象的变量名）。
    /// </summary>
    public class ConstructParamValue
    {
        public ConstructParamValue(int index, string jsValue)
        {
            Index = index;
            JsValue = jsValue;
        }

        /// <summary>参数位置（JsConstruct 的 Index）</summary>
        public int Index { get; private set; }

        /// <summary>写成 JS 的值</summary>
        public string JsValue { get; private set; }

        public override string ToString()
        {
            return JsValue;
        }
    }
}
