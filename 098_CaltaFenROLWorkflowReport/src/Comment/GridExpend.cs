/*
 * Tells the grid how the cells of CommentGridModel's layout bind to data. Row 2 is the bound row:
 * column 0 is floating region "2", and columns 1 and up belong to region "2" with the column
 * number as data link id. GetAttrValue supplies attributes for the last column according to the
 * grid's data class, and marks column 1 with "roc".
 */
using System;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;

namespace CaltaFen.ROL.Workflow.Report.Comment
{
    class GridExpend:  IGridDataSource, ITDAttributeAdapter
    {
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Cell (2, 3) gives "2". Any other row, or column 0, gives null.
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
                // The column number becomes the link id, so (2, 3) gives "3".
                return colNum.ToString();
            }
            return null;
        }
        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Only cell (2, 0) gets "2", the key LoadFormData uses to find its floating region.
            if (rowNum == 2 && colNum == 0)
            {
                return rowNum.ToString();
            }
            return null;
        }

        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 2 && colNum > 0)
            {
                return rowNum.ToString();
            }
            return null;
        }

        #region ITDAttributeAdapter 成员
        public string[] AttributeNames
        {
            // GetAttrValue returns values only for these three names.
            get { return new string[] { "dF", "iM", "roc" }; }
        }

        public GridData LoadGridData()
        {
            return null;
        }

        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            // With ColCount 4 the last column is 3. Data class "Check" gives dF "1000" and iM "2",
            // and "Caculate" gives dF "2000" and iM "2". The class names are matched exactly as
            // spelled.
            if (colNum == gridData.ColCount - 1 && gridData.DataClass == "Check")
            {
                if (attrName == "dF")
                {
                    return "1000";
                }
                if (attrName == "iM")
                {
                    return "2";
                }
            }
            if (colNum == gridData.ColCount - 1 && gridData.DataClass == "Caculate")
            {
                if (attrName == "dF")
                {
                    return "2000";
                }
                if (attrName == "iM")
                {
                    return "2";
                }
            }
            // "roc" on column 1 is "1" for every row and data class. Every other combination
            // returns null.
            if (colNum == 1 && attrName == "roc")
            {
                return "1";
            }
            return null;
        }

        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            throw new NotImplementedException();
        }

        public bool IsPermillage
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
