/*
 * Defines the provider contract for a multi-choice tree model and the find-next search handler.
 * DoWebSearch reads a FindNext request from the provider and parses the pattern and match position
 * out of Sender. It then runs the query's GetMatchPath and writes the resulting path back into
 * SelfMsg.
 */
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

        public void DoWebSearch()
        {
            var provider = this.Provider;
            if (provider.Event != MTreeHelper.Event.FindNext) return;

            string[] seps = new string[] { "^&*" };
            // Empty entries are kept so that the pattern always stays at position 0 and the index at position 1.
            var datas = provider.Sender.ToString().Split(seps, StringSplitOptions.None);
            var findStr = datas[0];
            int searchIndex;
            // Example: a Sender of "abc^&*2" gives pattern "abc" and index 2. A missing or
            // non-numeric index, or an empty pattern, leaves SelfMsg unchanged.
            if (datas.Length < 2 || !int.TryParse(datas[1], out searchIndex)) return;

            if (!string.IsNullOrEmpty(findStr))
            {
                provider.SelfMsg = TreeQuery.GetMatchPath(findStr, searchIndex, null);
            }
        }

        #endregion
    }
}
