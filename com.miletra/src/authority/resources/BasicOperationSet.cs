namespace com.miletra.authority.resources
{
    /// <summary>
    /// 基本操作集中各操作的序号（operationId），各资源类别的操作集按这个次序排列基本操作。
    /// </summary>
    public static class BasicOperationSet
    {
        /// <summary>执行（使用）</summary>
        public const int ACT = 0;
        /// <summary>列出</summary>
        public const int LIST = 2;
        /// <summary>读取</summary>
        public const int READ = 3;
        /// <summary>批量执行</summary>
        public const int ACTMULT = 7;
    }
}
