/*
 * Plain holder of three settable strings, Master, Space and Message, with no logic.
 */
namespace CaltaFen.ROL.DataState.Type
{
    public class  CheckState
    {
        public string Master
        {
            get;set;
        } 
        public string Space
        {
            get; set;
        }
        public string Message
        {
            get; set;
        }
    }
}
