/*
 * Adds a name string for each of the base record's three unit fields; each starts as null until it
 * is set.
 */
namespace CaltaFen.ROL.BLL
{
    public class Sys_EvaluatevalueConfiginfoExt : Sys_EvaluatevalueConfiginfo
    {
        public Sys_EvaluatevalueConfiginfoExt()
            : base()
        {

        }

        public string UniteunitName { get; set; }
        public string EvaluateunitName { get; set; }
        public string UnEvaluateunitName { get; set; }
    }
}
