/*
 * Answers fixed per-cell layout queries for a grid, and every method ignores its GridData
 * argument. Row 1 is region "1" and every later row is region "2", with column 0 of those rows
 * marked as their float region and column 4 carrying the dF and iM attributes. Each cell's data
 * link id is computed from its row and column. Loading and attribute writing throw
 * NotSupportedException, so the class only answers queries.
 */
using com.miletra.grid;
using System;

namespace CaltaFen.ROL.Portal.Modules.Common.SortFieldSetting
{
    class GridExpend : IGridDataSource,ITDAttributeAdapter
    {
        /// <summary>
        /// Only stored and returned through IsPermillage; nothing else in this class reads it.
        /// </summary>
        private bool _isPermillage = false;

        #region IGridDataSource 成员

        public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            return null;
        }

        public bool IsPermillage
        {
            get
            {
                return this._isPermillage;
            }
            set
            {
                this._isPermillage = value;
            }
        }

        /// <summary>
        /// Row 0 and negative rows get null, meaning no region.
        /// </summary>
        public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum == 1)
                return "1";
            else if (rowNum > 1)
                return "2";
            return null;
        }

        public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            // Both branches give rowNum*5+colNum; for example, row 2, column 4 gives "14" and row
            // 0, column 3 gives "3".
            if (rowNum <= 1)
                return (rowNum*5 + colNum).ToString();
            else if (rowNum > 1)
                return (rowNum*5 + colNum).ToString();
            return null;
        }

        public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
        {
            if (rowNum > 1 && colNum==0)
                return "2";
            return null;
        }

        #endregion

        #region ITDAttributeAdapter 成员

        public string[] AttributeNames
        {
            get { return new string[] { "dF", "iM" }; }
        }

        #endregion

        #region IGridDataSource 成员


        public GridData LoadGridData()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ITDAttributeAdapter 成员

        public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
        {
            // Only column 4 of rows after the first answers: dF yields "1000" and iM yields "2";
            // any other cell or name gets null.
            if (rowNum > 1 && colNum==4 )
            {
                if (attrName == "dF")
                    return "1000";
                else if (attrName == "iM")
                    return "2";
            }
            return null;
        }

        public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
