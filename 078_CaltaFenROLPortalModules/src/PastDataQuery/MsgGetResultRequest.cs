/*
 * Message FormStep.Request sends to ask the named model for its current result.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class MsgGetResultRequest
    {
        private string _ModelName;
        public string ModelName { get { return _ModelName; } }
        public MsgGetResultRequest(string modelName)
        {
            this._ModelName = modelName;
        }
    }
}
