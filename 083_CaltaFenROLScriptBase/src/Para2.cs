/*
 * Derives from ScriptAttr and passes paraname and paratitle straight through to its constructor.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para2 : ScriptAttr
    {
        public Para2(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
