/*
 * Finds, for one data link on one form, the run conditions and fetch formulas that apply to it,
 * reading all definitions through the runtime view controller. GetConditionFormulas gathers
 * condition texts from the form groups, the form, the fixed row and column conditions and the
 * matching floating rows. GetFetchFomula takes the fetch formulas from the form's analysis
 * definition and keeps each one whose target coordinate matches the link's row and column, as
 * decided by MatchCoordinate. MatchCoordinate passes each coordinate to MatchX. For wildcard
 * coordinates, MatchX expands a brace range with GetItemList, substitutes items with
 * ReplaceCharWithString and evaluates the result through an analysis runner.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// 查询指定表、指定坐标的触发运行条件、取数公式
    /// </summary>
    public class AnalysisTraceQuery
    {
        /// <summary>
        /// 根据数据链接的坐标获取相关的运行条件
        /// </summary>
        public static List<string> GetConditionFormulas(int formId, int dataLinkId)
        {
            // Conditions are appended in a fixed order: form groups, the form, the column and row
            // conditions, then floating-row filters and conditions. Empty texts are never added,
            // so an empty result means either nothing applies or the link is unknown.
            List<string> conditions = new List<string>();
            CaltaFen.ROL.Definitions.IRunTimeViewController runtimeViewCtrlWithNow = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CaltaFen.ROL.Definitions.DataLinkDefine dataLink = runtimeViewCtrlWithNow.QueryDataLinkDefine(dataLinkId);
            // An unknown data link ends the lookup with an empty list before anything else is
            // read, because its PosX, PosY and region are needed below.
            if (dataLink == null)
            {
                return conditions;
            }

            IList<CaltaFen.ROL.Definitions.FormGroup> formGroups = runtimeViewCtrlWithNow.GetFormGroupsByFormId(formId);
            if (formGroups != null && formGroups.Count > 0)
            {
                foreach (CaltaFen.ROL.Definitions.FormGroup formGroup in formGroups)
                {
                    if (!string.IsNullOrEmpty(formGroup.FetchCondition))
                    {
                        conditions.Add(formGroup.FetchCondition);
                    }
                }
            }

            CaltaFen.ROL.Definitions.FormDefine form = runtimeViewCtrlWithNow.QueryFormById(formId);
            if (form != null)
            {
                if (!string.IsNullOrEmpty(form.FetchCondition))
                {
                    conditions.Add(form.FetchCondition);
                }

                // The analysis definition is rebuilt from the form's stored AnalData; when that
                // gives null, only the group and form conditions are returned.
                CaltaFen.ROL.Definitions.View.FormAnalDefine formAnalDefine = CaltaFen.ROL.Definitions.View.FormAnalDefine.ToAnalDefine(form.AnalData);
                // The column list is indexed by PosX and the row list by PosY. The Count checks
                // skip positions past the end, so PosX 5 with three column conditions adds
                // nothing.
                if (formAnalDefine != null)
                {
                    //固定行列区域
                    if (formAnalDefine.ColCondition.Count > dataLink.PosX && !string.IsNullOrEmpty(formAnalDefine.ColCondition[dataLink.PosX]))
                    {
                        conditions.Add(formAnalDefine.ColCondition[dataLink.PosX]);
                    }
                    if (formAnalDefine.RowCondition.Count > dataLink.PosY && !string.IsNullOrEmpty(formAnalDefine.RowCondition[dataLink.PosY]))
                    {
                        conditions.Add(formAnalDefine.RowCondition[dataLink.PosY]);
                    }

                    //浮动行列表
                    CaltaFen.ROL.Definitions.DataRegionDefine dataRegion = runtimeViewCtrlWithNow.QueryDataRegionDefine(dataLink.DataRegionID);
                    if (dataRegion != null)
                    {
                        // Only row-list and row-float regions take floating-row settings. For
                        // ROW_LIST the floating entry number is compared with PosX, and for
                        // ROW_FLOAT with PosY.
                        if (dataRegion.RegionKind == CaltaFen.ROL.Definitions.DataRegionKind.ROW_LIST || dataRegion.RegionKind == CaltaFen.ROL.Definitions.DataRegionKind.ROW_FLOAT)
                        {
                            int pos = dataRegion.RegionKind == CaltaFen.ROL.Definitions.DataRegionKind.ROW_LIST ? dataLink.PosX : dataLink.PosY;
                            // Every floating entry with that number contributes its filter before
                            // its condition, so repeated entries add repeated texts.
                            foreach (CaltaFen.ROL.Definitions.View.FloatingRowListProp p in formAnalDefine.FloatingRows)
                            {
                                if (p.Num == pos)
                                {
                                    if (!string.IsNullOrEmpty(p.ListFilter))
                                    {
                                        conditions.Add(p.ListFilter);
                                    }
                                    if (!string.IsNullOrEmpty(p.ListCondition))
                                    {
                                        conditions.Add(p.ListCondition);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return conditions;
        }

        /// <summary>
        /// 根据坐标在指定的窗体中查找符合条件的取数公式
        /// </summary>
        public static List<string> GetFetchFomula(int formId, int dataLinkId, CaltaFen.Nep.IContext rolContext)
        {
            // Every early exit below (unknown form or link, no analysis definition, no fetch
            // formulas) returns this empty list instead of throwing.
            List<string> formulas = new List<string>(1);

            CaltaFen.ROL.Definitions.IRunTimeViewController runtimeViewCtrlWithNow = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CaltaFen.ROL.Definitions.FormDefine form = runtimeViewCtrlWithNow.QueryFormById(formId);
            CaltaFen.ROL.Definitions.DataLinkDefine dataLink = runtimeViewCtrlWithNow.QueryDataLinkDefine(dataLinkId);
            if (form == null || dataLink == null)
            {
                return formulas;
            }

            CaltaFen.ROL.Definitions.View.FormAnalDefine formAnalDefine = CaltaFen.ROL.Definitions.View.FormAnalDefine.ToAnalDefine(form.AnalData);
            if (formAnalDefine == null)
            {
                return formulas;
            }

            if (formAnalDefine.FetchFormulas == null || formAnalDefine.FetchFormulas.Count <= 0)
            {
                return formulas;
            }

            foreach (string formula in formAnalDefine.FetchFormulas)
            {
                // The link's RowNum is compared with the first bracket coordinate and its ColNum
                // with the second.
                if (MatchCoordinate(formula, dataLink.RowNum, dataLink.ColNum, rolContext))
                {
                    formulas.Add(formula);
                }
            }

            return formulas;
        }

        /// <summary>
        /// 取数公式和指定坐标的匹配
        /// </summary>
        private static bool MatchCoordinate(string expression, int x, int y, CaltaFen.Nep.IContext rolContext)
        {
            // A text starting with // is treated as commented out. Any text lacking =, [ or ]
            // cannot carry a target coordinate, so none of these match.
            if (expression.StartsWith("//") || !expression.Contains("=") || !expression.Contains("[") || !expression.Contains("]"))
            {
                return false;
            }

            //行列坐标从等号往回搜寻               
            int index_equal = expression.IndexOf('=');
            int index_left_bracket = -1;
            int index_right_bracket = -1;
            int index_comma = -1;
            bool valid = false;
            // Each = is tried from left to right. The text before it must contain a last [ that is
            // followed by a comma and then by the last ]. For A[2,5]=B the first = is at index 6,
            // and the prefix A[2,5] has [ at 1, the comma at 3 and ] at 5, so the search stops at
            // once.
            while (index_equal >= 0)
            {
                string area = expression.Substring(0, index_equal);
                index_left_bracket = area.LastIndexOf('[');
                index_right_bracket = area.LastIndexOf(']');
                if (index_left_bracket >= 0)
                {
                    index_comma = area.IndexOf(',', index_left_bracket);
                }

                if (index_left_bracket >= 0 && index_comma > index_left_bracket && index_right_bracket > index_comma)
                {
                    valid = true;
                    break;
                }
                // No usable pair comes before this =, so the next = is tried. When none is left,
                // IndexOf returns -1 and the loop ends with valid still false.
                index_equal = expression.IndexOf('=', index_equal + 1);
            }

            if (!valid)
            {
                return false;
            }

            // X and Y are the trimmed texts on either side of the comma, 2 and 5 in the example
            // above. They may be plain numbers or contain the * wildcard.
            string X = expression.Substring(index_left_bracket + 1, index_comma - index_left_bracket - 1).Trim();
            string Y = expression.Substring(index_comma + 1, index_right_bracket - index_comma - 1).Trim();

            //匹配取数区域范围
            int index_range_left_Bracket = expression.LastIndexOf("{");
            int index_range_rigth_Bracket = expression.LastIndexOf("}");
            // The last {...} group in the whole expression is the value range. Each substring
            // below keeps the opening { and drops the closing }, and GetItemList later strips the
            // {. With no braces both indexes are -1, the test fails and both ranges stay empty.
            string areaValue = string.Empty;
            string colValue = string.Empty;

            //如果存在取数区域
            if (index_range_left_Bracket < index_range_rigth_Bracket)
            {
                //如果Y是复合通配符，分别匹配X,Y
                if (Y.Contains("*"))
                {
                    // When Y has a wildcard, the last group is the column range and the group
                    // before it, if any, is the row range. For T[*,*]{1~3}{4,6}=x the column range
                    // is {4,6 and the row range {1~3. When Y has no wildcard, the single group is
                    // the row range and Y is compared as plain text.
                    colValue = expression.Substring(index_range_left_Bracket, index_range_rigth_Bracket - index_range_left_Bracket);
                    string tempExp = expression.Substring(0, index_range_left_Bracket);
                    index_range_left_Bracket = tempExp.LastIndexOf("{");
                    index_range_rigth_Bracket = tempExp.LastIndexOf("}");

                    if (index_range_left_Bracket < index_range_rigth_Bracket)
                    {
                        areaValue = tempExp.Substring(index_range_left_Bracket, index_range_rigth_Bracket - index_range_left_Bracket);
                    }
                }
                else
                {
                    //Y是具体的值，单独匹配X即可
                    areaValue = expression.Substring(index_range_left_Bracket, index_range_rigth_Bracket - index_range_left_Bracket);
                }
            }

            // Both coordinates must match. A wildcard coordinate with an empty range matches any
            // value.
            return MatchX(x, X, areaValue, rolContext) && MatchX(y, Y, colValue, rolContext);
        }

        /// <summary>
        /// Decides whether x satisfies the coordinate text stringX. Without * it is a plain text
        /// comparison, so 05 does not match 5. A lone * matches when x is one of the range items. A
        /// longer text such as *+1 has each range item put in place of each * in turn; the result
        /// is evaluated, and the text matches when some static result equals x as text.
        /// </summary>
        private static bool MatchX(int x, string stringX, string areaString, CaltaFen.Nep.IContext rolContext)
        {
            if (string.IsNullOrEmpty(stringX))
            {
                return false;
            }

            bool containsSysKey = stringX.Contains("*");
            string xString = x.ToString();

            if (!containsSysKey)
            {
                return stringX.Equals(xString);
            }

            string[] items = GetItemList(areaString, ',', '~', "{", "}");
            // When no range was given or none could be read, a wildcard matches every value.
            if (items == null || items.Length <= 0)
            {
                return true;
            }

            if (stringX.Length == 1)
            {
                List<string> temp = new List<string>(items);
                return temp.Contains(xString);
            }
            else
            {
                // A runner is created only on this path, because only compound wildcard texts need
                // parsing and evaluating.
                CaltaFen.ROL.DataAccess.IAnalRunner runner = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewAnalRunner(rolContext);
                for (int i = 0, count = stringX.Length; i < count; i++)
                {
                    if (stringX[i] == '*')
                    {
                        //某个字符为通配符，分别带入取数区域中的值，看该行列是否匹配该行列表取数公式
                        foreach (string item in items)
                        {
                            try
                            {
                                com.miletra.expression.nodes.Expression exp = runner.ParserSimpleEvalFormula(ReplaceCharWithString(stringX, i, item));
                                // Results that depend on dynamic data are rejected. A substitution
                                // that fails to parse or evaluate is dropped by the empty catch,
                                // and the next item is tried.
                                if (!exp.ContainsDynamicData && exp.GetResult(null).AsString.Equals(xString))
                                {
                                    return true;
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the one character at charIndex with str, so (a*b, 1, 7) gives a7b. A negative
        /// index puts str in front, and an index at or past the end appends it.
        /// </summary>
        private static string ReplaceCharWithString(string oldString, int charIndex, string str)
        {
            if (charIndex < 0)
            {
                return str + oldString;
            }

            if (charIndex >= oldString.Length)
            {
                return oldString + str;
            }

            return string.Format("{0}{1}{2}", oldString.Substring(0, charIndex), str, charIndex == oldString.Length - 1 ? string.Empty : oldString.Substring(charIndex + 1));
        }

        /// <summary>
        /// 获取字符串列表
        /// </summary>
        /// <returns>字符串列表</returns>
        private static string[] GetItemList(string area, char splitChar, char rangeSplitChar, string benginString, string endString)
        {
            #region 去掉前后标识符
            // The area is read only when it starts with the begin marker. Otherwise str stays
            // empty and an empty array is returned. A trailing end marker is removed as well.
            string str = string.Empty;
            if (!string.IsNullOrEmpty(benginString))
            {
                if (area.StartsWith(benginString))
                {
                    if (area.Length > benginString.Length)
                    {
                        str = area.Substring(benginString.Length);
                    }
                    else
                    {
                        str = string.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(endString))
            {
                if (str.EndsWith(endString))
                {
                    str = str.Remove(str.Length - endString.Length);
                }
            }
            #endregion

            if (string.IsNullOrEmpty(str))
            {
                return new string[0];
            }

            // Items are split on the item separator and on the range separator. For 1~4,7: the ~
            // ends item 1, the comma ends item 4 and fills in 2 and 3, and the end of text gives
            // 7. The result is 1,4,2,3,7, unsorted, which is enough for the Contains checks that
            // use it.
            List<string> items = new List<string>(10);
            int index = 0;
            //读取的开始位置
            int index_read_from = 0;
            bool preHasRange = false;
            while (index < str.Length)
            {
                char c = str[index];
                if (c == splitChar)
                {
                    //读取截止
                    string temp = str.Substring(index_read_from, index - index_read_from);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        items.Add(temp);
                    }

                    //如果前一个是截取字符，补充中间的所有值
                    if (preHasRange)
                    {
                        int count = items.Count;
                        if (count > 1)
                        {
                            // The two newest items are the range ends. Non-numeric text throws and
                            // is swallowed, leaving the range unfilled, and a reversed range such
                            // as 4~1 adds nothing.
                            try
                            {
                                int start = Convert.ToInt32(items[count - 2]) + 1;
                                int end = Convert.ToInt32(items[count - 1]);
                                while (start < end)
                                {
                                    items.Add(start.ToString());
                                    start++;
                                }
                            }
                            catch
                            {

                            }

                        }
                    }

                    index++;
                    index_read_from = index;
                    preHasRange = false;
                }
                else if (c == rangeSplitChar)
                {
                    //读取截止
                    string temp = str.Substring(index_read_from, index - index_read_from);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        items.Add(temp);
                    }
                    // A ~ marks a range only once at least one item exists, so a leading ~ is
                    // ignored.
                    if (items.Count > 0)
                    {
                        preHasRange = true;
                    }
                    index++;
                    index_read_from = index;

                }
                else
                {
                    index++;
                }
            }

            // Text after the last separator becomes the final item. A range that closes the string
            // is filled here, just as it would be at a comma.
            string last = str.Substring(index_read_from, index - index_read_from);
            if (!string.IsNullOrEmpty(last))
            {
                items.Add(last);
            }

            //最后一个是截取字符，补充中间的所有值
            if (preHasRange)
            {
                int count = items.Count;
                if (count > 1)
                {
                    try
                    {
                        int start = Convert.ToInt32(items[count - 2]) + 1;
                        int end = Convert.ToInt32(items[count - 1]);
                        while (start < end)
                        {
                            items.Add(start.ToString());
                            start++;
                        }

                    }
                    catch
                    {

                    }

                }
            }

            return items.ToArray();
        }

    }
}
