/*
 * Lays out pie and doughnut charts with one chart area per data row. InitAreas creates one area
 * for each row. InitItems creates one series for each row, binding shared X values from
 * TitleDataEnumerable and that row's values as Y, and places each series in the area with the same
 * index. The overridden hooks set pie labels, legend entries and collected-slice attributes, and
 * leave out forecasting. Placement happens in the two paint events hooked in the constructor.
 * PrePaint applies opacity and positions every area for the Steps, Normal or Stacked layout.
 * PostPaint then draws each row's title beside its area, using the same layout geometry.
 */
#region using declarations

using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;

#endregion

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class MSChartPieHelper : MSChartHelperBase
    {
        #region .ctor
        public MSChartPieHelper(
            MSChart _chart,
            MSChartSetting chartSetting,
            IChartDataResource dataResource)
            : base(_chart, chartSetting, dataResource)
        {
            // The handlers read chartSetting and dataResource when each paint happens, so the
            // layout is worked out afresh on every paint of this chart.
            this._chart.PrePaint += PieChart_PrePaint;
            this._chart.PostPaint += PieChart_PostPaint;
        }
        #endregion

        #region PieChart_PostPaint,PieChart_PrePaint
        void PieChart_PostPaint(object sender, ChartPaintEventArgs e)
        {
            // PostPaint is raised for each chart element, but only chart areas get a title.
            if (e.ChartElement is System.Web.UI.DataVisualization.Charting.ChartArea)
            {
                var area = (System.Web.UI.DataVisualization.Charting.ChartArea)e.ChartElement;
                // InitAreas adds the areas in row order as Area0, Area1 and so on, so an area's
                // index in ChartAreas is the data row whose title is drawn.
                var areaIndex = e.Chart.ChartAreas.IndexOf(area);
                var areaTitle = dataResource.GetRowTitle(areaIndex, chartSetting.Main.LevelSplit);

                // Rows without a title get no label.
                if (string.IsNullOrEmpty(areaTitle))
                {
                    return;
                }

                var areaTitleFont = chartSetting.Area.AxisX.Title.Font.ToFont();
                var areaTitleBrush = new SolidBrush(System.Drawing.ColorTranslator.FromHtml(chartSetting.Area.AxisX.Title.Font.FontColor));
                // Area positions are in percent of the chart. GetAbsoluteRectangle turns them into
                // pixels so they can be combined with the measured text size.
                var axisArea = e.ChartGraphics.GetAbsoluteRectangle(area.Position.ToRectangleF());
                var size = e.ChartGraphics.Graphics.MeasureString(areaTitle, areaTitleFont);

                float x = 0f;
                float y = 0f;
                // For Steps and Stacked, the title goes 40 px right of the area's horizontal
                // centre and just above a centred square of side min(Height, Width). For example,
                // an area 200 wide and 300 tall at top 50, with text 12 px high, gives y = 10 + 50
                // + (300 - 200)/2 - 12 = 98. For any other layout value, x and y stay 0 and the
                // title is drawn at the top-left corner.
                if (chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Steps || chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Stacked)
                {
                    x = 40 + (axisArea.Right + axisArea.Left) / 2;
                    y = 10 + axisArea.Top + (axisArea.Height - Math.Min(axisArea.Height, axisArea.Width)) / 2 - size.Height;
                }
                else if (chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Normal)
                {
                    // For Normal, the title is centred horizontally and placed just below the
                    // centred square. For example, an area 200 wide and 300 tall with bottom 350
                    // gives y = 350 - 50 = 300, which falls inside the text line that the grid
                    // layout leaves free under each cell.
                    x = (axisArea.Right + axisArea.Left - size.Width) / 2;
                    y = axisArea.Bottom - (axisArea.Height - Math.Min(axisArea.Height, axisArea.Width)) / 2;
                }

                e.ChartGraphics.Graphics.DrawString(areaTitle, areaTitleFont, areaTitleBrush, x, y);
            }
        }

        void PieChart_PrePaint(object sender, ChartPaintEventArgs e)
        {
            // PrePaint is also raised per element, and all the work is done once, on the event for
            // the chart element itself.
            if (e.ChartElement is MSChart)
            {
                // Leaving early when there are no areas or series also guarantees that the layout
                // code below sees at least one area.
                if (e.Chart.ChartAreas.Count == 0 || e.Chart.Series.Count == 0)
                {
                    return;
                }

                foreach (Series oneSeries in _chart.Series)
                {
                    var color = oneSeries.Color;
                    // DataItem.Opacity is treated as a fraction in [0, 1], and the byte cast
                    // truncates, so 0.5 gives an alpha of 127.
                    var opacity = (byte)(chartSetting.DataItem.Opacity * 255);
                    oneSeries.Color = Color.FromArgb(opacity, color.R, color.G, color.B);

                    // For plain pies, each point's alpha is then fixed at 200, and the slices are
                    // drawn with that rather than the series opacity. Doughnuts keep the
                    // series-level alpha.
                    if (chartSetting.Main.ChartType == MSChartType.Pie)
                    {
                        foreach (DataPoint dp in oneSeries.Points)
                        {
                            dp.Color = Color.FromArgb(200, dp.Color.R, dp.Color.G, dp.Color.B);
                        }
                    }
                }
                //计算chart区域
                RectangleF areas = new RectangleF (2, 2, 96, 96);
                // areas starts as the 2 to 98 percent box of the chart and is trimmed here for the
                // title and legend. Like element positions, it is in chart-relative percent. This
                // branch relies on Titles[0] existing whenever Title.Visible is set. For example,
                // a title at Y = 2 with height 8 gives areas.Y = 10 and Height = 100 - 2 - 10 =
                // 88, so the box ends at 98.
                if (chartSetting.Title.Visible)
                {
                    areas.Y = _chart.Titles[0].Position.Bottom;
                    areas.Height = 100 - _chart.Titles[0].Position.Y - areas.Y;
                }

                // The same condition decides in InitSeriesBase whether series are attached to
                // Legend0. Each branch here relies on Legends[0] existing.
                if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                {
                    if (chartSetting.Legend.Position == MSChartLegendPosition.Top)
                    {
                        // This overwrites the Y set for the title, so with a top legend the box
                        // simply runs from the legend's bottom to 98.
                        areas.Y = _chart.Legends[0].Position.Bottom;
                        areas.Height = 98 - areas.Y;
                    }
                    else if (chartSetting.Legend.Position == MSChartLegendPosition.Bottom)
                    {
                        // With a bottom legend, the box ends where the legend starts.
                        areas.Height = _chart.Legends[0].Position.Y - areas.Y;
                    }
                    else if (chartSetting.Legend.Position == MSChartLegendPosition.Left)
                    {
                        // The right margin left equals the legend's left offset. For example, a
                        // legend at X = 2 with width 18 has Right = 20, which gives areas.X = 20
                        // and Width = 100 - 2 - 20 = 78, so the box ends at 98.
                        areas.X = _chart.Legends[0].Position.Right;
                        areas.Width = 100 - _chart.Legends[0].Position.X - _chart.Legends[0].Position.Right;
                    }
                    else if (chartSetting.Legend.Position == MSChartLegendPosition.Right)
                    {
                        // With a right legend, the box ends at the legend's left edge.
                        areas.Width = _chart.Legends[0].Position.X - areas.X;
                    }
                }

                //设置不同饼图布局和相应样式
                var chartAreaCount = e.Chart.ChartAreas.Count;
                //1.按照饼数N计算行列值，然后按行列等分区域(v2.0)
                #region Steps
                if (chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Steps)
                {
                    // Steps places each pie as a square of side moveY along a diagonal. Each pie
                    // is shifted right by moveY - moveX and down by moveY - height from the one
                    // before, so moveX and height are the horizontal and vertical overlaps. The
                    // work is done in pixels, and one line of sample text is reserved at the top
                    // for the titles that PostPaint draws.
                    var axisArea = e.ChartGraphics.GetAbsoluteRectangle(areas);
                    var areaTitleFont = chartSetting.Area.AxisX.Title.Font.ToFont();
                    var size = e.ChartGraphics.Graphics.MeasureString("项0", areaTitleFont);
                    axisArea.Y += size.Height;
                    axisArea.Height -= size.Height;

                    float moveX, moveY, width, height;
                    // In a wide box, the total height is one pie plus (n - 1) vertical steps of
                    // 0.2 pie, so moveY = Height / (1 + 0.2(n - 1)). moveX is chosen so that the n
                    // squares span the whole width. For example, a box 600 by 200 with n = 3 gives
                    // moveY = 142.9 and moveX = (428.6 - 600)/2 = -85.7. With a single pie the
                    // divisor is zero, which makes moveX negative infinity, and the clamp below
                    // replaces it.
                    if (axisArea.Width > axisArea.Height)
                    {
                        moveY = axisArea.Height / ((1 + (chartAreaCount - 1) * 0.19999999f));
                        height = 0.8f * moveY;
                        width = moveY;
                        moveX = (width * chartAreaCount - axisArea.Width) / (chartAreaCount - 1);
                        //moveX边界
                        if (moveX < 0.4f * width)
                        {
                            // The horizontal overlap is kept at no less than 0.4 of a pie. The row
                            // is then narrower than the box and is centred in it. In the example,
                            // moveX = 57.1 and the row span is 3 × 142.9 - 2 × 57.1 = 314.3, so it
                            // starts (600 - 314.3)/2 = 142.9 px in.
                            moveX = 0.4f * width;
                            var right = width * chartAreaCount - (chartAreaCount - 1) * moveX;
                            axisArea.X += (axisArea.Width - right) / 2;
                            axisArea.Width = right;
                        }
                    }
                    else
                    {
                        // A tall or square box uses the same scheme with the axes swapped. The
                        // horizontal step is 0.2 of the pie side, and the vertical overlap is
                        // solved so that the n squares span the height.
                        width = axisArea.Width / ((1 + (chartAreaCount - 1) * 0.19999999f));
                        moveX = 0.8f * width;
                        moveY = width;
                        height = (moveY * chartAreaCount - axisArea.Height) / (chartAreaCount - 1);
                        //height边界
                        if (height < 0.4f * moveY)
                        {
                            // The vertical overlap is kept at no less than 0.4 of a pie, and the
                            // column is then centred vertically.
                            height = 0.4f * moveY;
                            var bottom = moveY * chartAreaCount - (chartAreaCount - 1) * height;
                            axisArea.Y += (axisArea.Height - bottom) / 2;
                            axisArea.Height = bottom;
                        }
                    }

                    for (int i = 0; i < e.Chart.ChartAreas.Count; i++)
                    {
                        var oneArea = e.Chart.ChartAreas[i];
                        RectangleF aboluteAreaRect = new RectangleF();
                        // In the clamped wide example, each pie sits 142.9 - 57.1 = 85.7 px right
                        // of the previous one and 0.2 × 142.9 = 28.6 px below it.
                        aboluteAreaRect.X = axisArea.X + i * (moveY - moveX);
                        aboluteAreaRect.Y = axisArea.Y + i * (moveY - height);
                        aboluteAreaRect.Width = moveY;
                        aboluteAreaRect.Height = moveY;

                        // The rectangle is converted back to percent, because area positions are
                        // relative. InitAreas turned automatic positioning off, so the chart keeps
                        // these values.
                        oneArea.Position.FromRectangleF(e.ChartGraphics.GetRelativeRectangle(aboluteAreaRect));
                    }
                }
                #endregion
                //2.按uniformgrid布局
                #region Normal
                else if (chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Normal)
                {
                    // Normal puts the areas in a uniform grid. In a wide box, floor(W/H) squares
                    // fit across. The row count is ceil(n / (4 × that)), and the column count is
                    // then ceil(n / rows). For example, a box 900 by 300 with n = 5 gives 3
                    // squares across, ceil(5/12) = 1 row and 5 columns, so each cell is 180 by
                    // 300.
                    var axisArea = e.ChartGraphics.GetAbsoluteRectangle(areas);
                    var areaTitleFont = chartSetting.Area.AxisX.Title.Font.ToFont();
                    var size = e.ChartGraphics.Graphics.MeasureString("项0", areaTitleFont);
                    float rowCount, colCount;
                    if (axisArea.Width > axisArea.Height)
                    {
                        var columnCount = (int)Math.Floor(axisArea.Width * 1.0f / axisArea.Height);
                        rowCount = (int)Math.Ceiling(chartAreaCount * 1.0f / (columnCount * 4));
                        colCount = (int)Math.Ceiling(chartAreaCount * 1.0f / rowCount);
                    }
                    else
                    {
                        // A tall or square box uses the same rule with rows and columns swapped.
                        // Since Height is at least Width here, the floor is at least 1.
                        var rowCountTemp = (int)Math.Floor(axisArea.Height * 1.0f / axisArea.Width);
                        colCount = (int)Math.Ceiling(chartAreaCount * 1.0f / (rowCountTemp * 4));
                        rowCount = (int)Math.Ceiling(chartAreaCount * 1.0f / colCount);
                    }

                    float areaHeight = axisArea.Height / rowCount;
                    float areaWidth = axisArea.Width / colCount;
                    for (int i = 0; i < e.Chart.ChartAreas.Count; i++)
                    {
                        var oneArea = e.Chart.ChartAreas[i];
                        int row = (int)(i / colCount);
                        int col = (int)(i % colCount);
                        // Areas fill the grid row by row. For example, with 3 columns, area 4
                        // lands at row 1, column 1. Each cell gives up one text line at its bottom
                        // for the title that PostPaint draws there.
                        RectangleF newArea = new RectangleF(axisArea.X + col * areaWidth, axisArea.Y + row * areaHeight, areaWidth, areaHeight - size.Height);
                        oneArea.Position.FromRectangleF(e.ChartGraphics.GetRelativeRectangle(newArea));
                    }
                }
                #endregion
                //3.按圆心相同布局
                #region Stacked
                else if (chartSetting.PieAndDoughnut.Layout == MSChartPieLayout.Stacked)
                {
                    // Stacked gives all areas the same centre. The box, minus one text line, is
                    // cut down to its largest centred square. Area i is that square scaled by 0.8
                    // to the power i, so a side of 300 gives 300, 240 and 192 for three areas, all
                    // centred in the same square.
                    var axisArea = e.ChartGraphics.GetAbsoluteRectangle(areas);
                    var areaTitleFont = chartSetting.Area.AxisX.Title.Font.ToFont();
                    var size = e.ChartGraphics.Graphics.MeasureString("项0", areaTitleFont);
                    axisArea.Y += size.Height;
                    axisArea.Height -= size.Height;

                    var sideLen = Math.Min(axisArea.Width, axisArea.Height);
                    axisArea.X += (axisArea.Width - sideLen) / 2;
                    axisArea.Y += (axisArea.Height - sideLen) / 2;
                    axisArea.Width = axisArea.Height = sideLen;
                    for (int i = 0; i < e.Chart.ChartAreas.Count; i++)
                    {
                        var newArea = e.Chart.ChartAreas[i];
                        var width = (float)Math.Pow(0.8, i) * axisArea.Width;
                        var height = (float)Math.Pow(0.8, i) * axisArea.Height;
                        var newX = axisArea.X + (axisArea.Width - width) / 2;
                        var newY = axisArea.Y + (axisArea.Height - height) / 2;

                        //transform area upper left corner by height and weight
                        var areaRect = new RectangleF(newX, newY, width, height);
                        newArea.Position.FromRectangleF(e.ChartGraphics.GetRelativeRectangle(areaRect));
                    }
                }
                #endregion
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Creates one area per data row through InitOneArea, so area names and order match the row
        /// indexes that InitSeriesBase and PostPaint use.
        /// </summary>
        protected override void InitAreas()
        {
            _chart.ChartAreas.Clear();

            var rowCount = dataResource.RowCount;
            for (int row = 0; row < rowCount; row++)
            {
                var newArea = InitOneArea(row);
                // This overrides the Auto = true set in InitOneArea, so the explicit positions
                // from PrePaint are used. The full-chart position is only a starting value until
                // PrePaint runs.
                newArea.Position.Auto = false;
                newArea.Position = new ElementPosition(0, 0, 100, 100);
            }
        }

        /// <summary>
        /// The empty override means the call in InitItems does nothing, and the base forecasting is
        /// not run.
        /// </summary>
        protected override void InitForecasing(Series curSeries)
        {
            //IGNORE for pie
        }

        protected override void InitSeriesUniqueAttributes(Series _series, int colIndex)
        {
            // The check depends on ChartType already being set, which InitSeriesBase does just
            // before InitItems calls this method.
            if (_series.ChartType == SeriesChartType.Doughnut)
            {
                _series["DoughnutRadius"] = chartSetting.Main.DoughnutRadius.ToString();
            }
            // These values are written as strings through the series' custom-property indexer. The
            // collected-slice settings are written only when IsCollectedSlice is on.
            _series["PieLabelStyle"] = chartSetting.PieAndDoughnut.PieLableStyle.ToString();
            _series["PieDrawingStyle"] = chartSetting.PieAndDoughnut.PieDrawingStyle.ToString();

            if (chartSetting.PieAndDoughnut.IsCollectedSlice)
            {
                _series["CollectedThreshold"] = chartSetting.PieAndDoughnut.CollectedThreshold.ToString();
                _series["CollectedLabel"] = chartSetting.PieAndDoughnut.CollectedLabel.ToString();
                _series["CollectedLegendText"] = chartSetting.PieAndDoughnut.CollectedLegendText.ToString();
                _series["CollectedSliceExploded"] = chartSetting.PieAndDoughnut.CollectedSliceExploded.ToString();
                _series["CollectedColor"] = chartSetting.PieAndDoughnut.CollectedColor.ToString();
            }

            // Legend entries show each point's X value, which InitItems binds from
            // TitleDataEnumerable. The legend therefore lists slices rather than rows.
            _series.Label = GetFormatLable(MSChartLableFormatType.Percent);//Pie单独
            _series.LegendText = "#VALX";//Pie单独
        }

        /// <summary>
        /// Area names are "Area" followed by the index, the same names InitSeriesBase gives each
        /// row's series. The background and border are made transparent, the 3D options are copied
        /// from chartSetting.Area, and WallWidth is forced to 0.
        /// </summary>
        protected override ChartArea InitOneArea(int index)
        {
            var areaName = "Area" + index;
            _chart.ChartAreas.Add(areaName);
            var area = _chart.ChartAreas[areaName];

            area.BackColor = Color.Transparent;
            area.BackSecondaryColor = Color.Transparent;
            area.BackGradientStyle = GradientStyle.None;
            area.BackHatchStyle = ChartHatchStyle.None;

            area.BorderColor = Color.Transparent;
            area.BorderWidth = 0;
            area.BorderDashStyle = ChartDashStyle.NotSet;
            area.Position.Auto = true;
            
            area.Area3DStyle.Enable3D = chartSetting.Area.Enable3D;
            area.Area3DStyle.LightStyle = chartSetting.Area.LightStyle;
            area.Area3DStyle.IsClustered = chartSetting.Area.IsClustered;
            area.Area3DStyle.PointDepth = chartSetting.Area.PointDepth;
            area.Area3DStyle.PointGapDepth = chartSetting.Area.PointGapDepth;
            area.Area3DStyle.Inclination = chartSetting.Area.RotateX;
            area.Area3DStyle.Rotation = chartSetting.Area.RotateY;
            area.Area3DStyle.Perspective = chartSetting.Area.Perspective;
            area.Area3DStyle.WallWidth = 0;
            area.Area3DStyle.IsRightAngleAxes = chartSetting.Area.IsRightAngleAxes;

            InitAxises(area, index);

            return area;
        }

        protected override void InitLegendMapAreaAttributes(Series _series, int colIndex)
        {
            // The description-format label is wrapped in a tooltip attribute for each series'
            // legend entry.
            _series.LegendMapAreaAttributes = "tooltip=\"" + GetFormatLable(MSChartLableFormatType.Description) + "\"";
        }

        /// <summary>
        /// Every row's series goes into its own area, Area plus the row number. For Pie, only row
        /// 0's series can appear in the legend, which avoids repeating the same slice entries for
        /// every row. Other types attach every series to Legend0 under the same legend condition.
        /// </summary>
        protected override void InitSeriesBase(Series _series, int rowIndex)
        {
            if (chartSetting.Main.ChartType == MSChartType.Pie)
            {
                _series.ChartArea = "Area" + rowIndex;
                if (rowIndex > 0)
                {
                    _series.IsVisibleInLegend = false;
                }
                else
                {
                    if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                    {
                        _series.Legend = "Legend0";
                    }
                }
            }
            else
            {
                // For other types each row's series also goes to its own area.
                _series.ChartArea = "Area" + rowIndex;
                if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                {
                    _series.Legend = "Legend0";
                }
            }

            // InitItems calls InitSeriesUniqueAttributes straight after this, and the LegendText
            // it sets replaces this one.
            _series.LegendText = dataResource.GetRowTitle(rowIndex, chartSetting.Main.LevelSplit) ?? "";
            _series.BorderColor = chartSetting.DataItem.BorderColor.ToColor();
            _series.BorderWidth = 1;
            // ChartType is set here, and InitSeriesUniqueAttributes reads it afterwards to decide
            // whether to set DoughnutRadius.
            _series.ChartType = chartSetting.Main.GetChartType();
            _series.XValueType = ChartValueType.String;
            _series.YValueType = ChartValueType.Double;
            _series.MarkerStyle = chartSetting.DataItem.MarkerStyle;
            _series.IsValueShownAsLabel = chartSetting.DataItem.ShowValue;
        }

        /// <summary>
        /// Builds one series per data row. The series name is the row title followed by its 1-based
        /// row number, or a fixed prefix and the number when the row has no title; for example,
        /// title North at row 0 gives North1. The number tells apart rows that have equal titles.
        /// </summary>
        protected override void InitItems()
        {
            _chart.Series.Clear();

            // A single instance is created outside the loop and passed to DataBindXY for every
            // row.
            TitleDataEnumerable titleDataEnumerable = new TitleDataEnumerable(dataResource, chartSetting.Main.LevelSplit, false);
            var rowCount = dataResource.RowCount;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                var legendTitle = dataResource.GetRowTitle(rowIndex, chartSetting.Main.LevelSplit);
                var itemTitle = string.IsNullOrEmpty(legendTitle) ? "项" + (rowIndex + 1) : legendTitle + (rowIndex + 1);
                _chart.Series.Add(itemTitle);
                var curSeries = _chart.Series[itemTitle];

                // The setup calls run in this order because InitSeriesUniqueAttributes reads the
                // ChartType set by InitSeriesBase and overwrites its LegendText.
                InitSeriesBase(curSeries, rowIndex);
                InitSeriesUniqueAttributes(curSeries, rowIndex);
                InitMapAreaAttributes(curSeries, rowIndex);
                InitLegendMapAreaAttributes(curSeries, rowIndex);

                RowDataEnumerable rowDataEnumerable = new RowDataEnumerable(dataResource, rowIndex);
                // X values come from the titles, and the single Y array comes from the row's
                // values, one per column. Each slice is therefore one column of this row.
                curSeries.Points.DataBindXY(titleDataEnumerable, new IEnumerable[] { rowDataEnumerable });

                InitForecasing(curSeries);
            }
        }
        #endregion
    }
}
