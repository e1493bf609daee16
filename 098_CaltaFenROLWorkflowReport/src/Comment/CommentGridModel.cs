/*
 * Drives a grid form that lists reports with a selection column, a report name column and a
 * comment column. On load it registers OnReLoadGird for ReLoadTableMsg and then sends such a
 * message, built from the provider's current keyword, scheme and form. The handler copies the
 * message into the provider and installs a GridExpend data source. It rebuilds the form layout
 * only when the formula type has changed, then reloads the data. LoadGridData builds a three-row,
 * four-column template, and LoadFormData fills floating region "2" with ten rows.
 */
using System;
using System.Web;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    [Model]
    public class CommentGridModel : GridForm<ICommentGridProvider>
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            Register<ReLoadTableMsg>(OnReLoadGird);
            SendMessage(new ReLoadTableMsg { KeyWord = Provider.KeyWord, SchemeID = Provider.SchemeId, FormID = Provider.FormId });
            if (!IsPostBack)
            {
                // Gives the path of the theme folder. An application at the site root gets
                // "/App_Themes/", and one under "/app" gets "/app/App_Themes/".
                Provider.BaseUrl = (context.Request.ApplicationPath != "/" ? context.Request.ApplicationPath : "") + "/App_Themes/";
            }
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        protected void OnReLoadGird(object sender, ReLoadTableMsg e)
        {
            Provider.KeyWord = e.KeyWord;
            Provider.SchemeId = e.SchemeID;
            Provider.FormId = e.FormID;
            Provider.LoadType = 0;
            GridDataSource = new GridExpend();
            // ColumuType holds FormulaType plus one. FormulaType 0 needs ColumuType 1, so a second
            // message with the same type skips LoadForm and only reloads the data.
            if (e.FormulaType + 1 != Provider.ColumuType)
            {
                Provider.ColumuType = e.FormulaType + 1;
                 // The number passed to LoadForm lies between 0 and 999999.
                 LoadForm(new Random().Next(1000000));
            }
            LoadData();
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
            GridData gridData = new GridData();

            //设置默认行数和列数
            gridData.RowCount = 3;
            gridData.ColCount = 4;
            //设置二维表的行高和可不可显示
            for (int i = 0; i < gridData.RowCount; i++)
            {
                gridData.setRowHeights(i, 20);
                gridData.setRowVisible(i, true);
            }

            //设置二维表的列宽
            string[] titles = new string[] { "选择", "报表名称", "批注" };
            int[] widths = new int[] { 10, 20, 50, 200 };
            // Loops over columns 1 to 3, which take widths[1] to widths[3], that is 20, 50 and
            // 200.
            for (int i = 1; i < gridData.ColCount; i++)
            {
                //设置列宽
                gridData.setColWidths(i, widths[i]);
            }
            // Titles are written into row 1 from column 1 onward, and empty titles are skipped,
            // which would shift later titles left. "选择" goes to column 1, "报表名称" to column 2
            // (hidden because i == 1) and "批注" to column 3.
            int selectCol = 1;
            for (int i = 0; i < titles.Length; i++)
            {
                if (titles[i] != "")
                {
                    GridCell gridCell = gridData.getCellEx(selectCol++, 1);
                    gridCell.ShowText = titles[i];
                    gridCell.CanWrite = false;
                    gridCell.FontColor = 0;
                    if (i == 1)
                    {
                        gridCell.Visible = false;
                    }
                    //设置默认显示内容
                    gridData.setCell(gridCell);
                }
            }
            // Row 2 is the editable, line-wrapping, white data row for columns 1 to 3. GridExpend
            // binds this row to region "2".
            for (int i = 1; i < gridData.ColCount; i++)
            {
                GridCell gridCell = gridData.getCellEx(i, 2);
                gridCell.CanWrite = true;
                gridCell.FontColor = 0;
                gridCell.WrapLine = true;
                gridCell.BackColor = 0xffffff;
                gridData.setCell(gridCell);
            }
            return gridData;
        }

        protected override FormData LoadFormData()
        {
            FormData result = new FormData();

            FormDataFload fload = result.Fload as FormDataFload;
            // Key "2" is the floating region id that GridExpend reports for row 2, column 0.
            FormDataFloadRegion region = fload["2"] as FormDataFloadRegion;

            // Adds ten identical rows keyed "1". GridExpend uses column numbers as data link ids,
            // so the values under "2" and "3" line up with columns 2 and 3.
            for (int i = 0; i < 10; i++)
            {
                FormDataFloadRegionData newObj = new FormDataFloadRegionData();
                newObj.Key = "1";
                newObj["2"].Value = "2";
                newObj["3"].Value = "2";
                newObj["4"].Value = "4";

                region.Add(newObj);
            }
            return result;
        }

        protected override bool SaveFormData(FormData formData)
        {
            return true;
        }
    }
}
