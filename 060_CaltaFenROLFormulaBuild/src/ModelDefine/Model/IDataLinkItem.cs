namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// Together with RegionId, the PosX and PosY values locate a cell inside a region. This
    /// link-specific data is kept apart from the general choose-item members.
    /// </summary>
    interface IDataLinkItem : IChooseItem {
        /// <summary>
        /// 数据链接的标题
        /// </summary>
        string DataLinkTitle { get; }

        /// <summary>
        /// 数据链接的ID
        /// </summary>
        int DataLinkId { get; }

        /// <summary>
        /// 区域ID
        /// </summary>
        int RegionId { get; }

        /// <summary>
        /// 区域内单元格的X坐标
        /// </summary>
        int PosX { get; }

        /// <summary>
        /// 区域内单元格的Y坐标
        /// </summary>
        int PosY { get; }

        /// <summary>
        /// 链接表达式
        /// </summary>
        string LinkExpress { get; }

        /// <summary>
        /// /数据链接对应哪个表
        /// </summary>
        int RegionKind { get; }

        /// <summary>
        /// 数据链接取数表达式类型
        /// </summary>
        string DataLinkExpression { get; }
        /// <summary>
        /// 表样编号
        /// </summary>
        string FormCode { get; }
    }
}
