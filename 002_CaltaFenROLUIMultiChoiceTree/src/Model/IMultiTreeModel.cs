using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.MultiChoiceTree.Operates;
using CaltaFen.ROL.UI.Model.Common;
using System; 

namespace CaltaFen.ROL.UI.MultiChoiceTree.Model
{
    [ModelProvider(typeof(MultiTreeProvider))]
    public interface IMultiTreeProvider : ISelfEventProvider
    {
        String CustomTreeId { get; set; }

        OperationCmd[] OptCmds { get; } 
        OperationCmd[] JsCmds { get; } 
    }

    internal interface ITreeWebSearch
    {
        void DoWebSearch();
    }

    [ModelAttribute]
    public class MultiTreeModel<TPrev, TQuery> : Model<TPrev>, ITree, ITreeBindScript, ITreeWebSearch where TPrev : class, IMultiTreeProvider where TQuery : ITreeDBQuery
    {
        protected TQuery TreeQuery { get; set; }

        #region ITreeWebSearch 成员

        /// <summary>
        /// Runs only for the FindNext event; Sender must hold "pattern^&amp;*index".
        /// </summary>
        public void DoWebSearch()
        {
            var provider = this.Provider;
            if (provider.Event != MTreeHelper.Event.FindNext) return;

            string[] seps = new string[] { "^&*" };
            // RemoveEmptyEntries drops an empty pattern, so an empty pattern with an index yields
            // one element and datas[1] throws.
            var datas = provider.Sender.ToString().Split(seps, StringSplitOptions.RemoveEmptyEntries);
            var findStr = datas[0];
            int searchIndex = int.Parse(datas[1]);

            if (!string.IsNullOrEmpty(findStr))
            {
                // The match path is returned to the page through SelfMsg.
                provider.SelfMsg = TreeQuery.GetMatchPath(findStr, searchIndex, null);
            }
        }

        #endregion
    }
}
