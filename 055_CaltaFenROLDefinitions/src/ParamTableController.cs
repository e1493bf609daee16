/*
 * Exposes ParamTableProvider.GetSeqValueForNext through IParamTableController, passing the table
 * type through unchanged.
 */
namespace CaltaFen.ROL.Definitions
{
    public class ParamTableController : IParamTableController
    {
        #region IParamTableController 成员

        public int GetSeqValueForNext(ParamTableType tableType)
        {
            return ParamTableProvider.GetSeqValueForNext(tableType);
        }

        #endregion
    }
}
