using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// A script among the results a data set sends to its client: the client runs Script when it
    /// reaches this item (e.g. to set the page info or hide a loading bar after the rows).
    /// </summary>
    [Serializable]
    public class EvalScript : ResultData
    {
        public EvalScript(string script)
        {
            Script = script;
        }

        public string Script { get; private set; }
    }
}
