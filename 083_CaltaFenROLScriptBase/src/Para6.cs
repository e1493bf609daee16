/*
 * Subclasses ScriptAttr with nothing but a constructor that forwards paraname and paratitle.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para6 : ScriptAttr
    {
        public Para6(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
