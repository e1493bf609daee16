/*
 * Declares the contracts the multi-choice tree is built on. ITreeDBQuery is the one data source
 * through which paging, search and every selection command read nodes and keys, and it also
 * carries the working selected-key set. ISelfEventProvider brings in an event name and a sender
 * payload and sends a reply back out through SelfMsg.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.MultiChoiceTree
{
    public interface ITreeDBQuery
    {
        /// <summary>
        /// MTreeHelper.GetNodesByExecCmd replaces this set with a copy from the session before any
        /// command runs.
        /// </summary>
        HashSet<string> SelectedNodes { get; set; }

        MTreeItem GetSingleNode(string key);

        ICollection<MTreeItem> GetDirChilds(string parentKey);

        HashSet<string> GetDirChildsKey(string parentKey);

        ICollection<MTreeItem> GetAllChilds(string parentKey);

        HashSet<string> GetAllChildsKey(string parentKey);

        ICollection<MTreeItem> GetAllNodes();

        HashSet<string> GetAllNodesKey();

        /// <param name="matchStr">匹配检索条件，可为正则表达式</param>
        /// <param name="searchIndex">从第几个查询（-1表示查询完成为空，0表示只能查询到第一个值，1.....）</param>
        /// <param name="selfSeter">自定义设置公共属性</param> 
        /// <returns>返回检索匹配的路径</returns>
        string GetMatchPath(string matchStr, int searchIndex, object selfSeter);
    }

    public interface ITreeEvent
    {
        void DoEventWork();
    }

    public interface ISelfEventProvider
    {
        string Event { get; }

        object Sender { get; }

        object SelfMsg { set; }
    }
}
