/*
 * Simple value holders for the grid editor plugin's cell and cell-parameter interfaces. Every
 * member except SetCurrPos is an auto-property, so an instance carries only the values its creator
 * assigns.
 */
using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.CS.DataInput
{
    class CellInfoImpl : ICellInfo
    {
        #region ICellInfo 成员

        /// <summary>
        /// Only code in the same assembly can set this; outside callers can only read it.
        /// </summary>
        public string Gid { get; internal set; }

        public int RegionId { get; internal set; }

        public ICellParaInfo ParaInfo { get; internal set; }

        public FormDataFixed DefDataInfo { get; internal set; }

        public FormDataFloadRegionData FloatDataInfo { get; set; }

        public FormDataFixedRegion FixedDataInfo { get; set; }

        public bool IsLoading { get; set; }

        public string Value { get; set; }

        public string Title { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Takes a position and ignores it; calling it changes no state.
        /// </summary>
        public void SetCurrPos(int posX, int posY)
        {
        }

        #endregion
    }

    class CellParaInfoImpl : ICellParaInfo
    {
        #region ICellParaInfo 成员

        public int DataRegionId { get; set; }
        public int DataLinkId { get; set; }

        #endregion
    }
}
