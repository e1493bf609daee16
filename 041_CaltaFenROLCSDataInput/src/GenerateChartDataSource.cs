/*
 * Builds a chart data source from a shared key/value dictionary. It reads the orientation flag,
 * the column and row titles, the cell data and the chart title, then calls Init so the cell table
 * is ready. Each entry it uses is afterwards set to null in the dictionary, so a later call does
 * not pick up the same values. A null dictionary makes the first lookup throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Chart.Window;
using CaltaFen.ROL.CS.DataInput.ChartDataSource;

namespace CaltaFen.ROL.CS.DataInput
{
    public class GenerateChartDataSource
    {
        public DataSourceClass.DataInputChartData Generate(Dictionary<string, object> gb)
        {
            DataSourceClass.DataInputChartData dataSource = new DataSourceClass.DataInputChartData();
            object obj = null;
            // A missing flag keeps the default orientation; a value that is not a bool makes the
            // cast throw.
            gb.TryGetValue("DataInupt_Chart_RowDirDataIsAxis", out obj);
            if (obj != null)
            {
                if ((bool)obj)
                {
                    dataSource.RowDirDataIsAxis = true;
                }
                else
                {
                    dataSource.RowDirDataIsAxis = false;
                }
            }
            obj = null;
            gb.TryGetValue("DataInupt_SelectedColTitles", out obj);
            if (obj != null)
            {
                string[] temp = obj as string[];
                if (temp == null)
                {
                    // Title and data values must be string arrays; any other type is reported as a
                    // NullReferenceException.
                    throw new NullReferenceException();
                }
                ArrayList array = new ArrayList(temp.ToArray());
                dataSource.SelectedColTitles = array;
                gb["DataInupt_SelectedColTitles"] = null;
            }
            obj = null;
            gb.TryGetValue("DataInupt_SelectedRowTitles", out obj);
            if (obj != null)
            {
                string[] temp = obj as string[];
                if (temp == null)
                {
                    throw new NullReferenceException();
                }
                ArrayList array = new ArrayList(temp.ToArray());
                dataSource.SelectedRowTitles = array;
                gb["DataInupt_SelectedRowTitles"] = null;
            }
            obj = null;
            gb.TryGetValue("DataInupt_SelectedData", out obj);
            if (obj != null)
            {
                string[] temp = obj as string[];
                if (temp == null)
                {
                    throw new NullReferenceException();
                }
                ArrayList array = new ArrayList(temp.ToArray());
                dataSource.SelectedData = array;
                gb["DataInupt_SelectedData"] = null;
            }
            else
            {
                // Without cell data no source is built; a repeat call reaches this point too,
                // because the data entry was nulled above.
                return null;
            }
            obj = null;
            gb.TryGetValue("DataInupt_Chart_Titles", out obj);
            if (obj != null)
            {
                dataSource.ChartTitleName = obj.ToString();
                gb["DataInupt_Chart_Titles"] = null;
            }
            // Init runs last, after SelectedData is assigned, because it splits that data into the
            // table GetValue reads.
            dataSource.Init();

            return dataSource;
        }
    }
}
