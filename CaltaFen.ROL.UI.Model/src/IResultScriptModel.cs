using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// A model whose data is sent to its client script as a sequence of result data, ending with
    /// DataItem.ON_SUCCESS when all of it was produced.
    /// </summary>
    public interface IResultScriptModel
    {
        IEnumerable<ResultData> GetScriptObjects();
    }
}
