/*
 * Serves a spreadsheet-style report form as XML and applies the browser's edits and pastes back
 * onto a cached form model. ProcessRequest looks up the cached FormData, colour and editability
 * maps by the "tick" query value. A POST replays the change list (cell edits, inserted rows,
 * deleted rows) and then the tab-separated paste block, updating row states in place. A GET
 * serialises the Fixed, Fload and Regions sections plus the input-window configs, with an XSLT
 * stylesheet link, and gzips the output when the client accepts it. Every cell value goes through
 * GetCellData, which uses the grid template's data link to normalise text into a stored value and
 * a display title.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using com.miletra.grid;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 转换格式为xml文件获取报表数据
    /// </summary>
    public class FormXLSTerviceHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        private ROLContext ROLContext
        {
            get;
            set;
        }

        /// <summary>
        /// Delegates to ModelPage.ResolveUrl, the same resolver the GET branch uses to build the
        /// stylesheet link.
        /// </summary>
        public string ResolveUrl(string url)
        {
            return ModelPage.ResolveUrl(url);
        }

        /// <summary>
        /// Returning true lets ASP.NET reuse one handler instance across requests, so
        /// ProcessRequest keeps its per-request data in locals rather than in fields.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// One serializer shared by every request; ProcessRequest raises its MaxJsonLength before
        /// deserialising the POSTed change list.
        /// </summary>
        private static readonly JavaScriptSerializer JsSerializer = new JavaScriptSerializer();

        /// <summary>
        /// Pulls the background-color value out of the cell's inline style, e.g.
        /// "{'background-color':#ff0000;}" has its quotes and braces removed, is split on ';', and
        /// the first declaration containing background-color yields "#FF0000".
        /// </summary>
        private static string GetbgcolorFormStyle(FormDataCell cell)
        {

            string strStyle = cell.Style;
            if (!string.IsNullOrEmpty(strStyle))
            {
                strStyle = strStyle.Replace("'", "").Replace("{", "").Replace("}", "");
                string[] strs = strStyle.Split(';');
                for (int i = 0; i < strs.Length; i++)
                {
                    if (strs[i].ToLower().IndexOf("background-color") != -1)
                    {
                        // Only the text after the first colon is returned, upper-cased; any space
                        // after the colon is kept.
                        return strs[i].Split(':')[1].ToUpper();
                    }
                }
            }
            // Null means no style or no background-color declaration, which makes GetStrColor fall
            // back to the backcolor map.
            return null;
        }
        /// <summary>
        /// Builds a ` type="value" ` attribute fragment for the Lid element; a colour in the cell's
        /// own style wins over the cached backcolor map, and an empty string means the attribute is
        /// left out.
        /// </summary>
        private static string GetStrColor(string key, IDictionary<string, object> data, string type, FormDataCell cell)
        {
            string strType;
            //样式优先级提高

            strType = GetbgcolorFormStyle(cell);
            if (!string.IsNullOrEmpty(strType))
            {
                return string.Format(" {0}=\"{1}\" ", type, strType);
            }
            // A null map, a missing key or a null value all give an empty fragment, so the Lid
            // simply carries no colour attribute.
            object val;
            if (data == null || !data.TryGetValue(key, out val))
            {
                return string.Empty;
            }
            else if (val != null)
            {
                if (val.ToString() == "True" || val.ToString() == "False")
                {
                    return string.Format(" {0}=\"{1}\" ", type, val.ToString() == "true" ? "0" : "1");
                }
                // Any value other than the boolean texts is written as is, without XML escaping.
                return string.Format(" {0}=\"{1}\" ", type, val);
            }
            return string.Empty;
        }

        private static string EncodeXmlValue(string value)
        {
            // & is left as it is, so entities already present in the value, such as &#160;,
            // survive.
            return (value ?? "").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&#34;");
        }

        /// <summary>
        /// Emits an attribute fragment from the editable map; boolean texts are inverted into
        /// flags, "True" becoming "0" and "False" becoming "1", and other values pass through
        /// unchanged.
        /// </summary>
        private static string GetStr(string key, IDictionary<string, object> data, string type)
        {
            object val;
            if (data == null || !data.TryGetValue(key, out val))
            {
                return string.Empty;
            }
            else if (val != null)
            {
                if (val.ToString() == "True" || val.ToString() == "False")
                {
                    return string.Format(" {0}=\"{1}\" ", type, val.ToString() == "True" ? "0" : "1");
                }
                return string.Format(" {0}=\"{1}\" ", type, val);
            }
            return string.Empty;
        }
        /// <summary>
        /// Variant used for floating rows: it first checks whether the row identified by rowKey has
        /// State "9" in the region and, if so, always writes "1" regardless of the map value;
        /// otherwise it behaves like the three-argument GetStr.
        /// </summary>
        private static string GetStr(string key, IDictionary<string, object> data, string type, FormDataFloadRegion formDataFloadRegion, string rowKey)
        {
            object val;
            if (data == null || !data.TryGetValue(key, out val))
            {
                return string.Empty;
            }
            //判断是否删除行，删除时state是9，改行不可编辑
            bool flag = true;
            // Linear scan over every row of the region for each cell written, reading the raw
            // "Key" and "State" entries of the row dictionary; both must be present or the lookup
            // throws.
            for (int r = 0; r < formDataFloadRegion.Count; r++)
            {
                Dictionary<string, object> dcRowData = formDataFloadRegion[r];
                string key1 = dcRowData["Key"].ToString();
                string state1 = dcRowData["State"].ToString();
                if (key1 == rowKey && state1 == "9")
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                return string.Format(" {0}=\"{1}\" ", type, "1");
            }
            if (val != null)
            {
                if (val.ToString() == "True" || val.ToString() == "False")
                {
                    return string.Format(" {0}=\"{1}\" ", type, val.ToString() == "True" && flag != false ? "0" : "1");
                }
                return string.Format(" {0}=\"{1}\" ", type, val);
            }
            return string.Empty;
        }

        /// <summary>
        /// Entry point for both verbs; POST mutates the cached FormData and writes no body, GET
        /// renders that same cached model, so a paste followed by a reload shows the merged data.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // The "tick" query value keys the cache entry; it must exist and hold "formdata",
            // "backcolor" and "editable", otherwise the lookups below throw.
            var piTick = context.Request.QueryString["tick"].ToString();
            // 2097152 characters, i.e. 2 MiB of JSON text, set on the shared serializer before
            // each use.
            JsSerializer.MaxJsonLength = 2097152;
            var dcAll = GridForm.FromDataCache.Get(piTick) as Dictionary<string, object>;
            FormData pFormData = dcAll["formdata"] as FormData;
            Dictionary<string, object> backcolor = dcAll["backcolor"] as Dictionary<string, object>;
            Dictionary<string, object> editable = dcAll["editable"] as Dictionary<string, object>;
            FormDataFload formDataFload = pFormData.Fload as FormDataFload;
            // The grid template for the form ID is loaded on every request; GetCellData and
            // GetFontSize use it to find the template cell behind each data link.
            var gridDataDaoSource = new GridDataDaoSource(int.Parse(pFormData.FormID));
            var gridData = gridDataDaoSource.LoadGridData();
            if (context.Request.RequestType.ToString() == "POST")
            {
                var incrementFormData = context.Request["incrementFromData"].ToString();
                // incrementFromData is a JSON array of ChangeInfo records, applied in array order,
                // so an insert must come before edits that target the new row's key.
                var incrementInfos = JsSerializer.Deserialize<ChangeInfo[]>(incrementFormData);
                FormDataFixed DataFixed = pFormData.Fixed as FormDataFixed;
                FormDataFload DataFload = pFormData.Fload as FormDataFload;
                foreach (var incrementInfo in incrementInfos)
                {
                    if (incrementInfo.ChangeInfoType == ChangeInfoType.Cell)
                    {
                        // A cell change may hit a fixed region, a floating region, or both checks;
                        // the region key decides which model collection is updated.
                        if (((Dictionary<string, object>)pFormData.Fixed).ContainsKey(incrementInfo.Reg))
                        {
                            var formDataFixedReg = DataFixed[incrementInfo.Reg] as FormDataFixedRegion;
                            formDataFixedReg[incrementInfo.Lid].Value = incrementInfo.Value;
                            // When the client sends no title the raw value doubles as the display
                            // text.
                            formDataFixedReg[incrementInfo.Lid].Title = incrementInfo.Title ?? incrementInfo.Value;
                            formDataFixedReg[incrementInfo.Lid].Modified = true;
                        }

                        if (((Dictionary<string, object>)pFormData.Fload).ContainsKey(incrementInfo.Reg))
                        {
                            var formDataFloadReg = DataFload[incrementInfo.Reg] as FormDataFloadRegion;
                            for (int i = 0; i < formDataFloadReg.Count; i++)
                            {
                                var formDataFloadRowData = formDataFloadReg[i] as FormDataFloadRegionData;
                                // Row keys are written to the XML with quotes escaped as &#34;,
                                // and the client echoes that form back. The cached key is escaped
                                // the same way before comparing. Only quotes are escaped here.
                                if (formDataFloadRowData.Key.Replace("\"", "&#34;") == incrementInfo.FKey)
                                {
                                    //设置状态
                                    if (formDataFloadRowData.State == 0)
                                    {
                                        // Only untouched rows (State 0) change state: ordinary
                                        // rows become 2, rows whose key contains "_xmladd" become
                                        // 1, and "_xslt" keys are forced to 1 afterwards even if
                                        // the first test set 2.
                                        if (incrementInfo.FKey.IndexOf("_xmladd") < 0)
                                        {
                                            formDataFloadRowData.State = 2;
                                        }
                                        else//CWLB-1352 针对新增行有数据链接复制粘贴出现BUG 标识新增状态1 这样取CellValue能取到新值
                                        {
                                            formDataFloadRowData.State = 1;
                                        }
                                        if(formDataFloadRowData.Key.IndexOf("_xslt")>-1)
                                        {
                                            formDataFloadRowData.State = 1;//复制模版复制行解决出错问题
                                        }
                                    }
                                    // The loop stops at the first matching row, so duplicate keys
                                    // would only update the first one.
                                    formDataFloadRowData[incrementInfo.Lid].Value = incrementInfo.Value;
                                    formDataFloadRowData[incrementInfo.Lid].Title = incrementInfo.Title ?? incrementInfo.Value;
                                    break;
                                }
                            }
                        }
                    }
                    else if (incrementInfo.ChangeInfoType == ChangeInfoType.InsertRowData)
                    {
                        // Inserted rows get only the client key; the new row is placed at the
                        // client's RowIndex, which must be within 0..Count of the region.
                        if (((Dictionary<string, object>)pFormData.Fload).ContainsKey(incrementInfo.Reg))
                        {

                            var formDataFloadReg = DataFload[incrementInfo.Reg] as FormDataFloadRegion;
                            FormDataFloadRegionData newRowData = new FormDataFloadRegionData
                            {
                                Key = incrementInfo.FKey
                            };

                            if (newRowData.State == 0 && newRowData.DataLinks.Count > 0)
                            {
                                newRowData.State = 1;
                            }
                            formDataFloadReg.Insert(incrementInfo.RowIndex, newRowData);

                        }
                    }
                    else if (incrementInfo.ChangeInfoType == ChangeInfoType.DeleteRowData)
                    {

                        // Deletion has three outcomes: rows with "_xmladd" in the key or "_xslt"
                        // in the cached key are removed from the cache outright, and any other
                        // matching row is kept but marked State 3.
                        if (((Dictionary<string, object>)pFormData.Fload).ContainsKey(incrementInfo.Reg))
                        {
                            FormDataFloadRegion formDataFloadReg = DataFload[incrementInfo.Reg] as FormDataFloadRegion;
                            for (int i = 0; i < formDataFloadReg.Count; i++)
                            {
                                FormDataFloadRegionData formDataFloadRowData = formDataFloadReg[i] as FormDataFloadRegionData;
                                if (formDataFloadRowData.Key == incrementInfo.FKey && incrementInfo.FKey.IndexOf("_xmladd") >= 0)
                                {//xslt新增行缓存行数据不插入数据库
                                    formDataFloadReg.Remove(formDataFloadRowData);
                                    break;
                                }
                                else if (formDataFloadRowData.Key == incrementInfo.FKey && formDataFloadRowData.Key.IndexOf("_xslt") > -1)
                                {//CWLB-1350复制xslt后清除标题并取消勾选无法添加数据报bug
                                    formDataFloadReg.RemoveAt(i);
                                    break;
                                }
                                else if (formDataFloadRowData.Key == incrementInfo.FKey)
                                {
                                    // State 3 rows stay in the model but the GET branch skips them
                                    // and the paste loop steps over them.
                                    formDataFloadRowData.State = 3;
                                    break;
                                }

                            }
                        }
                    }
                }


                // "data" is the pasted block as rows separated by line breaks and cells separated
                // by tabs.
                var data = context.Request["data"].ToString();
                // Only one trailing CRLF is stripped, e.g. "a\tb\r\n" becomes "a\tb", so the final
                // line break does not add a row.
                if (data.LastIndexOf("\r\n") != -1 && data.Length - 2 == data.LastIndexOf("\r\n"))
                {
                    data = data.Substring(0, data.Length - 2);
                }
                // & and " are escaped once here; EncodeXmlValue later leaves & untouched, so these
                // entities reach the XML output unchanged. Empty lines are dropped by the split.
                string[] rows = data.Replace("&", "&amp;").Replace("\"", "&#34;").Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                var rowsVal = rows.Length;
                // A paste of more than 200 rows stores lockHeadColsFlag "0", which makes the GET
                // branch emit ScrollTopCol 0.
                if (rowsVal > 200)
                {
                    ((Dictionary<string, object>)pFormData.Definitions)["lockHeadColsFlag"] = "0";
                }
                // listTD holds one list of trimmed cell texts per pasted line and is indexed by
                // the same i as rows.
                List<List<string>> listTD = new List<List<string>>();
                for (int i = 0; i < rowsVal; i++)
                {
                    List<string> tds = new List<string>();
                    //CWLB-1692:excel中有标题行数据为null时，空格赋值失败问题 rows[i]这一行为null时才会报错
                    var itemRow = rows[i];
                    if (itemRow.Trim(' ') != "\r")
                    {
                        tds = rows[i].Split('\t').ToList();
                        for (int j = 0; j < tds.Count; j++)
                        {
                            tds[j] = tds[j].Trim(' ');
                        }
                    }
                    listTD.Add(tds);
                }
                // datalinks lists, per grid row of a region record, the link IDs of its columns:
                // groups separated by ';' and IDs within a group separated by ','.
                var datalinks = context.Request["datalinks"].ToString();
                var arrDatalinks = datalinks.Split(';');
                List<string[]> arrDataEk = new List<string[]>();
                for (int i = 0; i < arrDatalinks.Length; i++)
                {
                    arrDataEk.Add(arrDatalinks[i].Split(','));
                }
                var rowIndex = 0;
                // TryParse leaves 0 when the value is not a number, so a bad index starts pasting
                // at the first record.
                int.TryParse(context.Request["index"].ToString(), out rowIndex);
                var regionkey = context.Request["reg"].ToString();
                var fixRowNum = 0;
                // Pasted lines before fixrownum are skipped because the loop starts there.
                int.TryParse(context.Request["fixrownum"].ToString(), out fixRowNum);

                // fkeys supplies keys for rows the paste has to create; it must hold at least as
                // many keys as rows created below, or arrkeys[k0] throws.
                var arrkeys = context.Request["fkeys"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var areaInindex = 0;
                int.TryParse(context.Request["areaInindex"].ToString(), out areaInindex);
                //当前区域列数
                FormDataRegions formDataRegions = pFormData.Regions as FormDataRegions;
                FormDataRegion currentFormDataRegion = formDataRegions.getFormDataRegion(regionkey);
                // A floating record spans RegionBottom - RegionTop + 1 grid rows, e.g. a region
                // from row 5 to row 6 gives 2 lines of pasted text per record.
                int atRegionRowsCount = currentFormDataRegion.RegionBottom - currentFormDataRegion.RegionTop + 1;
                //当前区域下的浮动数据
                FormDataFloadRegion pasteFloadReg = formDataFload[regionkey] as FormDataFloadRegion;
                // j0 and j1 keep the starting position so the range test below can measure
                // progress from it.
                int j0 = areaInindex;//当前行在区域中的起始序号
                int j1 = rowIndex;//当前行在区域中在formDataFloadReg中的序号
                int k0 = 0;//第几个key
                // i walks the pasted lines while areaInindex walks grid rows within the current
                // record and rowIndex walks records.
                for (int i = fixRowNum; i < rowsVal; i++)
                {
                    // When the area index reaches the rows-per-record count the paste moves to the
                    // next record, e.g. with 2 rows per record the indices go 0, 1, then wrap to 0
                    // on rowIndex+1.
                    if (areaInindex == atRegionRowsCount)//当行数大于行数取值范围时rowindex取下一行，并且areaInindex置为0
                    {
                        areaInindex = 0;
                        rowIndex++;
                    }

                    #region 如果行序号大于此区域所有行之和，使用逻辑同复制内容，
                    // The right side simplifies to (rowIndex - j1) * rows-per-record + j0, so the
                    // test compares the lines consumed so far against the records advanced plus
                    // the starting area index.
                    var isInNewArea = i - fixRowNum <= (rowIndex * atRegionRowsCount - (j1 * atRegionRowsCount - j0));//当前行是否在区域范围内
                    if (isInNewArea)
                    {
                        // A position past the end of the region is handled by the else branch,
                        // which creates a row.
                        if (!pasteFloadReg.Has(rowIndex))//判断是否有此行
                        {
                            isInNewArea = false;
                        }
                        else
                        {
                            var rowData = pasteFloadReg[rowIndex] as FormDataFloadRegionData;
                            // A deleted record is skipped without consuming the pasted line: i is
                            // stepped back so the same line lands on the next record.
                            if (rowData.State == 3)//有行删除时，直接粘下一行
                            {
                                i -= 1;
                                rowIndex += 1;
                                continue;
                            }
                        }
                    }
                    //是否在区域内
                    if (isInNewArea)
                    {
                        var rowData = pasteFloadReg[rowIndex] as FormDataFloadRegionData;
                        // First paste into an untouched row sets State 1, or 2 when the row
                        // already has data links; keys containing "_xslt" are forced back to 1.
                        if (rowData.State == 0)
                        {
                            // 标识 新增的
                            rowData.State = 1;
                            //列有数据链接，全部重新粘贴也视其为修改状态
                            if (rowData.DataLinks.Count > 0)
                            {
                                rowData.State = 2;
                            }
                            if (rowData.Key.IndexOf("_xslt") > -1) 
                            {
                                rowData.State = 1;//复制模版
                            }
                        }

                    }
                    else
                    {
                        // Outside the range an existing row is pasted into unchanged unless its
                        // state is 9, in which case the line is dropped and areaInindex does not
                        // advance.
                        if (pasteFloadReg.Has(rowIndex))
                        {
                            var rowData = pasteFloadReg[rowIndex] as FormDataFloadRegionData;
                            if (rowData.State == 9)//状态为9的行不做粘贴处理
                            {
                                continue;
                            }

                        }
                        else
                        {
                            // A missing row is created with the next unused fkeys entry and State
                            // 1, inserted at rowIndex.
                            FormDataFloadRegionData formDataRowData = new FormDataFloadRegionData();
                            formDataRowData.Key = arrkeys[k0].ToString();
                            k0++;
                            formDataRowData.State = 1;
                            pasteFloadReg.Insert(rowIndex, formDataRowData);//本行数据没有时进行添加
                        }
                    }
                    #endregion

                    //粘贴数据开始
                    bool flagIsEmpty = true;
                    var cols = 0;
                    FormDataFloadRegionData pastedSetrowData = pasteFloadReg[rowIndex] as FormDataFloadRegionData;
                    // Columns are limited to the number of link IDs for this grid row; extra
                    // pasted cells are ignored.
                    for (int j = 0; j < listTD[i].Count; j++)//td
                    {
                        if (cols >= arrDataEk[areaInindex].Length)
                        {
                            break;
                        }
                        cols += 1;
                        if (!string.IsNullOrEmpty(listTD[i][j]))
                        {
                            // A line counts as non-empty as soon as any of its cells within that
                            // limit has text.
                            flagIsEmpty = false;
                        }
                        // Blank cells and columns without a link ID leave the existing cell
                        // untouched.
                        if (!string.IsNullOrEmpty(listTD[i][j].Trim()) && !string.IsNullOrEmpty(arrDataEk[areaInindex][j].Trim()))
                        {

                            var cell = pastedSetrowData[arrDataEk[areaInindex][j]];
                            // A cell written as "value|text" keeps the first part as OrigValue and
                            // converts the second; without a '|' the one part serves as both.
                            var arrTDVal = listTD[i][j].Split('|');
                            cell.OrigValue = arrTDVal[0];
                            string text = arrTDVal.Length > 1 ? arrTDVal[1] : arrTDVal[0];
                            // The region's DataLinks map must contain the link ID, otherwise the
                            // lookup throws.
                            DataLinkFormat dataLinkFormat = ((Dictionary<string, object>)((FormDataRegion)((FormDataRegions)pFormData.Regions)[regionkey]).DataLinks)[arrDataEk[areaInindex][j]] as DataLinkFormat;
                            // GetCellData returns {stored value, display title} for the link's
                            // data type.
                            var arrval = GetCellData(text, gridData, dataLinkFormat, cell);
                            cell.Value = arrval[0];
                            cell.Title = arrval[1];
                        }
                    }
                    // A pasted line with no text resets the row to State 0.
                    if (flagIsEmpty)
                    {
                        pastedSetrowData.State = 0;
                    }

                    pasteFloadReg[rowIndex] = pastedSetrowData;

                    // Advanced after each processed line; the wrap test at the top of the loop
                    // turns it into a record step.
                    areaInindex++;
                }

                // IsPaste is written into the XML on the next GET as <IsPaste>1</IsPaste>.
                pFormData.IsPaste = true;
                dcAll["formdata"] = pFormData;

                // The POST writes no response body; the client reads the merged result by issuing
                // a GET.
                return;

            }
            else
            {

                // The GET branch builds the whole document as text in the order root, IsPaste,
                // Fixed, Fload, Regions, optional ScrollTopCol, imConfigs.
                System.Text.StringBuilder sbXMLData = new System.Text.StringBuilder();

                sbXMLData.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                var linkUrl = "~/Data/FormStyle/{0}_{1}.xslt?formId={1}{2}";
                // The stylesheet URL is themed per form; a fresh GUID parameter changes the URL
                // each time, and "&amp;" keeps the ampersand valid inside the XML processing
                // instruction.
                string str = ModelPage.ResolveUrl(string.Format(linkUrl, ThemeSetting.CurrentTheme.Name, pFormData.FormID, "&amp;=" + Guid.NewGuid().ToString("N")));
                sbXMLData.AppendFormat("<?xml-stylesheet type=\"text/xsl\"  href=\"{0}\"?> ", str);
                sbXMLData.AppendLine("<root>");
                sbXMLData.AppendLine("<IsPaste>" + Convert.ToInt32(pFormData.IsPaste) + "</IsPaste>");
                //数据定义
                sbXMLData.AppendLine("<Fixed>");
                FormDataFixed Fixed = pFormData.Fixed as FormDataFixed;
                // Each fixed region becomes a Reg element with one Lid per cell in its dictionary
                // order.
                foreach (var kv in (Dictionary<string, object>)pFormData.Fixed)
                {
                    FormDataFixedRegion reg = Fixed[kv.Key] as FormDataFixedRegion;
                    sbXMLData.AppendFormat("<Reg Key=\"{0}\">", kv.Key);
                    var lidColl = (Dictionary<string, object>)kv.Value;
                    foreach (var cell in lidColl)
                    {
                        var lid = reg[cell.Key];
                        // The title falls back to the value when empty and becomes the Lid's inner
                        // text.
                        string strTitle = string.IsNullOrEmpty(lid.Title) ? lid.Value : lid.Title;
                        FormDataRegion currentFormDataRegion = ((FormDataRegions)pFormData.Regions)[kv.Key] as FormDataRegion;
                        DataLinkFormat dataLinkFormat = ((Dictionary<string, object>)currentFormDataRegion.DataLinks)[cell.Key] as DataLinkFormat;
                        // The stored value is re-normalised through GetCellData on every render;
                        // only its first element is used here.
                        var arrval = GetCellData(lid.Value, gridData, dataLinkFormat, lid);
                        var strVal = arrval[0];

                        // Values and title are escaped, while the colour, editable and font-size
                        // fragments are inserted as built.
                        sbXMLData.AppendFormat("<Lid Key=\"{0}\" OrigValue=\"{1}\" Value=\"{2}\" {4} {5} {6}>{3}</Lid>", cell.Key, EncodeXmlValue(lid.OrigValue), EncodeXmlValue(strVal), EncodeXmlValue(strTitle),
                            GetStrColor(cell.Key, backcolor, "BackColor", lid),
                            GetStr(cell.Key, editable, "EditAble"), GetFontSize(gridData, pFormData, kv.Key, cell.Key, strTitle));
                    }
                    sbXMLData.AppendLine("</Reg>");
                }
                //考虑一下无固定区情况
                if (((Dictionary<string, object>)pFormData.Fixed).Count == 0)
                {
                    // A placeholder Reg with one empty Lid is written when there are no fixed
                    // regions.
                    sbXMLData.AppendFormat("<Reg Key=\"{0}\">", "");
                    sbXMLData.AppendFormat("<Lid Key=\"{0}\" OrigValue=\"{1}\" Value=\"{2}\">{3}</Lid>", "", "", "", "");
                    sbXMLData.AppendLine("</Reg>");
                }
                sbXMLData.AppendLine("</Fixed>");

                //浏动区定义
                sbXMLData.AppendLine("<Fload>");
                // Floating regions follow the same pattern with an extra Row level per record.
                foreach (var kv in (Dictionary<string, object>)pFormData.Fload)
                {
                    sbXMLData.AppendFormat("<Reg Key=\"{0}\">", kv.Key);
                    FormDataFloadRegion reg = formDataFload[kv.Key] as FormDataFloadRegion;
                    for (int i = 0; i < reg.Count; i++)
                    {
                        var row = reg[i] as FormDataFloadRegionData;
                        // Rows marked State 3 are omitted from the output but kept in the cache.
                        if (row.State != 3)
                        {
                            if (string.IsNullOrEmpty(row.Key))
                            {
                                // A row without a key gets a GUID with "_xslt" appended, stored
                                // back on the cached row so later requests see the same key.
                                row.Key = Guid.NewGuid().ToString("N") + "_xslt"; //若为空处理          
                            }
                            // Row keys are written with & and " escaped; the POST branch compares
                            // keys after escaping quotes the same way.
                            sbXMLData.AppendLine("<Row Key=\"" + row.Key.Replace("&", "&amp;").Replace("\"", "&#34;") + "\">");
                            FormDataRegion currentFormDataRegion = ((FormDataRegions)pFormData.Regions)[kv.Key] as FormDataRegion;
                            foreach (string key in ((Dictionary<string, object>)currentFormDataRegion.DataLinks).Keys)
                            {
                                // Untouched rows (State 0) only emit cells they already hold; any
                                // other state emits every data link of the region.
                                if (row.DataLinks.Contains(key) || row.State != 0)
                                {
                                    var cell = row[key];
                                    var strTitle = string.IsNullOrEmpty(cell.Title) ? cell.Value : cell.Title;
                                    FormDataRegion currentFormDataRegion1 = ((FormDataRegions)pFormData.Regions)[kv.Key] as FormDataRegion;
                                    DataLinkFormat dataLinkFormat = ((Dictionary<string, object>)currentFormDataRegion1.DataLinks)[key] as DataLinkFormat;
                                    // The title is computed before conversion from the raw cell,
                                    // while Value comes from GetCellData.
                                    var arrval = GetCellData(cell.Value, gridData, dataLinkFormat, cell);
                                    var strVal = arrval[0];

                                    // &nbsp; is not defined in XML, so it is rewritten as the
                                    // numeric entity &#160; before escaping.
                                    sbXMLData.AppendLine("<Lid Key=\"" + key + "\" OrigValue=\"" + EncodeXmlValue((cell.OrigValue ?? "").Replace("&nbsp;", "&#160;")) + "\" Value=\"" + EncodeXmlValue((strVal ?? "").Replace("&nbsp;", "&#160;"))
                                        + "\" " + GetStrColor(key, backcolor, "BackColor", cell)
                                        + " " + GetStr(key, editable, "EditAble", reg, row.Key)
                                        + " " + GetFontSize(gridData, pFormData, kv.Key, key, strTitle)
                                        + ">" + EncodeXmlValue((strTitle ?? "").Replace("&nbsp;", "&#160;")) + " </Lid>");
                                }
                            }
                            sbXMLData.AppendLine("</Row>");
                        }
                    }
                    sbXMLData.AppendLine("</Reg>");
                }
                //无浮动区情况
                if (((Dictionary<string, object>)pFormData.Fload).Count == 0)
                {
                    // A placeholder Reg, Row and empty Lid are written when there are no floating
                    // regions.
                    sbXMLData.AppendFormat("<Reg Key=\"{0}\">", "");
                    sbXMLData.AppendLine("<Row Key=\"\">");
                    sbXMLData.AppendFormat("<Lid Key=\"{0}\" OrigValue=\"{1}\" Value=\"{2}\">{3}</Lid>", "", "", "", "");
                    sbXMLData.AppendLine("</Row>");
                    sbXMLData.AppendLine("</Reg>");
                }
                sbXMLData.AppendLine("</Fload>");

                //区域定义
                sbXMLData.AppendLine("<Regions>");
                // Each region is emitted with its key and a numeric RegionKind taken from
                // GetHashCode.
                foreach (var kv in ((Dictionary<string, object>)pFormData.Regions))
                {
                    FormDataRegion reg = kv.Value as FormDataRegion;
                    //定义区域
                    sbXMLData.AppendFormat("<Region Key=\"{0}\" RegionKind=\"{1}\"></Region>", kv.Key, reg.RegionKind.GetHashCode());
                }
                sbXMLData.AppendLine("</Regions>");

                // ScrollTopCol is written only when lockHeadColsFlag exists: "0" stays 0 and any
                // other value becomes 1.
                if (((Dictionary<string, object>)pFormData.Definitions).Keys.Contains("lockHeadColsFlag"))
                {
                    if (((Dictionary<string, object>)pFormData.Definitions)["lockHeadColsFlag"].ToString() == "0")
                    {
                        sbXMLData.AppendLine("<ScrollTopCol>0</ScrollTopCol>");
                    }
                    else
                    {
                        sbXMLData.AppendLine("<ScrollTopCol>1</ScrollTopCol>");
                    }
                }

                //输出窗体
                sbXMLData.AppendLine("<imConfigs>");
                // Every configured input window is written as a gridwindow element; its fields are
                // inserted without escaping, and null fields become empty text.
                foreach (KeyValuePair<string, object> obInputWin in (Dictionary<string, object>)(GridGenerator.GridJsConfigSourceDic))
                {
                    DataRow imConfig = ((Dictionary<string, object>)GridGenerator.GridJsConfigSourceDic)[obInputWin.Key] as DataRow;
                    sbXMLData.AppendLine("<gridwindow key='" + imConfig["key"].ToString() + "'>");
                    sbXMLData.AppendLine("   <key>" + imConfig["key"].ToString() + "</key>");
                    sbXMLData.AppendLine("   <showhtml  showclass='" + (imConfig["showclass"] == null ? "" : imConfig["showclass"].ToString()) +"' showstyle='"+ (imConfig["showstyle"] == null ? "" : imConfig["showstyle"].ToString()) + "' showclick='" + (imConfig["showclick"] == null ? "" : imConfig["showclick"].ToString()) + "' showtype='" + (imConfig["showtype"] == null ? "" : imConfig["showtype"].ToString()) + "'>" + (imConfig["showhtml"] == null ? "" : imConfig["showhtml"].ToString()) + "</showhtml>");
                    sbXMLData.AppendLine("</gridwindow>");
                }
                sbXMLData.AppendLine("</imConfigs>");
                sbXMLData.AppendLine("</root>");

                // The body is gzip-compressed through a response filter when Accept-Encoding
                // mentions gzip, and the header announces it.
                var acceptEncoding = context.Request.Headers.Get("Accept-Encoding");
                if (acceptEncoding != null)
                {
                    if (acceptEncoding.Contains("gzip"))
                    {
                        context.Response.Filter = new GZipStream(context.Response.Filter, CompressionMode.Compress);
                        context.Response.AppendHeader("Content-Encoding", "gzip");
                    }
                }

                // The document is built in memory and written in one call.
                context.Response.ContentType = "text/xml; charset=utf-8;";

                context.Response.Write(sbXMLData.ToString());
            }
        }
        /// <summary>
        /// 判断指标字号问题
        /// </summary>
        /// <param name="gd"></param>
        /// <param name="fd"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private static string GetFontSize(GridData gd, FormData fd, string regid, string lid, string val)
        {
            // Emits a FontSize attribute only for links with vM "1" and non-empty text. The
            // template font size (10 when 0) is scaled by 10/7, capped at the cell height, then
            // shrunk so the text fits the width at half a size per character. Example: size 0
            // gives 14.29, height 12 caps it at 12, 10 characters in width 50 need 60 so it
            // becomes 10, and the output is FontSize="7pt".
            string strResult = string.Empty;

            FormDataRegion reg = ((FormDataRegions)fd.Regions)[regid] as FormDataRegion;

            DataLinkFormat dataLinkFormat = ((Dictionary<string, object>)reg.DataLinks)[lid] as DataLinkFormat;

            if (dataLinkFormat.vM == "1" && !string.IsNullOrEmpty(val))
            {
                GridCell oDataCell = gd.getCell(int.Parse(dataLinkFormat.LinkX), int.Parse(dataLinkFormat.LinkY));
                // Multiplying by 10/7 here and by 0.7 at the end cancel out when no cap applies.
                double fontSize = ((oDataCell.FontSize == 0 ? 10 : double.Parse(oDataCell.FontSize.ToString())) * 10) / 7;
                double sFontSize = fontSize;
                int length = val.Length;
                if (sFontSize > oDataCell.Height)
                {
                    sFontSize = oDataCell.Height;
                }
                // Each character is assumed to take half the font size in width.
                if (oDataCell.Width < (length * sFontSize) / 2)
                {
                    sFontSize = (oDataCell.Width * 2) / length;
                }
                strResult = string.Format(" FontSize=\"{0}pt\" ", sFontSize * 0.7);
            }
            return strResult;
        }
        /// <summary>
        /// Converts cell text into {stored value, display title} according to the link's data type:
        /// "1" text, "2" decimal, "3" integer, "4" yes/no, "5" date, "6" and "9" passed through.
        /// The branches are separate ifs, so a later matching branch overwrites the enum result.
        /// Other type codes leave both entries empty unless the enum branch applies.
        /// </summary>
        private string[] GetCellData(string text, GridData gridData, DataLinkFormat dataLinkFormat, FormDataCell formDataCell)
        {

            // The template cell may be null; the format, upper-case flag and enum check below all
            // allow for that.
            var gridCell = (GridCell)gridData.getCellEx(int.Parse(dataLinkFormat.LinkX), int.Parse(dataLinkFormat.LinkY));

            // The currency format code comes from the cell's DataFormat and the thousands flag
            // from bit 32768 of DataProperty.
            string dataType = dataLinkFormat.dt; //返回结果的类型
            //单元格取值格式
            string gridDataFormat = gridCell == null || gridCell.DataFormat == 0 ? null : gridCell.DataFormat.ToString();
            //大写取值标记
            string gridDataprop_FDX = gridCell != null && (gridCell.DataProperty & 32768) != 0 ? "1" : null;
            //取值增加小数位置 
            int fCount = dataLinkFormat.dCM;


            //入到整数表：数值格式时：取整,千分为,负数取整
            //入到小数表：数值格式时：取两位小数。千分为,负数取两位小数
            //入到日期表：日期格式时：年-月-日  月/日//日期格式：年月日
            //入到是否表：字符串为：是Y1 ;否N0 字符串空格处理

            const string regStr0 = "^ *$";
            // regStr1 keeps digits, '.', '-', 'e', 'E' and ','; with IgnoreCase it also strips
            // other letters. regStr2 keeps the same set without ','.
            const string regStr1 = "[^0-9\\.\\-eE\\,]";
            const string regStr2 = "[^0-9\\.eE-]";
            const string regStr3 = "[1-9]";
            var resultValues = new string[2] { "", "" }; //返回结果
            // Blank or space-only text returns two empty strings before any type handling.
            if (string.IsNullOrEmpty(text) || new Regex(regStr0).IsMatch(text))
            {
                //为空的情况
                resultValues[0] = "";
                resultValues[1] = "";//单元格的标题
                return resultValues;

            }

            // For enum cells "shown|original" is split into value and title, and a single part
            // serves as both.
            if (CellIsEnum(gridCell))       //判断是否为枚举单元格
            {
                string[] strEnumList = text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);//按文字|原文字，放入文和原文
                resultValues[0] = strEnumList[0];    //中文
                resultValues[1] = (strEnumList.Length < 2) ? strEnumList[0] : strEnumList[1]; //原文
            }

            // Text values drop "&nbsp;" and turn "<br>" into a line break; value and title match.
            if ("1" == dataType)//文字
            {
                resultValues[0] = text.Replace("&nbsp;", "").Replace("<br>", "\n");
                resultValues[1] = resultValues[0];
            }
            //数值格式时：取整。千分位,负数取整
            if ("3" == dataType)
            {
                // Integer path example: "1,234.56" keeps its commas in the title, then the value
                // becomes "1234.56" and is cut at the dot to "1234".
                resultValues[1] = new Regex(regStr1, RegexOptions.IgnoreCase).Replace(text, "");//去除无用字符  
                resultValues[0] = resultValues[1].Replace(",", "");
                // Text containing e or E is kept as cleaned, in both value and title, without
                // further handling.
                if (!(new Regex("[eE]").IsMatch(resultValues[0])))//验证是否是科学计数法
                {
                    int location3 = resultValues[0].IndexOf(".");
                    if (location3 > 0)
                    {
                        // Cutting at a dot only happens when the dot is not the first character.
                        resultValues[0] = resultValues[0].Substring(0, location3);
                    }
                    resultValues[0] = new Regex(regStr2).Replace(resultValues[0], "");//正则替换掉 "[^0-9\\.eE-]"

                    if (new Regex("[eE]").IsMatch(resultValues[0]))//验证是否是科学计数法
                    {
                        resultValues[1] = resultValues[0];
                    }
                    else if (resultValues[0] == "") { resultValues[1] = resultValues[0]; }
                    else
                    {

                        int location1 = resultValues[0].IndexOf(".");
                        if (location1 > 0)
                        {
                            resultValues[0] = resultValues[0].Substring(0, location1);
                        }
                        //取正负数
                        var sign1 = string.Empty;
                        // The sign is split off so that leading zeros can be removed from the
                        // digits alone.
                        if (resultValues[0][0] == '+' || resultValues[0][0] == '-')
                        {
                            sign1 = resultValues[0][0].ToString();
                            resultValues[0] = resultValues[0].Substring(1);
                        }

                        //取第一个匹配[1-9]的正则
                        var regex1 = new Regex(regStr3);
                        // Leading zeros go by starting at the first non-zero digit, e.g. "-007"
                        // gives "-7"; all zeros collapse to "0".
                        var index1 = regex1.Match(resultValues[0]);
                        if (index1.Success)
                        {
                            resultValues[0] = resultValues[0].Substring(index1.Index);
                        }
                        else
                        {
                            resultValues[0] = "0";
                        }

                        resultValues[0] = sign1 + resultValues[0];
                        resultValues[1] = resultValues[0];

                        // With the thousands flag the title is grouped by RegularFloat, e.g.
                        // "1234" becomes "1,234".
                        if (gridDataprop_FDX == "1")
                        {
                            resultValues[1] = RegularFloat(resultValues[1]);
                        }

                        //取值数据前面加符号

                        var symb = GetDollarSymb(gridDataFormat);

                        // A currency prefix from the template format, e.g. "￥ " for code 1, goes
                        // on the title only.
                        resultValues[1] = symb + resultValues[1];
                    }

                }
            }


            //数值格式时：取两位小数。千分位,负数取两位小数
            if ("2" == dataType)
            {
                // Decimal path: same cleaning as the integer path, but the decimal part is kept
                // and rounded to fCount places (negative counts become 0).
                resultValues[1] = new Regex(regStr1, RegexOptions.IgnoreCase).Replace(text, ""); //去除无用字符  
                resultValues[0] = resultValues[1].Replace(",", "");

                if (!(new Regex("[eE]").IsMatch(resultValues[0])))//验证是否是科学计数法
                {
                    resultValues[0] = new Regex(regStr2).Replace(resultValues[0], "");//正则替换掉 "[^0-9\\.eE-]"
                    if (new Regex("[eE]").IsMatch(resultValues[0]))//验证是否是科学计数法
                    {
                        resultValues[1] = resultValues[0];
                    }
                    else if (resultValues[0] == "") { resultValues[1] = resultValues[0]; }
                    else
                    {
                        if (fCount < 0)
                        {
                            fCount = 0;
                        }

                        //取正负数
                        var sign = string.Empty;
                        if (resultValues[0][0] == '+' || resultValues[0][0] == '-')
                        {

                            sign = resultValues[0][0].ToString();
                            resultValues[0] = resultValues[0].Substring(1);
                        }
                        //取第一个匹配[1-9]或者.的正则
                        var regex1 = new Regex("[.1-9]");
                        // Leading zeros are removed up to the first non-zero digit or dot; text of
                        // only zeros becomes "0" and loses its sign.
                        var index1 = regex1.Match(resultValues[0]);
                        if (index1.Success)
                        {
                            resultValues[0] = resultValues[0].Substring(index1.Index);
                        }
                        else
                        {
                            resultValues[0] = "0";
                            sign = string.Empty;
                        }

                        //fCount 是取值的小数位              保证小数位取值正确   正确后要恢复小数点
                        var flstr = "";
                        var intstr = "";
                        // The integer part and decimal part are split so that a missing side can
                        // be filled: ".5" becomes "0" and "5", "12." becomes "12" and "0".
                        var loinnerstr = resultValues[0].IndexOf('.');
                        if (loinnerstr == -1)
                        {
                            intstr = resultValues[0];
                            flstr = "0";
                        }
                        else if (loinnerstr == 0)
                        {
                            intstr = "0";
                            flstr = resultValues[0].Substring(1);
                        }
                        else
                        {
                            intstr = resultValues[0].Substring(0, loinnerstr);
                            flstr = String.IsNullOrEmpty(resultValues[0].Substring(loinnerstr + 1))
                                        ? "0"
                                        : resultValues[0].Substring(loinnerstr + 1);
                        }

                        // The string is rebuilt before rounding; with fCount 0 the decimal part is
                        // left out entirely.
                        resultValues[0] = sign + intstr + ((fCount > 0) ? ("."
                                                                              + flstr) : ""); //未四舍五入的小数！！！

                        // Double.Parse uses the current culture; the rebuilt string always uses
                        // '.' as separator.
                        var value = Double.Parse(resultValues[0]);//四舍五入处理
                        value = Round(value, fCount);

                        // Example: "-12.345" with fCount 2 rounds to -12.35, and FloatToString
                        // returns {"-12.35", "-", "12", "35"}; the value takes the first entry and
                        // the title starts from the integer part "12".
                        var arrStr = FloatToString(value, fCount);
                        resultValues[0] = arrStr[0];
                        resultValues[1] = arrStr[2];//加千分位的值   

                        var fstr = arrStr[3];//获取小数

                        // The thousands pattern puts a comma after each group of 1-3 digits that
                        // is followed by whole triples up to the end or a dot.
                        if (gridDataprop_FDX == "1")
                        {
                            //加千分位                                                
                            resultValues[1] = new Regex("(\\d{1,3})(?=(\\d{3})+(?:$|\\.))").Replace(resultValues[1], "$1,");
                        }

                        // The decimal part is appended after grouping, so it never receives
                        // commas.
                        resultValues[1] = resultValues[1] + ((fCount > 0) ? ("." + fstr) : "");

                        //取值数据前面加符号
                        var symb = GetDollarSymb(gridDataFormat) + sign;
                        resultValues[1] = symb + resultValues[1];
                    }
                }

            }

            if ("5" == dataType)//日期
            {
                // Dates are read as up to three digit groups split on any non-digit; missing or
                // empty groups take fixed default year, month and day values.
                var strArray = new Regex("[^0-9]").Split(text);
                // Format code "7" gives the 年月日 form; "6" and all other codes give the
                // dash-separated form.
                if (gridDataFormat == "6")
                {
                    resultValues[1] = ((strArray.Length > 0 && !string.IsNullOrEmpty(strArray[0])) ? strArray[0] : "2010") + "-" + ((strArray.Length > 1 && !string.IsNullOrEmpty(strArray[1])) ? strArray[1] : "01") + "-" + ((strArray.Length > 2 && !string.IsNullOrEmpty(strArray[2])) ? strArray[2] : "01");
                }
                else if (gridDataFormat == "7")
                {
                    resultValues[1] = ((strArray.Length > 0 && !string.IsNullOrEmpty(strArray[0])) ? strArray[0] : "2010") + "年" + ((strArray.Length > 1 && !string.IsNullOrEmpty(strArray[1])) ? strArray[1] : "01") + "月" + ((strArray.Length > 2 && !string.IsNullOrEmpty(strArray[2])) ? strArray[2] : "01") + "日";
                }
                else
                {
                    resultValues[1] = ((strArray.Length > 0 && !string.IsNullOrEmpty(strArray[0])) ? strArray[0] : "2010") + "-" + ((strArray.Length > 1 && !string.IsNullOrEmpty(strArray[1])) ? strArray[1] : "01") + "-" + ((strArray.Length > 2 && !string.IsNullOrEmpty(strArray[2])) ? strArray[2] : "01");
                }

                // The stored value equals the formatted title.
                resultValues[0] = resultValues[1];
            }
            if ("4" == dataType)//是否
            {
                // Only the exact texts "是", "Y", "1", "Yes" and "YES" store "1"; everything else,
                // including "yes", stores "0", and the title keeps the original text.
                resultValues[0] = (((((((text == "是") || (text == "Y")) || (text == "1")) || (text == "Yes")) || (text == "YES")) ? "1" : "0"));
                resultValues[1] = text;
            }

            // Attachment-like types 6 and 9 keep the text unchanged in both entries.
            if (("6" == dataType) || ("9" == dataType))
            {
                //附件类型 返回原值
                resultValues[1] = text;
                resultValues[0] = text;
            }
            return resultValues;
        }
        /// <summary>
        /// 判断该单元格是否为下拉树形
        /// </summary>
        /// <param name="gridCell"></param>
        /// <returns></returns>
        private bool CellIsEnum(GridCell gridCell)
        {
            // The template cell must be inputtable; DataType 5 maps to "5", 10 to "4", 11 to "3",
            // and other types to "1". A non-inputtable or null cell keeps the empty code.
            string cellType = "";
            if (gridCell != null && gridCell.CanInput)
            {
                //     获取数据类型，0表示无类型，1表示字符串类型，2表示整数类型，3表示浮点数类型， 
                //     4表示布尔类型，5表示枚举类型，6表示日期类型，7表示子表类型，8表示图片类型， 
                //     9表示超连接单元格，10表示子表型图片类型，11表示子表型损益表图标链接类型， 
                //     12表示字标型指标曲线图链接类型
                int dt = gridCell.DataType;
                switch (dt)
                {
                    case 5:
                        cellType = "5";//下拉树形
                        break;
                    case 10:
                        cellType = "4";//是否
                        break;
                    case 11:
                        cellType = "3";//浮点数
                        break;
                    default:
                        cellType = "1";
                        break;

                }
            }
            // Membership test against a comma list; the trailing comma in the search stops partial
            // matches, so "1," does not match inside "18,".
            return ("3,18,26,17,25,19,27,".IndexOf((cellType) + ",") >= 0);
        }
        /// <summary>
        /// 获取货币
        /// </summary>
        /// <param name="fT"></param>
        /// <returns></returns>
        private string GetDollarSymb(string fT)
        {
            // Maps template format codes 1-7 to currency prefixes with a trailing space;
            // non-numeric codes and any other number give an empty string.
            bool isdata;
            int value;

            isdata = int.TryParse(fT, out value);
            if (!isdata)
            {
                return "";
            }
            var str = "";

            switch (value)
            {
                case 1: //人民币
                    str = "￥ ";
                    break;
                case 2: //美元
                    str = "＄ ";
                    break;
                case 3: //欧元
                    str = "EUR ";
                    break;
                case 4: //日元
                    str = "J.￥ ";
                    break;
                case 5: //港元
                    str = "HK＄ ";
                    break;
                case 6: //英镑
                    str = "￡ ";
                    break;
                case 7: //瑞士法郎
                    str = "SF. ";
                    break;

            }
            return str;
        }

        /// <summary>
        /// 千分位
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string RegularFloat(string str)
        {
            // Inserts thousands separators working from the last integer digit left, e.g.
            // "1234567.89": lst 6, two groups; inserting at 4 gives "1234,567.89", then at 1 gives
            // "1,234,567.89". Later positions go first so earlier indices stay valid.
            var loc = str.IndexOf(".");
            int lst;
            if (loc > 0)
            {
                lst = loc - 1;
            }
            else if (loc == 0)
            {
                // Text starting with a dot has no integer part to group and is returned as is.
                return str;
            }
            else
            {
                lst = str.Length - 1;
            }
            int x;


            // A leading sign is excluded from the group count, e.g. "-123456" gives one comma:
            // "-123,456".
            if (str.IndexOf("-") == 0 || str.IndexOf("+") == 0)  //取x
            {
                x = (lst - 1) / 3;
            }
            else
            {
                x = lst / 3;
            }


            for (var i = 1; i <= x; i++)
            {
                str = str.Substring(0, lst - i * 3 + 1) + "," + str.Substring(lst - i * 3 + 1);
            }
            return str;
        }
        /// <summary>
        /// 四射五入
        /// </summary>
        /// <param name="srcValuef"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        private double Round(double srcValuef, int iCount)
        {
            //四舍五入必加的小数值，目的是为了保证0.99*(-1)这样类型来取小数位数的值准确
            //计算规则：0.004情况 10的(-5-iCount)  0.0004 10的(-6-iCount)
            //因为目前在传到后台的时候会有浮点数问题，使小数位数不够。
            //小于0.0004没有意义
            var tempvalue = srcValuef;

            // The decimal count is clamped to 0..15 before the nudge and the scale factor are
            // computed.
            if (iCount < 0)
            {
                iCount = 0;
            }

            if (iCount > 15)
            {
                iCount = 15;
            }

            //四舍五入必加的小数值
            var fM = 4 * Math.Pow(10, -5 - iCount);

            // The nudge is 4 × 10^(-5 - places) away from zero, e.g. 4e-7 for two places, which
            // pushes values stored just below a half past it.
            if (tempvalue > 0)
            {
                tempvalue = tempvalue + fM;
            }
            else
            {
                tempvalue = tempvalue - fM;
            }

            var fisPos = true;

            if (tempvalue < 0)
            {
                tempvalue = Math.Abs(tempvalue);
                fisPos = false;
            }

            var fM1 = Math.Pow(10, iCount);
            // Example: 12.345 plus 4e-7 gives 1234.50004 after scaling, which rounds to 1235 and
            // returns 12.35; the work is done on the absolute value, so negatives round away from
            // zero the same way.
            tempvalue = Math.Round(tempvalue * fM1) / fM1;

            if (!(fisPos))
            {
                return -tempvalue;

            }
            return tempvalue;
        }
        /// <summary>
        /// 恢复小数点
        /// </summary>
        /// <param name="fValue"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        private string[] FloatToString(double fValue, int iCount)
        {
            //没有对千分位进行处理,并保留小数
            var chFValue = Math.Abs(fValue).ToString();

            // Splits the absolute value's text at the dot and pads the decimal part with zeros to
            // iCount, e.g. -3.5 with two places gives {"-3.50", "-", "3", "50"}. The array holds
            // the full text, the sign, the integer part and the decimal part, in that order.
            var iDotPos = chFValue.IndexOf(".");
            var fSignal = (fValue >= 0) ? "" : "-";
            var sInteger = chFValue;
            var sFloat = "";
            if (iDotPos > 0) // iDotPos等于-1时，说明没有找到小数点
            {
                sInteger = chFValue.Substring(0, iDotPos);
                sFloat = chFValue.Substring(iDotPos + 1);
            }
            // Padding only lengthens the decimal part; digits beyond iCount are never cut here.
            for (var x = sFloat.Length; x < iCount; x++)
            {
                sFloat = sFloat + "0"; //不够的位数补零
            }

            return new[] { fSignal + sInteger + ((iCount > 0) ? ("." + sFloat) : ""), fSignal, sInteger, sFloat };
        }
    }
}
