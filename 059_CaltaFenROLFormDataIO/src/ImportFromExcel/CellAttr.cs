/*
 * Links a sheet cell to a data link and the data-row region it belongs to; Index stays -1 until
 * one is set.
 */
namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    class CellAttr
    {
        public CaltaFen.ROL.Definitions.DataLinkDefine DataLink { get; set; }
        int _index = -1;
        /// <summary>
        /// >=0 表示所属的DataRow区域的序号
        /// </summary>
        public int Index { get { return _index; } set { _index = value; } }
    }
}
