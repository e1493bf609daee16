using System;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 客户端View域信息对象集合
    /// </summary>
    [Serializable]
    public class CsDataItem
    {
        /// <summary>
        /// 固定区GridItem序列化字符串（客户端对象）
        /// </summary>
        public string MyFixedGridData { get; set; }

        /// <summary>
        /// 固定区表单信息序列化字符串（客户端对象）
        /// </summary>
        public FormData MyFixedFormData { get; set; }


        /// <summary>
        /// 浮动区GridItem序列化字符串（客户端对象）
        /// </summary>
        /// <remarks>
        ///  浮动区浮点区数据无法序列化，故此只包含浮动区列表的区域
        /// </remarks>
        public string MyFloatGridData { get; set; }

        /// <summary>
        /// 浮动区表单信息序列化字符串（客户端对象）
        /// </summary>
        public FormData MyFloatFormData { get; set; }

        /// <summary>
        /// 当前实体信息序列化字符串
        /// </summary>
        public string EntityInfoStr { get; set; }

        /// <summary>
        /// 表单信息序列化字符串
        /// </summary>
        public string FormInfoStr { get; set; }

        /// <summary>
        /// 当前实体区域类型
        /// </summary>
        public DataRegionKind RegionKind { get; set; }

        /// <summary>
        /// 当前表单视角版本Id
        /// </summary>
        public string VersionId { get; set; }

        /// <summary>
        /// 当前表单浮动区域Id
        /// </summary>
        public int FloatRegionId { get; set; }

        /// <summary>
        /// 表单Id
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 浮动区起始行号
        /// </summary>
        /// <remarks>
        /// 从1开始
        /// </remarks>
        public int FloatRegStartNum { get; set; }

        /// <summary>
        /// 视图中浮动区行数
        /// </summary>
        public int FloatScrollCount { get; set; }

        /// <summary>
        /// 当前实体维度值组合
        /// </summary>
        public NameValueSet MasterKeys { get; set; }

        /// <summary>
        /// 本次序列行数 
        /// </summary>
        /// <remarks>此属性用于反序列化</remarks>
        public int ItemCount { get; set; }
    }
}
