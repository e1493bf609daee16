/*
 * Extends ScriptAttr like Para1 through Para7, forwarding paraname and paratitle to the base
 * constructor.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para8 : ScriptAttr
    {
        public Para8(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
