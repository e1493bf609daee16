/*
 * Drives the load-settings grid in the data area merge and split dialogs, listing each form or
 * document config from the session DataAreaParamCache with its load mode. LoadGridData builds a
 * 3x3 layout: row 1 holds headers, and row 2 is a template that FormGridExpend marks as floating
 * region "2", with data links named by column. LoadFormData fills that region from
 * GetCurrentDataConfig. SaveFormData reads the posted region back and writes the chosen mode into
 * the same cached objects. A ReloadFormGrid message sets OperatorType and redraws, applying one
 * mode to every row.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using System.Web;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Core;
using com.miletra.grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Definitions;
using System.Collections;
using CommonEntityProcess.InnerUtility;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// Provider state for the grid page. OperatorType -1 keeps each config's own mode; any other
    /// value is cast to DataMergeType and forced on every row.
    /// </summary>
    public class FormGridProvider : GridProvider, IFormGridProvider
    {
        /// <summary>
        /// 静态资源路径
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        ///  0：表单装入 1 ：文档装入
        /// </summary>
        public int FormType { get; set; }

        /// <summary>
        /// -1 ：默认表单配置时的操作符
        ///  其他值，为类型转换
        /// </summary>
        public int OperatorType { get; set; }
    }

    /// <summary>
    /// 装入设置 表单操作页面
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormGridModel : GridForm<IFormGridProvider>
    {
        /// <summary>
        /// 参数类
        /// </summary>
        public DataAreaParamCache ParamCacheController
        {
            // Reads the session cache on every access, creating it if absent.
            get { return ParamCacheManager.GetCacheController(); }
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // Subscribes OnReLoadGird to ReloadFormGrid messages on every load, postbacks
            // included.
            base.Register<ReloadFormGrid>(OnReLoadGird);
            if (!base.IsPostBack)
            {
                // A root application path "/" becomes "", giving BaseUrl "/App_Themes/"; under
                // "/app" it becomes "/app/App_Themes/".
                Provider.BaseUrl = (context.Request.ApplicationPath != "/") ? context.Request.ApplicationPath : "";
                Provider.BaseUrl += "/App_Themes/";
                // The first display shows each config's stored mode.
                Provider.OperatorType = -1;
                this.GridDataSource = new FormGridExpend();
                this.LoadForm((int)DateTime.Now.ToBinary());
                this.LoadData();
            }
        }

        protected void OnReLoadGird(object sender, ReloadFormGrid e)
        {
            // A MergeType other than -1 is written into each cached config during LoadFormData, so
            // the change persists in the cache even before saving.
            Provider.OperatorType = e.MergeType;
            this.GridDataSource = new FormGridExpend();
            this.LoadForm((int)DateTime.Now.ToBinary());
            this.LoadData();
        }

        private FormMergerSet.FormMergerSetsProvider GetFormProvider()
        {
            // Fetches the FormMergerSets provider from the domain; SaveFormData uses it to signal
            // that the window should close.
            return Domain.GetProvider<FormMergerSet.FormMergerSetsProvider>("FormMergerSets");
        }

        public override void Loaded()
        {
            base.Loaded();
        }

        public override void Command()
        {
            base.Command();
        }

        public override GridData LoadGridData()
        {
            //获取Domain中的FormMergerSetsProviders对象
            FormMergerSet.FormMergerSetsProvider formProvider = GetFormProvider();

            GridData gdLeft = new GridData();

            //设置行数和列数
            gdLeft.RowCount = 3;
            // Columns 1 and 2 hold the name and the load mode. Column 0 keeps its default width
            // and carries only the floating region id.
            gdLeft.ColCount = 3;

            // 设置行高
            for (int i = 0; i < gdLeft.RowCount; i++)
            {
                gdLeft.setRowHeights(i, 20);
                gdLeft.setRowVisible(i, true);
            }

            gdLeft.DataClass = "form";
            string dateStr = "表名";
            // DataClass tells FormGridExpend which dF value to return for the mode column: "form"
            // for forms, "document" otherwise.
            if (!ParamCacheController.IsFormConfig)
            {
                dateStr = "文档名称";
                gdLeft.DataClass = "document";
            }
            // 给第一行的单元格设置文字属性
            string[] labels = new string[] { dateStr, "装入方式" };
            // Indexed by column, so entry 0 is unused and columns 1 and 2 get widths 300 and 100.
            int[] colwidths = new int[] { 0, 300, 100 };

            for (int i = 1; i < gdLeft.ColCount; i++)
            {
                gdLeft.setColWidths(i, colwidths[i]);
            }

            int index = 1;
            //顺次显示该行的列,排除第0列
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i] != "")
                {
                    // Header labels go into row 1 at columns 1 and 2.
                    GridCell cell = gdLeft.getCellEx(index++, 1);
                    cell.ShowText = labels[i];
                    cell.CanWrite = false;
                    cell.FontColor = 0;
                    // The mode column's header cell is hidden.
                    if (i == 1)
                    {
                        cell.Visible = false;
                    }
                    gdLeft.setCell(cell);
                }
            }
            for (int i = 1; i < gdLeft.ColCount; i++)
            {
                // Row 2 is the template row for the floating region; only its last column, the
                // mode, is editable.
                GridCell cell = gdLeft.getCellEx(i, 2);
                cell.CanWrite = false; //设置category列只读，控制数据内容
                if (i == gdLeft.ColCount - 1)
                {
                    cell.CanWrite = true; //最后一列可编辑
                }
                cell.FontColor = 0;
                cell.WrapLine = true;
                // Parses hex "ffffff" to 16777215 for a white background.
                cell.BackColor = Convert.ToInt32("ffffff", 16);
                gdLeft.setCell(cell);
            }
            return gdLeft;
        }

        protected override FormData LoadFormData()
        {
            FormData fdLeft = new FormData();
            FormDataFload fload = (FormDataFload)fdLeft.Fload;
            // Region "2" matches the floating region id FormGridExpend gives row 2, and cell keys
            // "1" and "2" match its column data link ids.
            FormDataFloadRegion fdNames = (FormDataFloadRegion)fload["2"];
            IList<DuplicateDataDefine> formConfig = ParamCacheController.GetCurrentDataConfig();

            // When no config is stored yet, an empty form is returned.
            if (formConfig == null)
            {
                return fdLeft;
            }

            foreach (DuplicateDataDefine form in formConfig)
            {
                CaltaFen.ROL.UI.Controls.Grid.FormDataFloadRegionData fd = new CaltaFen.ROL.UI.Controls.Grid.FormDataFloadRegionData();
                fd.Key = form.Code;
                fd["1"].Value = form.Name;
                // A forced mode overwrites OperateType on the cached object itself.
                if ((int)Provider.OperatorType != -1)
                {
                    form.OperateType = (DataMergeType)Provider.OperatorType;
                }
                // Any mode other than the three known ones leaves the mode cell empty.
                switch (form.OperateType)
                {
                    case DataMergeType.EmptyMethod: fd["2"].Value = "不装入"; break;
                    case DataMergeType.MergeMethod: fd["2"].Value = "合并"; break;
                    case DataMergeType.OverrideMethod: fd["2"].Value = "覆盖"; break;
                    default: break;
                }
                fdNames.Add(fd);
            }

            return fdLeft;
        }
        /// <summary>
        /// Linear search by Code that returns the first match's index, or -1.
        /// </summary>
        private int GetEntityIndex(string code, IList<DuplicateDataDefine> recodeEntitys)
        {
            for (int i = 0; i < recodeEntitys.Count; i++)
            {
                DuplicateDataDefine define = recodeEntitys[i];
                if (define.Code == code)
                {
                    return i;
                }
            }
            return -1;
        }

        protected override bool SaveFormData(FormData formData)
        {
            //获取Domain中的FormMergerSetsProviders对象
            FormMergerSet.FormMergerSetsProvider formProvider = GetFormProvider();
            IList<DuplicateDataDefine> formConfig = ParamCacheController.GetCurrentDataConfig();

            // Missing config or empty posted data counts as success, but CloseWindow is not set.
            if (formConfig == null)
            {
                return true;
            }

            if (formData == null || ((Dictionary<string, object>)formData.Fload).Count == 0)
            {
                return true;
            }

            // Each posted row is a dictionary with Key (the config Code) and DataLinks, where link
            // "2" holds the mode cell value.
            IList saveForms = (IList)((Dictionary<string, object>)formData.Fload)["2"];
            if (saveForms.Count == 0)
            {
                return true;
            }

            try
            {
                for (int i = 0; i < saveForms.Count; i++)
                {
                    Dictionary<string, object> obj = ((Dictionary<string, object>)saveForms[i]);
                    if (obj["Key"] != null)
                    {
                        int index = GetEntityIndex(obj["Key"].ToString(), formConfig);
                        if (index != -1)
                        {
                            DuplicateDataDefine define = formConfig[index];

                            Dictionary<string, object> dataLinks = ((Dictionary<string, object>)obj["DataLinks"]);
                            Dictionary<string, object> dataLink = ((Dictionary<string, object>)dataLinks["2"]);
                            if (dataLink["Value"] != null)
                            {
                                // Accepts both the numeric code and the display label; any other
                                // value leaves the config unchanged.
                                switch (dataLink["Value"].ToString())
                                {
                                    case "0":
                                    case "不装入":
                                        {
                                            define.OperateType = DataMergeType.EmptyMethod;
                                        } break;
                                    case "1":
                                    case "合并":
                                        {
                                            define.OperateType = DataMergeType.MergeMethod;
                                        } break;
                                    case "2":
                                    case "覆盖":
                                        {
                                            define.OperateType = DataMergeType.OverrideMethod;
                                        } break;
                                }
                            }
                        }
                    }
                }
                // Set only after every row has been applied without error.
                formProvider.CloseWindow = "close";
            }
            catch (Exception)
            {
                // Any failure, such as a missing dictionary key or a failed cast, returns false;
                // rows updated before the failure keep their new mode.
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Maps grid cells to data binding ids and cell attributes for the layout built in
    /// FormGridModel.LoadGridData.
    /// </summary>
    class FormGridExpend : IGridDataSource, ITDAttributeAdapter
    {
        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            return null;
        }
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Row 2, columns 1 and 2, belong to region "2" and use their column number as the data
            // link id; row 2, column 0, carries the floating region id "2".
            if (rowNum == 2 && colNum > 0)
            {
                return rowNum.ToString();
            }
            return null;
        }
        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 2 && colNum > 0)
            {
                return colNum.ToString();
            }
            return null;
        }
        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 2 && colNum == 0)
            {
                return rowNum.ToString();
            }
            return null;
        }
        public string[] AttributeNames
        {
            get
            {
                return new string[] { "dF", "iM", "roc" };
            }
        }
        public GridData LoadGridData()
        {
            throw new NotSupportedException();
        }
        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            // Only the last column below the header row gets dF and iM; dF returns one value for
            // form grids and another for document grids.
            if (rowNum > 1 && colNum == gridData.ColCount - 1)
            {
                if (attrName == "dF")
                {
                    if (gridData.DataClass != "form")
                    {
                        return "10002";
                    }
                    else
                    {
                        return "10001";
                    }
                }
                if (attrName == "iM")
                {
                    return "2"; 
                }
            }

            // Column 1 returns "1" for roc in every row; any other cell and attribute combination
            // yields null.
            if (colNum == 1 && attrName == "roc")
            {
                return "1";
            }
            return null;
        }
        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            throw new NotSupportedException();
        }

        public bool IsPermillage
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
    }
}
