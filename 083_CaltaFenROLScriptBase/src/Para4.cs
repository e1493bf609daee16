/*
 * Extends ScriptAttr with a constructor that passes both arguments to the base unchanged.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para4 : ScriptAttr
    {
        public Para4(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
