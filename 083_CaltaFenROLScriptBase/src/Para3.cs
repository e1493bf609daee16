/*
 * Adds no members to ScriptAttr; the constructor just forwards paraname and paratitle to the base.
 */
namespace CaltaFen.ROL.ScriptBase
{
    public class Para3 : ScriptAttr
    {
        public Para3(string paraname, string paratitle)
            : base(paraname, paratitle)
        {
        }
    }
}
