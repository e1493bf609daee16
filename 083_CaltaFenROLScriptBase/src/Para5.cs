/*
 * Wraps ScriptAttr, differing from Para1 through Para4 only in type name; arguments pass straight
 * through.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para5 : ScriptAttr
    {
        public Para5(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
