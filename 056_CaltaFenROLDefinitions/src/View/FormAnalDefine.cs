/*
 * Holds one analysis form's settings and converts them to and from the byte block saved in the
 * database. ToAnalData writes INI-like text: an optional [General] section for embedded analysis,
 * three counted list sections, one [F{n}] block per floating row and an optional [SYS_Info]
 * section, joined with CRLF. ToAnalDefine decodes the same text line by line, reading the General
 * keys from the top and then the three lists in order, each moving a shared start index forward.
 * Floating rows and the SYS_Info keys are then read from that index on. A parse error, or a result
 * holding no setting, gives null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.Definitions.View
{
    /// <summary>
    /// 分析表对象封装
    /// </summary>
    public class FormAnalDefine
    {
        public const String DefaultShowCaption = "分析";

        /// <summary>
        /// 列过滤条件
        /// </summary>
        public List<String> ColCondition { get; set; }

        /// <summary>
        /// 行过滤条件
        /// </summary>
        public List<String> RowCondition { get; set; }

        /// <summary>
        /// 取数公式
        /// </summary>
        public List<String> FetchFormulas { get; set; }

        /// <summary>
        /// 浮动行参数集合
        /// </summary>
        public List<FloatingRowListProp> FloatingRows { get; set; }

        /// <summary>
        /// 表菜单名称
        /// </summary>
        public String MenuCaption { get; set; }

        /// <summary>
        /// 来源任务
        /// </summary>
        public int SourceTask { get; set; }

        /// <summary>
        /// 删除数据范围
        /// </summary>
        public bool DeleteData { get; set; }

        /// <summary>
        /// 数据范围条件
        /// </summary>
        public String SelectCondition { get; set; }

        /// <summary>
        /// 显示分析表选择
        /// </summary>
        public bool ShowTableSel { get; set; }

        /// <summary>
        /// 选择下属全部
        /// </summary>
        public bool SelUnitAll { get; set; }

        /// <summary>
        /// 嵌入分析显示条件
        /// </summary>
        public String ShowCondition { get; set; }

        /// <summary>
        /// 嵌入分析按钮名称
        /// </summary>
        public String ShowCaption { get; set; }

        /// <summary>
        /// 是否直接执行分析
        /// </summary>
        public bool AutoExecute { get; set; }

        /// <summary>
        /// 单位取值方法
        /// </summary>
        public String UnitFindMode { get; set; }

        /// <summary>
        /// 单位选择条件
        /// </summary>
        public String FindCondition { get; set; }

        /// <summary>
        /// 检查嵌入分析的参数是否完备
        /// </summary>
        public bool EmbeddedAnalysisSet
        {
            get
            {
                // Counts as set only when ShowCondition and FindCondition are not null,
                // UnitFindMode is not empty and, unless AutoExecute is on, ShowCaption is not
                // empty. After ToAnalDefine the two conditions are never null, because it replaces
                // null with an empty string.
                if (ShowCondition == null
                 || (AutoExecute == false && string.IsNullOrEmpty(ShowCaption))
                    || string.IsNullOrEmpty(UnitFindMode) || FindCondition == null)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Starts every list empty rather than null, so ToAnalData's null checks pass for a new
        /// object and GetRowListProp can iterate.
        /// </summary>
        public FormAnalDefine()
        {
            this.ColCondition = new List<string>();
            this.RowCondition = new List<string>();
            this.FetchFormulas = new List<string>();
            this.FloatingRows = new List<FloatingRowListProp>();
        }

        /// <summary>
        /// Linear search returning the first floating row whose Num equals num, or null when none
        /// does.
        /// </summary>
        public FloatingRowListProp GetRowListProp(int num)
        {
            foreach (FloatingRowListProp p in FloatingRows)
            {
                if (p.Num == num)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// 将分析表对象封装成字节数组，用于向数据库保存
        /// </summary>
        public static byte[] ToAnalData(FormAnalDefine data)
        {
            string s = "";
            try
            {
                // Returns null without writing anything if any of the three lists is null; a null
                // FloatingRows instead throws inside the try and ends as an empty array.
                if ((data.ColCondition == null) || (data.RowCondition == null) || (data.FetchFormulas == null))
                    return null;


                // 嵌入分析参数
                if (!string.IsNullOrEmpty(data.UnitFindMode) &&
                    (!string.IsNullOrEmpty(data.ShowCaption) || data.AutoExecute))
                {
                    // Written only when UnitFindMode is set and either a caption exists or
                    // AutoExecute is on. Booleans go out through bool.ToString as "True" or
                    // "False", which ReadBoolean compares case-insensitively.
                    s += "[General]\r\n";
                    s += "ShowCondition=" + data.ShowCondition + "\r\n";
                    s += "ShowCaption=" + data.ShowCaption + "\r\n";
                    s += "AutoExecute=" + data.AutoExecute + "\r\n";
                    s += "UnitFindMode=" + data.UnitFindMode + "\r\n";
                    s += "FindCondition=" + data.FindCondition + "\r\n";
                }

                // 列过滤条件
                s += ConnectionItem(AnalConst.SecColCondition, data.ColCondition, AnalConst.Separator) + "\r\n\r\n";

                // 行过滤条件
                s += ConnectionItem(AnalConst.SecRowCondition, data.RowCondition, AnalConst.Separator) + "\r\n\r\n";

                // 取数公式
                s += ConnectionItem(AnalConst.SecFetchFormula, data.FetchFormulas, AnalConst.Separator) + "\r\n\r\n";

                // 浮动表参数
                foreach (FloatingRowListProp p in data.FloatingRows)
                {
                    // Header [F{Num}] with a Count line and the shared fields as Item_ lines; the
                    // fixed keys after it must stay in this order, because ReadFloatItem reads
                    // them by position.
                    s += ConnectionItem(String.Format(AnalConst.SecFloatingRow, p.Num), p.SharedFields, AnalConst.Separator);
                    
                    s += AnalConst.SecListCondition + "=" + p.ListCondition + AnalConst.Separator;
                    s += AnalConst.SecListFilter + "=" + p.ListFilter + AnalConst.Separator;
                    s += AnalConst.SecSortFields + "=" + p.SortFields + AnalConst.Separator;
                    s += AnalConst.SecSortFlags + "=" + p.SortFlags + AnalConst.Separator;
                    s += AnalConst.SecMaxRowCount + "=" + p.MaxRowCount + AnalConst.Separator;
                    s += AnalConst.SecClassifyFields + "=" + p.ClassifyFields + AnalConst.Separator;
                    s += AnalConst.SecClassifyWidths + "=" + p.ClassifyWidths + AnalConst.Separator;
                    // Stored as 0 or 1 rather than True or False and read back through
                    // Convert.ToInt32, so writer and reader must change together.
                    s += AnalConst.SecClassifySumOnly + "=" + Convert.ToInt32(p.ClassifySumOnly) + AnalConst.Separator; ;
                    s += AnalConst.SecGroupID + "=" + p.GroupID + AnalConst.Separator;
                    // The second separator leaves a blank line that closes this row's block;
                    // ReadFloatItem stops looking for the optional GroupID and NeedPlusRow keys on
                    // that line.
                    s += AnalConst.SecNeedPlusRow + "=" + Convert.ToInt32(p.NeedPlusRow) + AnalConst.Separator + AnalConst.Separator;
                }

                // Without a menu caption this section is left out, and on reading the missing keys
                // fall back to defaults, SourceTask to 1.
                if (!string.IsNullOrEmpty(data.MenuCaption))
                {
                    s += "[" + AnalConst.SecAnalGetInfo + "]\r\n";
                    s += AnalConst.SecMenuCaption + "=" + data.MenuCaption + "\r\n";
                    s += AnalConst.SecSourceTask + "=" + data.SourceTask + "\r\n";
                    s += AnalConst.SecDeleteData + "=" + data.DeleteData + "\r\n";
                    s += AnalConst.SecSelectionCondition + "=" + data.SelectCondition + "\r\n";
                    s += AnalConst.SecShowTableSel + "=" + data.ShowTableSel + "\r\n";
                    s += AnalConst.SecSelUnitAll + "=" + data.SelUnitAll + "\r\n";
                }
            }
            catch
            {
                s = "";
            }
            // Bytes use Encoding.Default, the same encoding ToAnalDefine decodes with; after an
            // exception above s is empty, so an empty array comes back.
            return Encoding.Default.GetBytes(s);
        }

        /// <summary>
        /// 生成Section内容并返回结果字符串
        /// </summary>
        private static string ConnectionItem(String Section, List<String> items, String Sep)
        {
            // Builds "[Section]", "Count=n" and one "Item_i=value" line per item, each ended by
            // Sep. Example: ColCondition with items a and b gives [ColCondition], Count=2,
            // Item_0=a, Item_1=b. Values go out as they are; on reading, GetKey keeps everything
            // after the first '='.
            string s = "";

            // 形成Section名
            s = "[" + Section + "]" + Sep;
            s += "Count=" + items.Count + Sep;

            int i = 0;
            foreach (String item in items)
            {
                s += "Item_" + i + "=" + item + Sep;
                i++;
            }

            return s;
        }

        /// <summary>
        /// 将字节数组中保存的分析参数解析成对象
        /// </summary>
        public static FormAnalDefine ToAnalDefine(byte[] data)
        {
            FormAnalDefine res = new FormAnalDefine();

            if (data == null)
                return null;

            try
            {
                // Must decode with the same encoding that ToAnalData used to write.
                string s = Encoding.Default.GetString(data);

                // Splits on CRLF only and keeps empty entries, so blank lines stay in place as
                // block ends for ReadFloatItem.
                string[] ls = s.Split(new String[] { "\r\n" }, StringSplitOptions.None);

                // Start index shared by the readers. The General keys are read from 0, each
                // ReadItem call moves it past its list's last item, and everything after
                // FetchFormula is read from there.
                int endid = 0;

                // Null becomes an empty string here and for FindCondition, so parsed objects never
                // hold null in the two fields that EmbeddedAnalysisSet tests against null.
                res.ShowCondition = ReadString(ls, AnalConst.SecShowCondition, endid) ?? string.Empty;
                res.ShowCaption = ReadString(ls, AnalConst.SecShowCaption, endid);
                res.AutoExecute = ReadBoolean(ls, AnalConst.SecAutoExecute, endid);
                res.UnitFindMode = ReadString(ls, AnalConst.SecUnitFindMode, endid);
                res.FindCondition = ReadString(ls, AnalConst.SecFindCondition, endid) ?? string.Empty;

                // 读取列过滤条件
                res.ColCondition = ReadItem(ls, AnalConst.SecColCondition, ref endid);

                // 读取行过滤条件
                res.RowCondition = ReadItem(ls, AnalConst.SecRowCondition, ref endid);

                // 读取取数公式
                res.FetchFormulas = ReadItem(ls, AnalConst.SecFetchFormula, ref endid);

                // 读取浮动行参数
                res.FloatingRows = ReadFloatItem(ls, AnalConst.SecFloatingRow, endid);

                // 读取表菜单名称
                res.MenuCaption = ReadString(ls, AnalConst.SecMenuCaption, endid);

                // 读取来源任务
                res.SourceTask = ReadInteger(ls, AnalConst.SecSourceTask, endid);

                // 读取删除数据范围
                res.DeleteData = ReadBoolean(ls, AnalConst.SecDeleteData, endid);

                // 读取数据范围条件
                res.SelectCondition = ReadString(ls, AnalConst.SecSelectionCondition, endid);

                // 读取显示分析表选择
                res.ShowTableSel = ReadBoolean(ls, AnalConst.SecShowTableSel, endid);

                // 选择下属全部
                res.SelUnitAll = ReadBoolean(ls, AnalConst.SecSelUnitAll, endid);

                // A definition in which no setting carries any value is returned as null.
                if (!checkFormAnalDefine(res))
                {
                    res = null;
                }
            }
            catch
            {
                res = null;
            }
            return res;
        }

        /// <summary>
        /// 验证分析表对象中必要参数
        /// </summary>
        private static bool checkFormAnalDefine(FormAnalDefine formAnalDefine)
        {
            // Returns true at the first sign of content: a non-empty list entry, any floating row,
            // a non-empty string, a set flag or a SourceTask above 0; only an object with none of
            // these gives false.
            if (formAnalDefine.ColCondition != null)
                foreach (String cc in formAnalDefine.ColCondition)
                {
                    if (!String.IsNullOrEmpty(cc))
                        return true;
                }

            if (formAnalDefine.RowCondition != null)
                foreach (String rc in formAnalDefine.RowCondition)
                {
                    if (!String.IsNullOrEmpty(rc))
                        return true;
                }

            if (formAnalDefine.FetchFormulas != null)
                foreach (String fc in formAnalDefine.FetchFormulas)
                {
                    if (!String.IsNullOrEmpty(fc))
                        return true;
                }

            // ReadFloatItem returns a list in every case, so FloatingRows is not null here for
            // parsed objects.
            if (formAnalDefine.FloatingRows.Count > 0)
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.ShowCondition))
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.ShowCaption))
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.UnitFindMode))
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.FindCondition))
            {
                return true;
            }

            if (formAnalDefine.AutoExecute)
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.MenuCaption))
            {
                return true;
            }

            if (formAnalDefine.SourceTask > 0)
            {
                return true;
            }

            if (!String.IsNullOrEmpty(formAnalDefine.SelectCondition))
            {
                return true;
            }

            if (formAnalDefine.DeleteData)
            {
                return true;
            }

            if (formAnalDefine.ShowTableSel)
            {
                return true;
            }

            if (formAnalDefine.SelUnitAll)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 读取列表属性
        /// </summary>
        private static List<String> ReadItem(String[] Lines, String Section, ref int endid)
        {
            List<String> l = new List<String>();

            int index = -1;
            for (int i = endid; i < Lines.Length; i++)
            {
                // Matches a header line where the section name starts after the first character,
                // as in "[RowCondition]". The loop does not stop at a match, so the last matching
                // line from endid on wins, and the Count line is the one after it.
                if (Lines[i].IndexOf(Section) > 0)
                    index = i + 1;
            }
            // A missing section gives null and leaves endid where it was.
            if (index < 0)
                return null;

            String Count = Lines[index];
            int cnt;

            // The Count value says how many lines follow; they are taken as the items in line
            // order, and their Item_ keys are not checked.
            if (int.TryParse(GetKey(Count), out cnt))
            {
                for (int i = 1; i <= cnt; i++)
                {
                    l.Add(GetKey(Lines[index + i]));
                }
            }
            else
                throw new Exception("读取" + Section + "分析表参数时出错");
            // The next search starts on the line after the last item. Example: header at 4,
            // Count=2 at 5, items at 6 and 7, so endid becomes 8.
            endid = index + cnt + 1;
            return l;
        }

        /// <summary>
        /// 读取字符串属性
        /// </summary>
        private static String ReadString(String[] Lines, String Section, int endid)
        {
            int index = -1;
            for (int i = endid; i < Lines.Length; i++)
            {
                // Any line containing the key name anywhere counts, and the last such line from
                // endid on wins; the value is the text after the first '='.
                if (Lines[i].IndexOf(Section) >= 0)
                    index = i;
            }

            if (index < 0)
                return null;

            String Line = Lines[index];

            return GetKey(Line);
        }

        /// <summary>
        /// 读取逻辑值属性
        /// </summary>
        private static bool ReadBoolean(String[] Lines, String Section, int endid)
        {
            int index = -1;
            for (int i = endid; i < Lines.Length; i++)
            {
                if (Lines[i].IndexOf(Section) >= 0)
                    index = i;
            }
            if (index < 0)
                return false;

            String Line = Lines[index];

            // Only "true" in any letter case reads as true; a missing key gives false.
            return GetKey(Line).ToLower() == Boolean.TrueString.ToLower();
        }

        /// <summary>
        /// 读取整数属性
        /// </summary>
        private static int ReadInteger(String[] Lines, String Section, int endid)
        {
            int intd;
            int index = -1;
            for (int i = endid; i < Lines.Length; i++)
            {
                if (Lines[i].IndexOf(Section) >= 0)
                    index = i;
            }
            if (index < 0)
            {
                // A missing key gives 1, the same as an unreadable value below.
                return 1;
            }

            String Line = Lines[index];

            String items = GetKey(Line);

            if (int.TryParse(items, out intd))
                return intd;

            //读错来源表默认为一
            return 1;
        }

        /// <summary>
        /// 从项目内分离出等号左右格式键值对
        /// </summary>
        private static String GetKey(String items, ref String Key)
        {
            // Splits on every '=' and returns only the second piece with "&equals;" turned into
            // '=', so "a=b=c" gives "b". A line whose first '=' is at index 0, or that has none,
            // gives an empty string.
            if (items.IndexOf('=') > 0)
            {
                String[] keys = items.Split('=');
                Key = keys[0];
                String v = keys[1].Replace("&equals;", "=");
                return v;
            }
            return "";
        }

        /// <summary>
        /// 读取等号右侧内容
        /// </summary>
        private static String GetKey(String items)
        {
            // Takes everything after the first '=' and turns "&equals;" into '='. Example:
            // "Item_0=x=1" gives "x=1"; a line without '=', or one that starts with it, gives an
            // empty string.
            if (items.IndexOf('=') > 0)
            {
                int lc = items.IndexOf('=');
                String v = items.Substring(lc + 1, items.Length - lc - 1);
                v = v.Replace("&equals;", "=");
                return v;
            }
            return "";
        }


        /// <summary>
        /// Scans from endid for floating row headers and parses each block by position. A block
        /// holds a Count line, the shared fields, eight fixed keys, and then GroupID and
        /// NeedPlusRow if present.
        /// </summary>
        private static List<FloatingRowListProp> ReadFloatItem(String[] Lines, String SecFloatingRow, int endid)
        {
            List<FloatingRowListProp> l = new List<FloatingRowListProp>();
            int cnt;
            String Count;
            for (int i = endid; i < Lines.Length; i++)
            {
                // A header is a line with "[F", no '=' and no '_'. Starting at endid keeps the
                // "[FetchFormula]" header, which also passes this test, out of the scan, and the
                // '_' test leaves out "[SYS_Info]".
                if (Lines[i].IndexOf("=") < 0 && Lines[i].IndexOf("[F") >= 0 && Lines[i].IndexOf("_") < 0)
                {
                    FloatingRowListProp fr = new FloatingRowListProp();
                    // Strips "[F" and "]": "[F12]" has length 5, so Substring(2, 2) gives "12".
                    fr.Num = Convert.ToInt32(Lines[i].Substring(2, Lines[i].Length - 3));
                    i += 1;
                    Count = Lines[i];
                    if (int.TryParse(GetKey(Count), out cnt))
                    {
                        for (int j = 1; j <= cnt; j++)
                        {
                            fr.SharedFields.Add(GetKey(Lines[i + j]));
                        }
                        // Moves from the Count line past cnt item lines to the first fixed key.
                        // Example: Count at 10 with cnt 2 puts the items at 11 and 12 and
                        // ListCondition at 13.
                        i += cnt + 1;

                        fr.ListCondition = GetKey(Lines[i]);
                        i += 1;
                        fr.ListFilter = GetKey(Lines[i]);
                        i += 1;
                        fr.SortFields = GetKey(Lines[i]);
                        i += 1;
                        fr.SortFlags = GetKey(Lines[i]);
                        i += 1;
                        // Convert.ToInt32 throws on an empty or non-numeric value; ToAnalDefine
                        // catches that and returns null.
                        fr.MaxRowCount = Convert.ToInt32(GetKey(Lines[i]));
                        i += 1;
                        fr.ClassifyFields = GetKey(Lines[i]);
                        i += 1;
                        fr.ClassifyWidths = GetKey(Lines[i]);
                        i += 1;
                        // Stored as 0 or 1; any non-zero number reads as true.
                        fr.ClassifySumOnly = Convert.ToBoolean(Convert.ToInt32(GetKey(Lines[i])));
                        i += 1;

                        // Optional keys are taken only when the current line starts with the key
                        // name; otherwise the field gets its default and i does not move.
                        if (!String.IsNullOrEmpty(Lines[i]) && Lines[i].IndexOf(AnalConst.SecGroupID) == 0)
                        {
                            fr.GroupID = Convert.ToInt32(GetKey(Lines[i]));
                            i += 1;
                        }
                        else
                        {
                            fr.GroupID = 0;
                        }

                        if (!String.IsNullOrEmpty(Lines[i]) && Lines[i].IndexOf(AnalConst.SecNeedPlusRow) == 0)
                        {
                            fr.NeedPlusRow = Convert.ToBoolean(Convert.ToInt32(GetKey(Lines[i])));
                            i += 1;
                        }
                        else
                        {
                            fr.NeedPlusRow = false;
                        }
                    }
                    // The row is added even when its Count value was not a number, with only Num
                    // set; the loop's own i++ then moves past the last line consumed.
                    l.Add(fr);
                }
            }
            return l;
        }
    }
}
