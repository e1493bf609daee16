using CaltaFen.ROL.UI.Controls.Grid;


namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// 当前单元格的一些信息
    /// </summary>
    public interface ICellInfo
    {
        /// <summary>
        /// 数据链接唯一标识
        /// </summary>
        string Gid{get;}
        /// <summary>
        /// 浮动区ID
        /// </summary>
        int RegionId { get;}
        /// <summary>
        /// 数据链接参数
        /// </summary>
        ICellParaInfo ParaInfo { get; }
        /// <summary>
        /// 默认型报表数据
        /// </summary>
        FormDataFixed DefDataInfo{get;}
        /// <summary>
        /// 浮动区数据
        /// </summary>
        FormDataFloadRegionData FloatDataInfo { get; set; }
        /// <summary>
        /// 交叉型报表数据
        /// </summary>
        FormDataFixedRegion FixedDataInfo { get; set; }
        /// <summary>
        /// 是否正在执行加载操作
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// 单元格的值
        /// </summary>
        string Value { get; set; }
        /// <summary>
        /// 单元格标题
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// 调查表自动计算用到
        /// </summary>
        object Tag { get; set; }
        /// <summary>
        /// 设置当前所在单元格的横、纵坐标
        /// </summary>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        void SetCurrPos(int posX,int posY);
    }
}
