/*
 * Turns a line-based entity script into WinForms TreeView nodes. Each line is expected to hold a
 * bracketed owner name, '=', and a dictionary-like value. GenerateTree first strips _keysArray
 * lists. GetTreeItems then parses each line into flat TreeItems, picking a versioned title by
 * month offset when any line mentions SupportDV. BuildTree links the items by Parent, and
 * BuildGridTree adds the nodes and measures caption widths. VersionStaticTreeClass is a separate
 * path: it filters versions with the static month offset cha and places nodes through two
 * code-to-node maps that alternate by depth. Time must be set before either path for month
 * filtering to mean anything.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    public class StaticEntityTree
    {
        /// <summary>
        /// Entry name skipped in GetTreeItems; RemoveOtherString strips the same name from the raw
        /// text first.
        /// </summary>
        const string KeyArray = "_keysArray";
        /// <summary>
        /// Month offset between MinTime and Time. VersionStaticTreeClass writes it for
        /// single-edition builds and FindCurrent reads it; it keeps its last value across calls.
        /// </summary>
        static int cha;
        /// <summary>
        /// Backing store for Time. Until set it holds default(DateTime), so CalculateMonth yields a
        /// large negative offset and no version range starting at 0 or more matches.
        /// </summary>
        static DateTime _time;
        /// <summary>
        /// SupportVersion, NeedReload and MinTime are filled from the three fields of the SupportDV
        /// line in VersionStaticTreeClass.
        /// </summary>
        static bool SupportVersion;
        static bool NeedReload;
        static string MinTime;

        /// <summary>
        /// Pipeline: strip _keysArray lists, split into lines, parse into flat items, link them by
        /// parent, then add nodes. A non-empty code selects the node whose key equals it. Width
        /// becomes the widest caption's byte count plus 150, so a 20-byte caption gives 170. An
        /// empty script leaves the view untouched.
        /// </summary>
        public static void GenerateTree(TreeView treeView, string JSStr, DataLinkEnumStyle style, bool allEdition, string code)
        {
            if (string.IsNullOrEmpty(JSStr))
                return;
            JSStr = RemoveOtherString(JSStr);
            var arr = JSStr.Split(new char[] { '\n' });
            Dictionary<string, TreeItem> finder;
            var treeItems = GetTreeItems(arr, allEdition, out finder);
            var dataList = BuildTree(treeItems, finder);
            // Starts at -1, so when there are no items the width is left as it is.
            var needWidth = -1;
            needWidth = BuildGridTree(treeView, dataList, 0, needWidth, code, style);
            if (needWidth > 0)
                treeView.Width = needWidth + 150;

            // Height is only raised to a floor of 150, never lowered.
            if (treeView.Height < 150)
                treeView.Height = 150;
        }

        /// <summary>
        /// Same pipeline as the overload above, but no node is selected.
        /// </summary>
        public static void GenerateTree(TreeView treeView, string JSStr, DataLinkEnumStyle style, bool allEdition)
        {
            if (string.IsNullOrEmpty(JSStr))
                return;
            JSStr = RemoveOtherString(JSStr);
            var arr = JSStr.Split(new char[] { '\n' });
            Dictionary<string, TreeItem> finder;
            var treeItems = GetTreeItems(arr, allEdition, out finder);
            var dataList = BuildTree(treeItems, finder);
            var needWidth = -1;
            needWidth = BuildGridTree(treeView, dataList, 0, needWidth, null, style);
            if (needWidth > 0)
                treeView.Width = needWidth + 150;

            if (treeView.Height < 150)
                treeView.Height = 150;
        }

        /// <summary>
        /// Regex '.' stops at line ends, so the greedy match removes from ',_keysArray:[' to the
        /// last ']' on that same line; e.g. 'a:1,_keysArray:[a]}' becomes 'a:1}'.
        /// </summary>
        internal static string RemoveOtherString(string jsStr)
        {
            Regex reg1 = new Regex(@",_keysArray:\[.*\]");
            if (reg1.IsMatch(jsStr))
                jsStr = reg1.Replace(jsStr, string.Empty);
            return jsStr;
        }

        /// <summary>
        /// 根据数据构建树视图
        /// </summary>
        /// <param name="childItems">数据</param>
        /// <param name="parent">父节点</param>
        /// <param name="maxLen">当前最大长度</param>
        /// <returns>最大长度</returns>
        private static int BuildGridTree(TreeView treeEditor, List<TreeItem> childItems, int parent, int maxLen, string code, DataLinkEnumStyle style)
        {
            foreach (var item in childItems)
            {
                string caption = GetCaption(item.Key, item.Title, style);
                // Width is estimated as the byte count under Encoding.Default, not the character
                // count.
                var len = System.Text.Encoding.Default.GetByteCount(caption);
                if (len > maxLen)
                    maxLen = len;
                var node = new TreeNode();
                node = treeEditor.Nodes.Add(parent.ToString(), caption);//修正后的树只显示父结点
                // Only a non-empty code selects. If several items share the key, the last one
                // visited depth-first stays selected.
                if (!string.IsNullOrEmpty(code))
                {
                    if (item.Key == code)
                        treeEditor.SelectedNode = node;
                }
                len = BuildGridTree(treeEditor, item.Childs, node, maxLen, code, style);
                if (len > maxLen)
                    maxLen = len;
            }
            return maxLen;
        }

        /// <summary>
        /// 根据数据构建树视图
        /// </summary>
        /// <param name="childItems">数据</param>
        /// <param name="parent">父节点</param>
        /// <param name="maxLen">当前最大长度</param>
        /// <returns>最大长度</returns>
        private static int BuildGridTree(TreeView treeEditor, List<TreeItem> childItems, TreeNode parent, int maxLen, string code, DataLinkEnumStyle style)
        {
            foreach (var item in childItems)
            {
                string caption = GetCaption(item.Key, item.Title, style);
                var len = System.Text.Encoding.Default.GetByteCount(caption);
                if (len > maxLen)
                    maxLen = len;
                var node = new TreeNode();
                node = parent.Nodes.Add(caption);//修正后的树只显示父结点
                if (!string.IsNullOrEmpty(code))
                {
                    if (item.Key == code)
                        treeEditor.SelectedNode = node;
                }
                len = BuildGridTree(treeEditor, item.Childs, node, maxLen, code, style);
                if (len > maxLen)
                    maxLen = len;
            }
            return maxLen;
        }

        /// <summary>
        /// 根据父节点关系构建树结构
        /// </summary>
        /// <param name="childItems">数据</param>
        /// <param name="itemFinder">按代码查找节点</param>
        /// <returns>根节点列表</returns>
        internal static List<TreeItem> BuildTree(List<TreeItem> childItems, Dictionary<string, TreeItem> itemFinder)
        {
            var resList = new List<TreeItem>();
            TreeItem parentItem;
            foreach (var item in childItems)
            {
                if (string.IsNullOrEmpty(item.Parent))
                {
                    resList.Add(item);
                }
                else
                {
                    if (itemFinder.TryGetValue(item.Parent, out parentItem))
                        parentItem.Childs.Add(item);
                    else
                        resList.Add(item);
                }
            }
            return resList;
        }

        /// <summary>
        /// Scans lines in order and turns each value entry into a TreeItem. Its Parent is the
        /// bracketed owner name (null for root), and it is registered by key in itemFinder. maxTree
        /// takes the newest title of a versioned entry instead of filtering by month. The SupportDV
        /// line sets the month offset only for lines after it; earlier lines are filtered with 0.
        /// Two items with the same key make Dictionary.Add throw.
        /// </summary>
        internal static List<TreeItem> GetTreeItems(string[] entityList, bool maxTree, out Dictionary<string, TreeItem> itemFinder)
        {
            itemFinder = new Dictionary<string, TreeItem>();
            // Versioned parsing applies to every line once any line mentions SupportDV, even to
            // lines before it.
            bool isSuppotVersion = IsSupportVersion(entityList);

            var resList = new List<TreeItem>();
            int time = 0;           //月数差
            foreach (string Str in entityList)
            {
                if (string.IsNullOrEmpty(Str)) continue;
                // Only the text between the first and second '=' is used as the value.
                string[] items = Str.Split('=');
                // 该行属于实体树定义
                if (items.Length >= 2)
                {
                    // 判断该行属于哪个节点的
                    int startIndex = items[0].IndexOf('[');
                    int endIndex = items[0].IndexOf(']');
                    // Lines without '[' on the left are skipped. A '[' without a later ']' makes
                    // Substring throw.
                    if (startIndex == -1) continue;

                    // Owner name between the first brackets, with surrounding double quotes
                    // trimmed; e.g. ["A01"] gives A01.
                    string parent = items[0].Substring(startIndex + 1, endIndex - startIndex - 1).Trim(new char[] { '"' });
                    // Setting lines (showType, noCache, version), compared case-insensitively,
                    // carry no tree entries.
                    if (parent.Equals("showType", System.StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (parent.Equals("noCache", System.StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (parent.Equals("version", System.StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (parent.Equals("SupportDV", System.StringComparison.OrdinalIgnoreCase))
                    {
                        // For a value beginning with '[', splitting on ',', '[' and ']' leaves an
                        // empty first cell. cells[3] is therefore the third listed field, read as
                        // the minimum year-month.
                        string[] cells = items[1].Split(new char[] { ',', '[', ']' });
                        string minDate = cells[3].Trim(new char[] { '"' });
                        // Offset in whole months from that year-month to Time; see CalculateMonth.
                        time = CalculateMonth(minDate, Time);
                        continue;
                    }
                    bool isRoot = parent.Equals("root", System.StringComparison.OrdinalIgnoreCase);
                    // The value, minus its trailing ';', is converted to JsonObject and enumerated
                    // as a key-to-object dictionary.
                    JsonObject jo = (JsonObject)(items[1].TrimEnd(new char[] { ';' }));

                    foreach (System.Collections.Generic.KeyValuePair<string, object> child in (System.Collections.Generic.Dictionary<string, object>)jo)
                    {
                        var currentChild = FindChild(child, isSuppotVersion, time, maxTree);
                        // Entries with no version valid for the offset come back null and are left
                        // out, as are empty keys.
                        if (currentChild == null || string.IsNullOrEmpty(child.Key))
                            continue;

                        if (!string.IsNullOrEmpty(child.Key))
                        {
                            if (child.Key.Equals(StaticEntityTree.KeyArray))
                                continue;
                        }

                        // Children of the root line get a null Parent so BuildTree treats them as
                        // roots.
                        currentChild.Parent = isRoot ? null : parent;
                        resList.Add(currentChild);
                        itemFinder.Add(currentChild.Key, currentChild);
                    }
                }
            }
            return resList;
        }

        /// <summary>
        /// Without versioning, the value's text with quotes trimmed is the title. With versioning,
        /// the value is a list of [start, end, title] entries scanned from last to first. maxTree
        /// takes the last entry outright; otherwise the first entry (from the end) with start &lt;=
        /// minusTime and either minusTime &lt; end or end == -1 wins. E.g. with [0,12,A] and
        /// [12,-1,B], offset 15 gives B, 5 gives A, and -1 gives null. An empty list gives null
        /// even with maxTree.
        /// </summary>
        private static TreeItem FindChild(KeyValuePair<string, object> child, bool isMultVer, int minusTime, bool maxTree)
        {
            if (!isMultVer)
            {
                return new TreeItem { Key = child.Key, Title = child.Value.ToString().Trim(new char[] { '"' }) };
            }

            ArrayList pair = (ArrayList)(child.Value);
            for (int i = pair.Count - 1; i >= 0; i--)
            {
                ArrayList temp = (ArrayList)(pair[i]);
                if (maxTree)
                {
                    return new TreeItem { Key = child.Key, Title = temp[2].ToString().Trim(new char[] { '"' }) };
                }

                // Start and end are unboxed as int, so the cast fails if the parsed numbers are
                // boxed as another type.
                int start = (int)temp[0];
                int end = (int)temp[1];
                if (minusTime >= start)
                {
                    if (minusTime < end || end == -1)
                    {
                        return new TreeItem { Key = child.Key, Title = temp[2].ToString().Trim(new char[] { '"' }) };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A plain substring test over the non-empty lines, so the text SupportDV anywhere, even
        /// inside a title, switches on versioned parsing.
        /// </summary>
        private static bool IsSupportVersion(string[] entityList)
        {
            foreach (string Str in entityList)
            {
                if (string.IsNullOrEmpty(Str)) continue;
                if (Str.Contains("SupportDV"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reference date for month offsets. It is static, so it is shared by every tree built
        /// afterwards.
        /// </summary>
        public static DateTime Time
        {
            set
            {
                if (_time != value)
                {
                    _time = value;
                }
            }
            get
            {
                return _time;
            }
        }

        /// <summary>
        /// Builds the tree straight from the script without TreeItem. Each line becomes a
        /// code-to-version dictionary under its owner name in arr. Versions are filtered either by
        /// the month offset cha (single edition) or by the allEdition rule. Nodes are then placed
        /// from the root entry downward. Unlike GenerateTree, it does not strip _keysArray or
        /// resize the view, and a null script throws.
        /// </summary>
        public static void VersionStaticTreeClass(TreeView treeView, string JSStr, DataLinkEnumStyle style, bool allEdition)
        {
            Dictionary<string, Dictionary<string, object>> arr = new Dictionary<string, Dictionary<string, object>>();
            // parent and child map codes to nodes at alternating depths;
            // VersionTreeFindRootAndGenerate puts each new level into the other map.
            var parent = new Dictionary<string, TreeNode>();
            var child = new Dictionary<string, TreeNode>();
            string[] strarr = JSStr.Split(new char[] { '\n' });

            Dictionary<string, object> tmpDic = new Dictionary<string, object>();
            string strarr1;
            string strInfo;
            foreach (string Str1 in strarr)
            {
                strarr1 = Str1.Replace("\"", "");
                int beginPoint = Str1.IndexOf("[");
                int endPoint = Str1.IndexOf("]");
                if (beginPoint != -1)
                {
                    int equalPoint = strarr1.IndexOf("=");
                    int valueLengh = strarr1.Length;
                    // Indexes come from the quoted line, but the substring is cut from the
                    // unquoted one, so the length drops the bracket and both quotes. In
                    // x["abc"]=..., '[' is at 1 and ']' at 7, giving Substring(2, 3) = abc from
                    // x[abc]=... . The owner name must therefore be double-quoted, with no quote
                    // before it.
                    string key = strarr1.Substring(beginPoint + 1, endPoint - beginPoint - 3);
                    if (key.Equals("showType", System.StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (key.Equals("noCache", System.StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (key.Equals("version", System.StringComparison.OrdinalIgnoreCase))
                        continue;
                    tmpDic = new Dictionary<string, object>();
                    // Matched case-sensitively here, unlike the setting names above.
                    if (key == "SupportDV")
                    {
                        // Skips '=' and the two characters after it, drops the last two characters
                        // of the line, then reads three comma-separated fields. SupportVersion and
                        // NeedReload are true only for "1", and the third field is MinTime.
                        strInfo = strarr1.Substring(equalPoint + 3, valueLengh - equalPoint - 5);
                        string[] tmpArray = strInfo.Split(new char[] { ',' });
                        SupportVersion = tmpArray[0] == "1" ? true : false;
                        NeedReload = tmpArray[1] == "1" ? true : false;
                        MinTime = tmpArray[2];
                        // All-edition builds do not filter by month, so cha keeps whatever an
                        // earlier call left.
                        if (!allEdition)
                        {
                            cha = CalculateMonth(MinTime, Time);
                        }
                        continue;
                    }
                    // The value is taken from the original line, quotes intact, between the first
                    // and second '='.
                    string str3 = Str1.TrimStart(new char[] { 'x' }).TrimEnd(new char[] { ';' }).Split(new char[] { '=' })[1];
                    JsonObject info = (JsonObject)str3;
                    if (!allEdition)
                    {
                        ArrayList tempList;
                        foreach (System.Collections.Generic.KeyValuePair<string, object> Str in (System.Collections.Generic.Dictionary<string, object>)info)
                        {
                            tempList = new ArrayList();
                            // With several versions, FindCurrent picks one for cha or none. A
                            // single version is kept when start <= cha < end, with end -1 read as
                            // 9999; e.g. cha 16 keeps [12,-1,...] and drops [0,12,...].
                            if (((ArrayList)Str.Value).Count > 1)
                            {
                                tempList = FindCurrent((ArrayList)Str.Value);
                                if (tempList != null)
                                {
                                    tmpDic.Add(Str.Key, tempList);
                                }
                            }
                            else
                            {
                                tempList = (ArrayList)((ArrayList)Str.Value)[0];
                                int start = (int)tempList[0];
                                int end = ((int)tempList[1]) == -1 ? 9999 : ((int)tempList[1]);
                                if ((cha >= start && cha < end))
                                {
                                    tmpDic.Add(Str.Key, ((ArrayList)Str.Value)[0]);
                                }
                            }
                        }
                        // arr.Add throws if the same owner name appears on two lines.
                        arr.Add(key, tmpDic);
                    }
                    else
                    {
                        ArrayList tempList;
                        foreach (System.Collections.Generic.KeyValuePair<string, object> Str in (System.Collections.Generic.Dictionary<string, object>)info)
                        {
                            tempList = new ArrayList();
                            if (((ArrayList)Str.Value).Count > 1)
                            {
                                for (int i = 0; i < ((ArrayList)Str.Value).Count; ++i)
                                {
                                    object obj = ((ArrayList)Str.Value)[i];
                                    // All-edition rule: a version is kept when it has four
                                    // elements or an open end (-1), regardless of cha.
                                    if (((ArrayList)obj).Count == 4 || System.Convert.ToInt32(((ArrayList)obj)[1]) == -1)
                                    {
                                        tmpDic.Add(Str.Key, obj);
                                    }
                                }
                            }
                            else
                            {
                                tempList = (ArrayList)((ArrayList)Str.Value)[0];
                                if (tempList.Count == 4 || System.Convert.ToInt32(tempList[1]) == -1)
                                {
                                    tmpDic.Add(Str.Key, ((ArrayList)Str.Value)[0]);
                                }
                            }
                        }
                        arr.Add(key, tmpDic);
                    }
                }
            }

            // A missing root line makes this lookup throw. Root entries become top-level nodes,
            // captioned from element 2 of their version list.
            Dictionary<string, object> root = arr["root"];
            foreach (KeyValuePair<string, object> kv in root)
            {
                ArrayList arl = (ArrayList)kv.Value;
                string caption = GetCaption(kv.Key, arl[2].ToString(), style);
                TreeNode itemChild = treeView.Nodes.Add(caption);
                parent.Add(kv.Key, itemChild);
            }
            // Groups are visited in arr's enumeration order. A group whose owner node has not been
            // created yet finds no match, and its entries are not shown.
            foreach (KeyValuePair<string, Dictionary<string, object>> kv in arr)
            {
                if (kv.Key != "" && kv.Value != null)
                {
                    VersionTreeFindRootAndGenerate(kv.Key, kv.Value, style, treeView, parent, child);
                }
            }
        }

        /// <summary>
        /// Adds the group's entries under the owner node found by key in either map. Entries under
        /// a node from root go into child, and entries under a node from child go back into root,
        /// so depth alternates between the maps. A code already in the target map makes Add throw.
        /// </summary>
        private static void VersionTreeFindRootAndGenerate(string key, Dictionary<string, object> dictionary, DataLinkEnumStyle style, TreeView treeView, Dictionary<string, TreeNode> root, Dictionary<string, TreeNode> child)
        {
            TreeNode tempNode;
            if (root.TryGetValue(key, out tempNode))
            {
                foreach (KeyValuePair<string, object> kv in dictionary)
                {
                    ArrayList arl = (ArrayList)kv.Value;
                    string caption = GetCaption(kv.Key, arl[2].ToString(), style);
                    TreeNode itemChild = tempNode.Nodes.Add(caption);
                    child.Add(kv.Key, itemChild);
                }
            }
            if (child.TryGetValue(key, out tempNode))
            {
                foreach (KeyValuePair<string, object> kv in dictionary)
                {
                    ArrayList arl = (ArrayList)kv.Value;
                    string caption = GetCaption(kv.Key, arl[2].ToString(), style);
                    TreeNode itemChild = tempNode.Nodes.Add(caption);
                    root.Add(kv.Key, itemChild);//key,child
                }
            }
        }

        /// <summary>
        /// Whole-month difference from a year-month string to dateTime, ignoring days. If
        /// dateTime's year is two later and its month is 3 while mintime's month is 11, the result
        /// is 2*12 + (3 - 11) = 16. The string needs at least a year and a month separated by '-'.
        /// </summary>
        private static int CalculateMonth(string mintime, System.DateTime dateTime)
        {
            int year = dateTime.Year - System.Convert.ToInt32(mintime.Split(new char[] { '-' })[0]);
            int month = dateTime.Month - System.Convert.ToInt32(mintime.Split(new char[] { '-' })[1]);
            return year * 12 + month;
        }

        /// <summary>
        /// Scans every version and keeps the last one with start &lt;= cha and either cha &lt; end
        /// or end == -1, returning null when none fits. With [0,12] and [10,-1] and cha 11, both
        /// match and the later one is returned.
        /// </summary>
        private static ArrayList FindCurrent(ArrayList pair)
        {
            ArrayList reArl = null;

            foreach (object obj in pair)
            {
                if (cha >= System.Convert.ToInt32(((ArrayList)obj)[0]))
                {
                    if ((cha < System.Convert.ToInt32(((ArrayList)obj)[1])) || System.Convert.ToInt32(((ArrayList)obj)[1]) == -1)
                    {
                        reArl = (ArrayList)obj;
                    }
                }
            }
            return reArl;
        }

        /// <summary>
        /// TitleCode joins as code|title, Code shows the code, and Title or any other style shows
        /// the title.
        /// </summary>
        internal static string GetCaption(string code, string title, DataLinkEnumStyle captionStyle)
        {
            switch (captionStyle)
            {
                case DataLinkEnumStyle.TitleCode:
                    return string.Format("{0}|{1}", code, title);
                case DataLinkEnumStyle.Code:
                    return string.Format("{0}", code);
                case DataLinkEnumStyle.Title:
                    return string.Format("{0}", title);
                default:
                    return string.Format("{0}", title);
            }
        }

        /// <summary>
        /// Same alternating-map placement as VersionTreeFindRootAndGenerate, but dicvalue is a
        /// comma-separated list of code:title pairs such as A:Alpha,B:Beta. A pair without ':'
        /// makes the [1] index throw. Returns the largest caption byte count among the placed
        /// pairs, or 0.
        /// </summary>
        private static int FindRootAndGenerate(string dickey, string dicvalue, DataLinkEnumStyle style, TreeView treeview, Dictionary<string, TreeNode> dic,
            Dictionary<string, TreeNode> dicRoot)
        {
            int widthindex = 0;//定义tree的宽度

            TreeNode tempNode;
            if (dicRoot.TryGetValue(dickey, out tempNode))
            {
                string[] temp = dicvalue.Split(new char[] { ',' });
                foreach (string partstr in temp)
                {
                    string caption = GetCaption(partstr.Split(new char[] { ':' })[0], partstr.Split(new char[] { ':' })[1], style);
                    int index = System.Text.Encoding.Default.GetByteCount(caption);
                    if (widthindex < index)
                    {
                        widthindex = index;
                    }
                    //用代码、名称方式创建节点
                    TreeNode itemChild = tempNode.Nodes.Add(caption);
                    dic.Add(partstr.Split(new char[] { ':' })[0], itemChild);
                }
            }

            if (dic.TryGetValue(dickey, out tempNode))
            {
                string[] temp = dicvalue.Split(new char[] { ',' });
                foreach (string partstr in temp)
                {
                    string caption = GetCaption(partstr.Split(new char[] { ':' })[0], partstr.Split(new char[] { ':' })[1], style);
                    int index = System.Text.Encoding.Default.GetByteCount(caption);
                    if (widthindex < index)
                    {
                        widthindex = index;
                    }
                    //用代码、名称方式创建节点
                    TreeNode itemChild = tempNode.Nodes.Add(caption);
                    dicRoot.Add(partstr.Split(new char[] { ':' })[0], itemChild);//key,child
                }
            }

            return widthindex;
        }
        /// <summary>
        /// Parsed entry: Parent is the owner code (null for root entries), Key is the entry code
        /// and Title its caption text. Childs starts empty so BuildTree can append to it.
        /// </summary>
        internal class TreeItem
        {
            public string Parent;
            public string Key;
            public string Title;
            public List<TreeItem> Childs = new List<TreeItem>();
        }
    }
}
