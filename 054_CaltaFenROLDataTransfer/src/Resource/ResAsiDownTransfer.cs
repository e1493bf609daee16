namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// Asi 下载的日志标题与内容。带 {n} 的按各处 string.Format 的参数顺序填写。
    /// </summary>
    public static class ResAsiDownTransfer
    {
        public const string AsiDownLoad = "Asi数据下载";
        public const string GenerateAsi = "生成Asi文件";
        /// <summary>{0}：单位代码；{1}：表代码；{2}：字段代码</summary>
        public const string GenerateAsiNoAsiDwdm = "单位{0}没有对应的Asi单位代码（表{1}，字段{2}），已略过。";
        /// <summary>{0}：用时</summary>
        public const string GenerateAsiFinished = "Asi文件生成完成，用时{0}。";
    }
}
