namespace CaltaFen.ROL.Query {
    /// <summary>
    /// Backed by byte, so values must stay within 0–255. Each type uses one bit.
    /// </summary>
    public enum QueryBlockType: byte
    {
        qbt_Table = 1,	//表格型
        qbt_Chart = 2,	//图片型
        qbt_TexT = 4,   //文本型
        qbt_Picture = 8, //截屏型
        /// <summary>
        /// Matrix: the value QueryGlobalBase.OnFieldChoose uses.
        /// </summary>
        Matrix = 16,
    }
}
