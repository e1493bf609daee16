/*
 * Reply message pairing selected ids with the name of the model that produced them.
 * FormStep.Response reads IdArray as the step-3 form ids.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{

    public class MsgGetResult
    {
        private string[] _IdArray;
        private string _ModelName;
        public string[] IdArray { get { return _IdArray; } }
        public string ModelName { get { return _ModelName; } }
        public MsgGetResult(string[] ids, string modelName)
        {
            this._IdArray = ids;
            this._ModelName = modelName;
        }
    }
}
