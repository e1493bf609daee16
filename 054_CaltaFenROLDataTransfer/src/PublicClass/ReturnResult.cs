namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// 方法返回结果
    /// </summary>
    public class ReturnResult
    {
        /// <summary>
        /// 是否发生错误
        /// </summary>
        private bool _HasErr;
        /// <summary>
        /// 错误信息
        /// </summary>
        private string _ErrMessage;

        /// <summary>
        /// Extra payload with no fixed format; it may stay null.
        /// </summary>
        private byte[] _otherInfo;
        /// <summary>
        /// 是否发生错误
        /// </summary>
        public bool HasErr
        {
            // Nothing links this flag to ErrMessage; callers must set both.
            get { return _HasErr; }
            set { _HasErr = value; }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMessage
        {
            get { return _ErrMessage; }
            set { _ErrMessage = value; }
        }

        /// <summary>
        /// 其他信息
        /// </summary>
        public byte[] OtherInfo
        {
            get { return _otherInfo; }
            set { _otherInfo = value; }
        }
    }
}
