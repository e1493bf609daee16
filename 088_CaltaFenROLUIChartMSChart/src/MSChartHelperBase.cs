/*
 * Builds an MSChart from an MSChartSetting and an IChartDataResource. The constructor fixes the
 * marker style on the setting by chart type and hooks a PrePaint handler. InitChart then runs the
 * virtual steps in a fixed order: size and palette, one chart area with its axes, the legend, the
 * title, and finally the series. The series come last because they bind to "Area0" and "Legend0"
 * and add strip lines to Area0. Each data column becomes a series, optionally with a percentage
 * weight line, an average line and forecast series. At paint time the handler applies opacity and
 * tags each data point with its cell position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// MSChart辅助类
    /// </summary>
    public abstract class MSChartHelperBase
    {
        #region 属性及字段

        /// <summary>
        /// 数据提供者
        /// </summary>
        protected IChartDataResource dataResource;

        /// <summary>
        /// MSChart图表
        /// </summary>
        protected MSChart _chart;

        /// <summary>
        /// MSChart图表设置
        /// </summary>
        protected MSChartSetting chartSetting;

        #endregion

        #region 构造函数
        /// <summary>
        /// The handler is subscribed only after all fields are stored, because it reads
        /// chartSetting and dataResource. A subclass that subscribes in its own constructor runs
        /// its handler after this one.
        /// </summary>
        protected MSChartHelperBase(MSChart _chart, MSChartSetting chartSetting, IChartDataResource dataResource)
        {
            this._chart = _chart;

            // Writes the marker style back into the caller's setting object. InitSeriesBase and
            // InitAddedSeriesBase later read it, so line charts get Square and every other type
            // gets None.
            switch (chartSetting.Main.ChartType)
            {
                case MSChartType.Line:
                    chartSetting.DataItem.MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.Square;
                    break;
                default:
                    chartSetting.DataItem.MarkerStyle = System.Web.UI.DataVisualization.Charting.MarkerStyle.None;
                    break;
            }

            this.chartSetting = chartSetting;
            this.dataResource = dataResource;

            _chart.PrePaint += new EventHandler<ChartPaintEventArgs>(OnPrePaint);

        }

        #endregion

        #region 公开的

        /// <summary>
        /// 绘制前设置透明度及数据点位置
        /// </summary>
        protected void OnPrePaint(object sender, ChartPaintEventArgs e)
        {
            // PrePaint is raised for several chart elements; work is limited to the pass whose
            // element is the chart itself.
            if (e.ChartElement is MSChart)
            {
                MSChart _chart = (MSChart)e.ChartElement;
                for (int i = 0; i < _chart.Series.Count; i++)
                {
                    Series _series = _chart.Series[i];
                    Color tempColor = _series.Color;
                    // The cast truncates, so Opacity 0.5 gives alpha 127 and 1.0 gives 255. The
                    // series' RGB is kept and only alpha changes.
                    byte _alpha = (byte)(chartSetting.DataItem.Opacity * byte.MaxValue);
                    _series.Color = Color.FromArgb(_alpha, tempColor.R, tempColor.G, tempColor.B);
                    for (int j = 0; j < _series.Points.Count; j++)
                    {
                        DataPoint _dataPoint = _series.Points[j];
                        //set Characteristic
                        int row = i + dataResource.RowHeadCount;
                        int col = j + dataResource.ColHeadCount;
                        // The pair is appended, comma first, to whatever map-area attributes the
                        // point already has, in col_row order.
                        _dataPoint.MapAreaAttributes += ",pos=\"" + col + "_" + row + "\"";
                    }
                }
            }
        }

        /// <summary>
        /// 初始化Chart
        /// </summary>
        public virtual void InitChart()
        {
            // Order matters: InitItems looks up ChartAreas["Area0"] and attaches series to
            // "Legend0", which InitAreas and InitLegend create.
            InitMain();
            InitAreas();
            InitLegend();
            InitTitle();
            InitItems();
        }

        #endregion

        #region 保护的

        /// <summary>
        /// 初始化Main
        /// </summary>
        protected virtual void InitMain()
        {
            _chart.Width = chartSetting.Width;
            _chart.Height = chartSetting.Height;
            _chart.Palette = chartSetting.Main.Palette;
        }

        /// <summary>
        /// 初始化Areas
        /// </summary>
        protected virtual void InitAreas()
        {
            // Existing areas are removed first, so after this call the chart holds exactly one
            // area, Area0.
            _chart.ChartAreas.Clear();
            InitOneArea(0);
        }

        /// <summary>
        /// 初始化一个Area
        /// </summary>
        protected virtual ChartArea InitOneArea(int index)
        {
            // Areas are named "Area" + index; other methods look them up by this name, Area0 in
            // particular.
            string areaName = "Area" + index;

            _chart.ChartAreas.Add(areaName);
            ChartArea _area = _chart.ChartAreas[areaName];

            _area.Position.Auto = true;
            _area.Area3DStyle.Enable3D = chartSetting.Area.Enable3D;
            _area.Area3DStyle.LightStyle = chartSetting.Area.LightStyle;
            _area.Area3DStyle.IsClustered = chartSetting.Area.IsClustered;
            _area.Area3DStyle.PointDepth = chartSetting.Area.PointDepth;
            _area.Area3DStyle.PointGapDepth = chartSetting.Area.PointGapDepth;
            // RotateX feeds Inclination and RotateY feeds Rotation.
            _area.Area3DStyle.Inclination = chartSetting.Area.RotateX;
            _area.Area3DStyle.Rotation = chartSetting.Area.RotateY;
            _area.Area3DStyle.Perspective = chartSetting.Area.Perspective;
            _area.Area3DStyle.WallWidth = 0;
            _area.Area3DStyle.IsRightAngleAxes = chartSetting.Area.IsRightAngleAxes;

            // The index is passed on, but the base InitAxises does not use it.
            InitAxises(_area, index);

            return _area;

        }

        /// <summary>
        /// 初始化Axis
        /// </summary>
        protected virtual void InitAxises(ChartArea _area, int colIndex)
        {
            // The category axes (X and X2) get the row title and one interval per category, with
            // margins taken from the setting. The value axes always show margins and get the
            // column title. The secondary axes receive a null title, so they never show one.
            InitAxis(_area.AxisX, chartSetting.Area.AxisX, dataResource.RowTitle, chartSetting.Area.IsMarginVisibleOfAxisX, true);
            InitAxis(_area.AxisX2, chartSetting.Area.AxisX2, null, chartSetting.Area.IsMarginVisibleOfAxisX, true);
            InitAxis(_area.AxisY, chartSetting.Area.AxisY, dataResource.ColTitle, true, false);
            InitAxis(_area.AxisY2, chartSetting.Area.AxisY2, null, true, false);
        }

        /// <summary>
        /// 初始化轴
        /// </summary>
        protected virtual void InitAxis(Axis _axis, MSChartAxis _axisSetting, string titletxt, bool isMarginVisible, bool isTitleAxis)
        {
            // A hidden axis is only disabled; none of its other styling is applied.
            if (_axisSetting.Visiable)
            {
                _axis.Enabled = AxisEnabled.True;
                _axis.LabelStyle.IsEndLabelVisible = _axisSetting.IsEndLabelVisible;
                _axis.LineColor = ColorTranslator.FromHtml(_axisSetting.LineColor);
                _axis.LineWidth = _axisSetting.LineWidth;
                _axis.LineDashStyle = _axisSetting.LineDashStyle;
                _axis.ArrowStyle = _axisSetting.ArrowStyle;
                _axis.IsMarginVisible = isMarginVisible;
                if (isTitleAxis)
                {
                    // Interval 1 with FixedCount places a label at every category.
                    _axis.Interval = 1;
                    _axis.IntervalOffset = 1;
                    _axis.IntervalAutoMode = IntervalAutoMode.FixedCount;
                }
                // An axis title needs both the Visible flag and non-empty text.
                if (_axisSetting.Title.Visible && !string.IsNullOrEmpty(titletxt))
                {
                    _axis.Title = titletxt;
                    _axis.TitleFont = _axisSetting.Title.Font.ToFont();
                    _axis.TitleForeColor = ColorTranslator.FromHtml(_axisSetting.Title.Font.FontColor);
                    _axis.TitleAlignment = StringAlignment.Center;
                }
                _axis.MajorGrid.Enabled = _axisSetting.MajorGrid.Visiable;
                // The grid's line styling is applied only when the grid is shown.
                if (_axisSetting.MajorGrid.Visiable)
                {
                    _axis.MajorGrid.LineColor = _axisSetting.MajorGrid.LineColor.ToColor();
                    _axis.MajorGrid.LineWidth = _axisSetting.MajorGrid.LineWidth;
                    _axis.MajorGrid.LineDashStyle = _axisSetting.MajorGrid.LineDashStyle;
                }

                _axis.LabelStyle.Font = _axisSetting.Lable.Font.ToFont();
                _axis.LabelStyle.ForeColor = ColorTranslator.FromHtml(_axisSetting.Lable.Font.FontColor);
            }
            else
            {
                _axis.Enabled = AxisEnabled.False;
            }
        }

        /// <summary>
        /// 初始化Legend
        /// </summary>
        protected virtual void InitLegend()
        {
            //默认加入一个Legend，用于饼图分割图例
            if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
            {
                // The legend is always named "Legend0". InitSeriesBase and InitAddedSeriesBase
                // attach series to it under the same position and IsShowLegend condition checked
                // above.
                string LegendName = "Legend" + 0;

                _chart.Legends.Add(LegendName);
                Legend _legend = _chart.Legends[LegendName];

                _legend.BackColor = chartSetting.Legend.BackColor.ToColor();
                _legend.BackSecondaryColor = chartSetting.Legend.BackSecondaryColor.ToColor();
                _legend.BackGradientStyle = chartSetting.Legend.BackGradientStyle;
                _legend.BackHatchStyle = chartSetting.Legend.BackHatchStyle;
                _legend.BorderColor = chartSetting.Legend.BorderColor.ToColor();
                _legend.BorderWidth = chartSetting.Legend.BorderWidth;
                _legend.BorderDashStyle = chartSetting.Legend.BorderDashStyle;


                _legend.Position.Auto = true;
                // Docking is parsed from the position's enum name, so every MSChartLegendPosition
                // other than None must share a name with a Docking member, such as Top or Left.
                // Otherwise Enum.Parse throws an ArgumentException.
                _legend.Docking = (Docking)Enum.Parse(typeof(Docking), chartSetting.Legend.Position.ToString());
                _legend.LegendStyle = chartSetting.Legend.Style;
                // Left and right legends align to the near edge; all other positions are centered.
                _legend.Alignment = (chartSetting.Legend.Position == MSChartLegendPosition.Left || chartSetting.Legend.Position == MSChartLegendPosition.Right) ? StringAlignment.Near : StringAlignment.Center;
                _legend.TableStyle = chartSetting.Legend.TableStyle;
            }
        }

        /// <summary>
        /// 初始化Title
        /// </summary>
        protected virtual void InitTitle()
        {
            // Titles are cleared first, so none remains when the setting hides the title or the
            // data has no title text.
            _chart.Titles.Clear();
            if (chartSetting.Title.Visible && !string.IsNullOrEmpty(dataResource.ChartTitle))
            {
                _chart.Titles.Add("Default");
                Title _title = _chart.Titles[0];
                _title.Text = dataResource.ChartTitle;
                _title.Font = chartSetting.Title.Font.ToFont();
                _title.ForeColor = ColorTranslator.FromHtml(chartSetting.Title.Font.FontColor);
                _title.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
                _title.Position.Auto = true;
            }
        }

        /// <summary>
        /// 初始化Items
        /// </summary>
        protected virtual void InitItems()
        {
            // Series are rebuilt from scratch. titleData supplies the shared X values for every
            // series bound below.
            _chart.Series.Clear();

            TitleDataEnumerable titleData = new TitleDataEnumerable(dataResource, chartSetting.Main.LevelSplit, true);
            int colCount = dataResource.ColCount;

            // For Range charts, adjacent columns are consumed in pairs as the two Y values of one
            // series.
            bool isRange = chartSetting.Main.ChartType == MSChartType.Range;
            for (int i = 0; i < colCount; i++)
            {
                string seriesName = dataResource.GetColTitle(i, chartSetting.Main.LevelSplit);
                // Appending the 1-based column number keeps names distinct when titles repeat.
                // Title "Sales" at i=0 gives "Sales1", and an empty title at i=2 gives "项3".
                seriesName = string.IsNullOrEmpty(seriesName) ? ("项" + (i + 1)) : seriesName + (i + 1);
                seriesName = seriesName.Trim();
                //添加层
                _chart.Series.Add(seriesName);

                // The weight series is added after its main series, so main series land at even
                // indices, which MSChartBarHelper relies on when coloring the average lines.
                if (chartSetting.BarAndColumn.IsShowWeight && (MSChartType)chartSetting.Main.ChartType == MSChartType.Column)
                {
                    string weightSeriesName = seriesName + "_weight";
                    //添加层
                    _chart.Series.Add(weightSeriesName);
                    Series addedSeries = _chart.Series[weightSeriesName];
                    // Both series are added by name first; the weight series is configured and
                    // bound before the main series is looked up again below.
                    InitAddedSeriesBase(addedSeries, i);
                    InitAddedSeriesUniqueAttributes(addedSeries, i);
                    InitMapAreaAttributes(addedSeries, i);
                    InitLegendMapAreaAttributes(addedSeries, i);
                    WeightDataEnumerable weightData = new WeightDataEnumerable(dataResource, i);
                    // X comes from titleData and Y from column i; in the paired case a second Y
                    // value comes from column i+1.
                    if (!isRange || i + 1 >= colCount)
                    {
                        addedSeries.Points.DataBindXY(titleData, weightData);
                    }
                    else
                    {
                        WeightDataEnumerable weightData2 = new WeightDataEnumerable(dataResource, i + 1);
                        addedSeries.Points.DataBindXY(titleData, weightData, weightData2);
                    }
                }

                // The main series is fetched by name, since a weight series may have been added
                // after it.
                Series _series = _chart.Series[seriesName];
                InitSeriesBase(_series, i);
                InitSeriesUniqueAttributes(_series, i);
                InitMapAreaAttributes(_series, i);
                InitLegendMapAreaAttributes(_series, i);
                FieldDataEnumerable fieldData = new FieldDataEnumerable(dataResource, i);
                // With ColCount 4 on a Range chart, columns pair as (0,1) and (2,3). With ColCount
                // 3, column 2 has no partner and binds a single Y value.
                if (!isRange || i + 1 >= colCount)
                {
                    _series.Points.DataBindXY(titleData, fieldData);
                }
                else
                {
                    FieldDataEnumerable fieldData2 = new FieldDataEnumerable(dataResource, i + 1);
                    // The legend text becomes 【first —— second】 from both column titles. The extra
                    // i++, plus the loop's own increment, skips the column already used as the
                    // second value.
                    _series.LegendText = string.Format("【{0} —— {1}】", _series.LegendText, dataResource.GetColTitle(i + 1, chartSetting.Main.LevelSplit) ?? "");
                    _series.Points.DataBindXY(titleData, fieldData, fieldData2);
                    i++;
                }

                if (chartSetting.BarAndColumn.IsShowAverage)
                {
                    if ((MSChartType)chartSetting.Main.ChartType == MSChartType.Column || chartSetting.Main.ChartType == MSChartType.Bar)
                    {
                        // Mean reads the points just bound, so it must follow DataBindXY. Strip
                        // lines are added in main-series order, so strip line k belongs to the
                        // k-th main series. Each gets a width-2 dashed border at the average value
                        // on Area0's Y axis, and its color is set at paint time by
                        // MSChartBarHelper.
                        double avg = _chart.DataManipulator.Statistics.Mean(seriesName);
                        _chart.ChartAreas["Area0"].AxisY.StripLines.Add(new StripLine());
                        int stripLinesCount = _chart.ChartAreas["Area0"].AxisY.StripLines.Count;
                        _chart.ChartAreas["Area0"].AxisY.StripLines[stripLinesCount - 1].IntervalOffset = avg;
                        _chart.ChartAreas["Area0"].AxisY.StripLines[stripLinesCount - 1].BorderWidth = 2;
                        _chart.ChartAreas["Area0"].AxisY.StripLines[stripLinesCount - 1].BorderDashStyle = ChartDashStyle.Dash;
                    }
                }

                //预测数据
                InitForecasing(_series);
            }

        }

        /// <summary>
        /// 初始化预测
        /// </summary>
        /// <param name="curSeries">当前Series</param>
        protected virtual void InitForecasing(Series curSeries)
        {
            // Runs once per main series, after that series' points are bound, because the formula
            // reads them.
            if (chartSetting.Forecasing.Enable)
            {
                Series forcasingLine = CreateForcasingLineSeries(curSeries.Name + "ForcasingLine");
                Series forcasingError = CreateForcasingErrorSeries(curSeries.Name + "ForcasingErrorRange");

                // The forecast line goes to the end of the collection.
                _chart.Series.Add(forcasingLine);
                // The error band is inserted at the current series' index, which puts it just
                // before that series in the collection.
                _chart.Series.Insert(_chart.Series.IndexOf(curSeries), forcasingError);
                // The Forecasting formula reads curSeries' Y values. It writes the forecast into
                // the line's Y and the two error bounds into the band's Y and Y2.
                _chart.DataManipulator.FinancialFormula(FinancialFormula.Forecasting, chartSetting.Forecasing.ToForecasingParameterString(), curSeries.Name + ":Y", forcasingLine.Name + ":Y," + forcasingError.Name + ":Y," + forcasingError.Name + ":Y2");
                // The band is always computed and is only disabled when neither error flag is set.
                forcasingError.Enabled = chartSetting.Forecasing.Error || chartSetting.Forecasing.ForecasingError;
            }
        }

        protected virtual void InitSeriesBase(Series _series, int colIndex)
        {
            // A pie chart places each series in the area named after its column, and only the
            // first series joins the legend; all other chart types share Area0.
            if (chartSetting.Main.ChartType == MSChartType.Pie)
            {
                _series.ChartArea = "Area" + colIndex;
                if (colIndex > 0)
                {
                    _series.IsVisibleInLegend = false;
                }
                else
                {
                    if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                    {
                        _series.Legend = "Legend0"; //Legend
                    }
                }
            }
            else
            {
                _series.ChartArea = "Area0";
                if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                {
                    _series.Legend = "Legend0"; //Legend
                }
            }

            // A null column title becomes an empty legend text.
            _series.LegendText = (dataResource.GetColTitle(colIndex, chartSetting.Main.LevelSplit) ?? "");
            _series.BorderColor = chartSetting.DataItem.BorderColor.ToColor();
            if (chartSetting.Main.ChartType == MSChartType.Line)
            {
                // Line charts get a 2-pixel line; all other types get a 1-pixel border.
                _series.BorderWidth = 2;
            }
            else
            {
                _series.BorderWidth = 1;
            }
            _series.ChartType = chartSetting.Main.GetChartType();
            _series.XValueType = ChartValueType.String;
            _series.YValueType = ChartValueType.Double;
            _series.MarkerStyle = chartSetting.DataItem.MarkerStyle;
            if (chartSetting.Main.ChartType.Equals(MSChartType.Line))
            {
                // Line charts never show value labels, whatever ShowValue says.
                _series.IsValueShownAsLabel = false;
            }
            else
            {
                _series.IsValueShownAsLabel = chartSetting.DataItem.ShowValue;
            }
        }

        /// <summary>
        /// Configures a weight series as a line on the secondary Y axis with percent labels and
        /// turns that axis on. MarkerStyle is assigned twice, and the later Square wins.
        /// </summary>
        private void InitAddedSeriesBase(Series _series, int colIndex)
        {
            if (chartSetting.BarAndColumn.IsShowWeight)
            {
                _series.ChartArea = "Area0";
                if (chartSetting.Legend.Position != MSChartLegendPosition.None && dataResource.IsShowLegend)
                {
                    _series.Legend = "Legend0"; //Legend
                }
                string seriesName = dataResource.GetColTitle(colIndex, chartSetting.Main.LevelSplit);
                _series.LegendText = string.IsNullOrEmpty(seriesName) ? "" : string.Format("{0}比重(%)", dataResource.GetColTitle(colIndex, chartSetting.Main.LevelSplit));
                _series.BorderColor = chartSetting.DataItem.BorderColor.ToColor();
                _series.ChartType = SeriesChartType.Line;
                _series.MarkerStyle = chartSetting.DataItem.MarkerStyle;
                _series.IsValueShownAsLabel = chartSetting.DataItem.ShowValue;
                _series.YAxisType = AxisType.Secondary;
                _series.BorderWidth = 2;
                _chart.ChartAreas["Area0"].AxisY2.MajorGrid.LineColor = chartSetting.Area.AxisY2.MajorGrid.LineColor.ToColor();
                _chart.ChartAreas["Area0"].AxisY2.MajorGrid.LineWidth = chartSetting.Area.AxisY2.MajorGrid.LineWidth;
                _chart.ChartAreas["Area0"].AxisY2.MajorGrid.LineDashStyle = chartSetting.Area.AxisY2.MajorGrid.LineDashStyle;
                // P1 shows fractions as percents with one decimal, so 0.256 displays as 25.6%.
                _chart.ChartAreas["Area0"].AxisY2.LabelStyle.Format = "P1";
                _series.MarkerStyle = MarkerStyle.Square;
                _series.LabelFormat = "P1";
                _chart.ChartAreas["Area0"].AxisY2.Enabled = AxisEnabled.True;
                if (chartSetting.Main.ChartType.Equals(MSChartType.Column))
                {
                    // For column charts the primary Y maximum is twice the column's largest value,
                    // and the secondary maximum is that value divided by GetAmount. For example,
                    // max 50 and amount 200 give AxisY.Maximum 100 and AxisY2.Maximum 0.25, shown
                    // as 25.0%.
                    double maxValue = dataResource.GetMaxValue(colIndex);
                    if (colIndex == 0)
                    {
                        _chart.ChartAreas["Area0"].AxisY.Maximum = maxValue * 2;
                        // maxValue is a double, so a zero amount yields infinity or NaN rather
                        // than throwing.
                        _chart.ChartAreas["Area0"].AxisY2.Maximum = (maxValue / dataResource.GetAmount(colIndex));
                    }
                    else
                    {
                        // Later columns can only raise the shared maxima, never lower them. Both
                        // axes are then set together from the same column.
                        if (maxValue * 2 > _chart.ChartAreas["Area0"].AxisY.Maximum)
                        {
                            _chart.ChartAreas["Area0"].AxisY.Maximum = maxValue * 2;
                            _chart.ChartAreas["Area0"].AxisY2.Maximum = (maxValue / dataResource.GetAmount(colIndex));
                        }
                    }
                }
            }
        }

        private void InitAddedSeriesUniqueAttributes(Series _series, int colIndex)
        {
            if (chartSetting.BarAndColumn.IsShowWeight)
            {
                // Zero tension draws the weight line as straight segments between points.
                _series["LineTension"] = 0.ToString();
            }
        }

        /// <summary>
        /// 初始化每层独有属性
        /// </summary>
        protected virtual void InitSeriesUniqueAttributes(Series _series, int colIndex)
        {
            #region Bar or Column
            // Custom attributes are chosen by chart type; types not listed here, such as Pie, get
            // none.
            if (chartSetting.Main.ChartType == MSChartType.Bar || (MSChartType)chartSetting.Main.ChartType == MSChartType.Column)
            {
                _series["PointWidth"] = chartSetting.BarAndColumn.PointWidth.ToString();
                // The DrawingStyle custom attribute is only written when the setting differs from
                // Default.
                if ((DrawingStyle)chartSetting.BarAndColumn.DrawingStyle != DrawingStyle.Default)
                {
                    _series["DrawingStyle"] = chartSetting.BarAndColumn.DrawingStyle.ToString();
                }
            }
            #endregion
            #region Line Area Range
            else if (chartSetting.Main.ChartType == MSChartType.Line || chartSetting.Main.ChartType == MSChartType.Area || chartSetting.Main.ChartType == MSChartType.Range)
            {
                // Line, Area and Range charts share the one tension setting from Main.
                _series["LineTension"] = chartSetting.Main.LineTension.ToString();
            }
            #endregion
            #region  Point
            else if (chartSetting.Main.ChartType == MSChartType.Point)
            {
                // LabelStyle is written only when it differs from Default.
                if ((LabelStyle)chartSetting.Point.LableStyle != LabelStyle.Default)
                {
                    _series["LabelStyle"] = chartSetting.Point.LableStyle.ToString();
                }
            }
            #endregion
            #region Radar
            else if (chartSetting.Main.ChartType == MSChartType.Radar)
            {
                // Radar and Polar copy three style settings into custom attributes of the same
                // names.
                _series["RadarDrawingStyle"] = chartSetting.Radar.RadarDrawingStyle.ToString();
                _series["AreaDrawingStyle"] = chartSetting.Radar.AreaDrawingStyle.ToString();
                _series["CircularLabelsStyle"] = chartSetting.Radar.CircularLabelsStyle.ToString();
            }
            #endregion
            #region Polar
            else if (chartSetting.Main.ChartType == MSChartType.Polar)
            {
                _series["PolarDrawingStyle"] = chartSetting.Polar.PolarDrawingStyle.ToString();
                _series["AreaDrawingStyle"] = chartSetting.Polar.AreaDrawingStyle.ToString();
                _series["CircularLabelsStyle"] = chartSetting.Polar.CircularLabelsStyle.ToString();
            }
            #endregion

        }

        /// <summary>
        /// 初始化热点区
        /// </summary>
        protected virtual void InitMapAreaAttributes(Series _series, int colIndex)
        {
            // The tooltip template uses chart keywords that are expanded per point when the chart
            // renders. OnPrePaint later appends a pos attribute to each point's own map-area
            // attributes.
            _series.MapAreaAttributes = "tooltip=\"" + MSChartHelperBase.GetFormatLable(MSChartLableFormatType.DescriptionValuePercentSum) + "\"";
        }

        /// <summary>
        /// 初始化Legend热点区
        /// </summary>
        protected virtual void InitLegendMapAreaAttributes(Series _series, int colIndex)
        {
            // Legend tooltips show the series' legend text and its total.
            _series.LegendMapAreaAttributes = "tooltip=\"描述:#LEGENDTEXT<br />总共:#TOTAL\"";
        }

        /// <summary>
        /// 创建预测线
        /// </summary>
        /// <param name="seriesName"></param>
        /// <returns></returns>
        protected virtual Series CreateForcasingLineSeries(string seriesName)
        {
            Series _series = new Series(seriesName);
            _series.ChartType = SeriesChartType.Line;
            // A black shadow at alpha 64, offset by one pixel.
            _series.ShadowColor = Color.FromArgb(64, 0, 0, 0);
            _series.ShadowOffset = 1;
            _series.YValuesPerPoint = 4;//这个属性 必须大等于2
            _series.BorderWidth = 2;
            return _series;
        }

        /// <summary>
        /// 创建预测误差区
        /// </summary>
        /// <param name="seriesName"></param>
        /// <returns></returns>
        protected virtual Series CreateForcasingErrorSeries(string seriesName)
        {
            Series _series = new Series(seriesName);
            _series.ChartType = SeriesChartType.Range;
            _series.BorderColor = Color.FromArgb(180, 26, 59, 105);
            // Two Y values per point hold the band's two bounds, written by the Forecasting
            // formula.
            _series.YValuesPerPoint = 2;
            return _series;
        }

        /// <summary>
        /// 获取格式化Lable
        /// </summary>
        public static string GetFormatLable(MSChartLableFormatType formatType)
        {
            // Maps each format to a chart keyword template: #VALX is the X value, #VAL the Y
            // value, #PERCENT{P1} the share with one decimal and #TOTAL the series total. An
            // unlisted format returns an empty string.
            switch (formatType)
            {
                case MSChartLableFormatType.Value:
                    return "#VAL";
                case MSChartLableFormatType.Percent:
                    return "#PERCENT{P1}";
                case MSChartLableFormatType.Description:
                    return "#VALX";
                case MSChartLableFormatType.DescriptionValue:
                    return "描述:#VALX<br />值:#VAL";
                case MSChartLableFormatType.DescriptionPercent:
                    return "描述:#VALX<br />百分比:#PERCENT{P1}";
                case MSChartLableFormatType.DescriptionPercentSum:
                    return "描述:#VALX<br />百分比:#PERCENT{P1}<br />总共:#TOTAL";
                case MSChartLableFormatType.DescriptionValuePercentSum:
                    return "描述:#VALX<br />值:#VAL<br />百分比:#PERCENT{P1}<br />总共:#TOTAL";
                default:
                    return "";
            }
        }

        #endregion

    }
}
