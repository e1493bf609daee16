/*
 * Carries the key of the selected tree node, which CheckFormulaErrorDetailForm splits with
 * CheckResultTreeType into a type and an id.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class MsgCheckTreeSelect
    {
       
        private string _Id;

        public MsgCheckTreeSelect(string id)
        {
            _Id = id;
        }
        public string Id
        {
            get { return _Id; }
        }
    }
}
