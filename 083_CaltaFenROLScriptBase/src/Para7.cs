/*
 * Derives from ScriptAttr, giving a separate type name while the constructor just delegates both
 * strings.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para7 : ScriptAttr
    {
        public Para7(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
