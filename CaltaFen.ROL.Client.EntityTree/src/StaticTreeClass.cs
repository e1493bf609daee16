/*
 * Client helpers for entity tree data. GetEntityStr fetches a script that is either cached or
 * built for the static CurPeriod and Operation. ParseHashList reads key/title pairs from the
 * cached script. The version path parses the state-built script with StaticEntityTree under Time
 * into a tree, which then feeds key/title tables or grid tree editors. Time, CurPeriod and
 * Operation are static values shared by all callers and must be set before the version methods
 * run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AxJQGridViewControl;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Definitions;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 客户端静态树的公共设置：取静态树（服务器 StaticTreeCacheManager）时所用的版本时间、期间与操作。
    /// </summary>
    public static class StaticTreeClass
    {
        /// <summary>
        /// 取静态树的版本时间（调用方取期间的最后日期）
        /// </summary>
        public static DateTime Time { get; set; }

        /// <summary>
        /// 当前期间
        /// </summary>
        public static string CurPeriod { get; set; }

        /// <summary>
        /// 取静态树时的操作
        /// </summary>
        public static int Operation { get; set; }

        /// <summary>
        /// 取实体视图的实体树字符串。byState 为真时按本类的当前期间与操作取（服务器据此按状态生成树），
        /// 否则取缓存的静态树。
        /// </summary>
        public static string GetEntityStr(int entityViewId, bool byState)
        {
            // A fresh StaticTree is created for each call, so no provider values carry over
            // between calls; the cached path passes no period and operation 0.
            var staticTree = new StaticTree.StaticTree();
            return byState
                ? staticTree.GetEntityStr(entityViewId, CurPeriod, Operation)
                : staticTree.GetEntityStr(entityViewId, null, 0);
        }

        /// <summary>
        /// 静态树脚本中的一项："实体键":"标题"（标题中的双引号以 \" 转义）
        /// </summary>
        private static readonly Regex EntityEntry = new Regex("\"((?:[^\"\\\\]|\\\\.)*)\":\"((?:[^\"\\\\]|\\\\.)*)\"");

        /// <summary>
        /// 取实体视图的键值表（实体键 → 标题），来自缓存的静态树脚本；取不到时返回 null。
        /// </summary>
        public static HashList<string, string> GetHashList(int entityViewId)
        {
            // This reads the cached script, not the state-built one, so Time plays no part in
            // these titles.
            return ParseHashList(GetEntityStr(entityViewId, false));
        }

        /// <summary>
        /// 从实体树脚本中读出各项的键与标题，一个键只取第一次出现的标题。
        /// </summary>
        public static HashList<string, string> ParseHashList(string entityStr)
        {
            // Null means no script came back; an empty string instead yields an empty table.
            if (entityStr == null)
            {
                return null;
            }
            var hashList = new HashList<string, string>();
            // Example: {"A01":"Head \"1\""} gives one match with key A01 and title Head "1".
            // Whitespace around the colon prevents a match.
            foreach (Match match in EntityEntry.Matches(entityStr))
            {
                // Only escaped quotes are restored; other escapes, such as a doubled backslash,
                // stay as written.
                string key = match.Groups[1].Value.Replace("\\\"", "\"");
                // Duplicate keys keep the first title, where Add would throw.
                if (!hashList.ContainsKey(key))
                {
                    hashList.Add(key, match.Groups[2].Value.Replace("\\\"", "\""));
                }
            }
            return hashList;
        }

        /// <summary>
        /// 取实体视图（按当前期间与操作）的多版本实体树的各项：版本按 Time 取当时有效的标题，
        /// allEdition 为真时取各实体的最后一个版本；取不到树时返回 null。
        /// </summary>
        private static List<StaticEntityTree.TreeItem> GetVersionItems(int entityViewId, bool allEdition)
        {
            string entityStr = GetEntityStr(entityViewId, true);
            // Unlike ParseHashList, an empty script is also treated as having no tree.
            if (string.IsNullOrEmpty(entityStr))
            {
                return null;
            }
            // Time is copied onto StaticEntityTree's shared static value before parsing, because
            // versions are chosen by it.
            StaticEntityTree.Time = Time;
            Dictionary<string, StaticEntityTree.TreeItem> finder;
            // The script is split on newlines only after RemoveOtherString. The finder filled by
            // GetTreeItems is passed on to BuildTree to link the items into roots.
            var items = StaticEntityTree.GetTreeItems(StaticEntityTree.RemoveOtherString(entityStr).Split('\n'), allEdition, out finder);
            return StaticEntityTree.BuildTree(items, finder);
        }

        /// <summary>
        /// 取实体视图的键值表（实体键 → 该版本的标题），见 GetVersionItems；取不到时返回 null。
        /// </summary>
        public static HashList<string, string> GetVersionHashList(int entityViewId, bool allEdition)
        {
            var roots = GetVersionItems(entityViewId, allEdition);
            if (roots == null)
            {
                return null;
            }
            var hashList = new HashList<string, string>();
            AddToHashList(hashList, roots);
            return hashList;
        }

        /// <summary>
        /// Walks depth-first, parents before children, so the first occurrence of a key anywhere in
        /// the tree wins. Childs must be non-null at every level.
        /// </summary>
        private static void AddToHashList(HashList<string, string> hashList, List<StaticEntityTree.TreeItem> items)
        {
            foreach (var item in items)
            {
                if (!hashList.ContainsKey(item.Key))
                {
                    hashList.Add(item.Key, item.Title);
                }
                AddToHashList(hashList, item.Childs);
            }
        }

        /// <summary>
        /// 为表格单元格 (col, row) 建下拉树编辑器，装入实体视图的实体树（标题按 style，版本见
        /// GetVersionItems）并设到该单元格上。nodesAdded 在树中装入了节点时置为真。取不到树时返回 null。
        /// </summary>
        public static TreeEditor GenerateTreeEditor(AxJQGridView gridView, int col, int row, int entityViewId,
            DataLinkEnumStyle style, bool allEdition, ref bool nodesAdded)
        {
            var roots = GetVersionItems(entityViewId, allEdition);
            if (roots == null)
            {
                return null;
            }
            object editor = gridView.CreateEditor(TxEditMode.emDropTree);
            ITreeEditor treeEditor = gridView.Editor2TreeEditor(editor);
            treeEditor.BeginUpdate();
            try
            {
                // AddTreeNodes always runs first, and the OR only ever raises nodesAdded, so a
                // caller can accumulate the flag over several cells.
                nodesAdded = AddTreeNodes(treeEditor, 0, roots, style) || nodesAdded;
            }
            finally
            {
                // EndUpdate sits in finally so the editor is not left in update mode if adding
                // nodes throws.
                treeEditor.EndUpdate();
            }
            // Using the same col and row for both corners sets the editor on a single cell.
            gridView.SetEditor(col, row, col, row, editor);
            // The cell keeps the editor even if this cast yields null.
            return editor as TreeEditor;
        }

        /// <summary>
        /// 把实体视图的实体树（标题按 style，版本见 GetVersionItems）装入已设在表格单元格 (col, row)
        /// 上的树编辑器（下拉树或多选树）。装入了节点时返回真；编辑器为空或取不到树时返回假。
        /// </summary>
        public static bool GenerateTreeEditor(ITreeEditor treeEditor, int col, int row, int entityViewId,
            DataLinkEnumStyle style, bool allEdition)
        {
            // A null editor returns false without requesting the tree.
            var roots = treeEditor == null ? null : GetVersionItems(entityViewId, allEdition);
            if (roots == null)
            {
                return false;
            }
            treeEditor.BeginUpdate();
            try
            {
                return AddTreeNodes(treeEditor, 0, roots, style);
            }
            finally
            {
                treeEditor.EndUpdate();
            }
        }

        /// <summary>
        /// Parent 0 is the top level. The return value reflects only this level, which is enough
        /// because children are added only under added items. Example: for root A with child B, A
        /// is added under 0, B under A's node, and the result is true.
        /// </summary>
        private static bool AddTreeNodes(ITreeEditor treeEditor, int parent, List<StaticEntityTree.TreeItem> items, DataLinkEnumStyle style)
        {
            foreach (var item in items)
            {
                int node = treeEditor.Add(parent, StaticEntityTree.GetCaption(item.Key, item.Title, style));
                AddTreeNodes(treeEditor, node, item.Childs, style);
            }
            return items.Count > 0;
        }
    }
}
