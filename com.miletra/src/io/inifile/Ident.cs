/*
 * Represents one key=value entry of an ini section; the constructor always sets the type to
 * string, since a text ini file only holds string values.
 */
namespace com.miletra.io.inifile
{
    /// <summary>
    /// ini 文件节中的一项（key=value）：名称、值和值的类型。
    /// </summary>
    public class Ident
    {
        /// <summary>字符串类型。文本 ini 文件中的值都是字符串。</summary>
        public const byte TYPE_STRING = 5;

        public string name;

        public byte type;

        public string value;

        public Ident(string name, string value)
        {
            this.name = name;
            this.value = value;
            this.type = TYPE_STRING;
        }
    }
}
