/*
 * Builds a GridData table from a list of field definitions and data rows. Each field becomes one
 * grid column, offset by one, with its title in grid row 1 and its row values from grid row 2
 * downward. Column widths come from CalculateColWidth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class GridDataConverter
    {
        //列定义
        private readonly IList<FieldDefine> _FieldDefines;
        //行定义
        private readonly IList<IDataRow> _Rows;

        public GridDataConverter(IList<FieldDefine> fieldDefines, IList<IDataRow> rows)
        {
            _FieldDefines = fieldDefines;
            _Rows = rows;
        }

        /// <summary>
        /// 行列数据转为 GridData
        /// </summary>
        /// <returns></returns>
        public GridData ToGridData()
        {
            //列定义
            GridData gridData = new GridData(_FieldDefines.Count + 1, _Rows.Count + 2); ;
            for (int col = 0; col < _FieldDefines.Count; col++)
            {
                // Grid indices are shifted: field 0 is written to grid column 1 and data row 0 to
                // grid row 2, matching the extra column and two extra rows allocated above.
                int gridCol = col + 1;
                FieldDefine fieldDefine = _FieldDefines[col];

                // A null field definition gets an empty header.
                if (fieldDefine == null)
                {
                    gridData.setCellData(gridCol, 1, string.Empty);
                    // Skipping also leaves that column's data cells unset and its width unchanged.
                    continue;
                }
                int colWidth = CalculateColWidth(fieldDefine);

                gridData.setCellData(gridCol, 1, fieldDefine.Title);
                gridData.setColWidths(col, colWidth);

                for (int row = 0; row < _Rows.Count; row++)
                {
                    int gridRow = row + 2;
                    IDataRow dataRow = _Rows[row];
                    string value = dataRow.GetAsString(fieldDefine);
                    gridData.setCellData(gridCol, gridRow, value);
                }
            }

            return gridData;
        }

        /// <summary>
        /// 计算列宽
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public static int CalculateColWidth(FieldDefine fieldDefine)
        {
            int colWidth;

            if (fieldDefine.Type == FieldType.String || fieldDefine.Type == FieldType.Number ||
                fieldDefine.Type == FieldType.EnumNumber)
            {
                // Text and numeric widths scale with the field size, so a String of size 10 gets
                // 80.
                colWidth = fieldDefine.Size * 8;
            }
            else if (fieldDefine.Type == FieldType.Date || fieldDefine.Type == FieldType.Timestamp)
            {
                colWidth = 150;
            }
            else if (fieldDefine.Type == FieldType.Boolean)
            {
                colWidth = 30;
            }
            else
            {
                colWidth = fieldDefine.Size * 15;
            }

            // The title can widen the column. That size-10 String with an 8-character title
            // becomes max(80, 120) = 120, and a null title counts as length 0.
            return Math.Max(colWidth, (fieldDefine.Title ?? "").Length * 15);
        }
    }
}
