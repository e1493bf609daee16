/*
 * Subclasses ScriptAttr, adding only a constructor that hands both strings unchanged to the base.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para1 : ScriptAttr
    {
        public Para1(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
