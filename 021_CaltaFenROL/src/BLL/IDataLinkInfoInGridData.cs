using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 获得指定表格数据中的数据链的信息。此功能用于 CreateGrid
    /// </summary>
    public interface IDataLinkInfoInGridData
    {
        /// <summary>
        /// 获得表格数据中指定数据链的开始行列号
        /// </summary>
        /// <param name="dataLink"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        void GetDataLinkBeginRowCol(DataLinkDefine dataLink, out int row, out int col);

        /// <summary>
        /// 获得表格数据中指定数据链的实际数据总数。
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        int GetDataLinkTotalCount(DataLinkDefine dataLink);
    }
}
