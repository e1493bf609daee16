namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 文件上传的常量
    /// 调用者传入参数：Guid,CurStep,TotalStep,Data,FileSize参数
    /// </summary>
	public static class FileUploadConst
	{
		public const string ModelName = "ModelNFileUploadCtrl";
		public const string ModelType = "ModelTFileUploadCtrl";
		/// <summary>
		/// 初始化，让EXECUTE发送到客户端
		/// </summary>
		public const string Action_InitParm = "InitParm";
		/// <summary>
		/// 上传用
		/// </summary>
		public const string Action_Upload = "Upload";
		/// <summary>
		/// 本次上传文件的KEY，用于缓存传输
		/// </summary>
        public const string Guid = "Guid";
        /// <summary>
        /// 本次上传文件的大小
        /// </summary>
        public const string FileSize = "FileSize";
        /// <summary>
        /// 客户端将需要保存的对象序列化为byte[]，写入DATA传给控制器
        /// </summary>
		public const string Data = "Data";
        /// <summary>
        /// 客户端确定总共需要分为多少步传输
        /// </summary>
        public const string TotalStep = "TotalStep";
        /// <summary>
        /// 客户端存储当前控制器要保存第几次（步）分段传送过来的数据
        /// </summary>
		public const string CurStep = "CurStep";
        /// <summary>
        /// 控制器发送到客户端的信息
        /// </summary>
		public const string AlertMsg = "AlertMsg";
        /// <summary>
        /// 指定是否使用缓存（如果不指定则默认为true）
        /// </summary>
        public const string UseCache = "UseCache";
        /// <summary>
        /// 每次传送数据大小（默认为200K）
        /// </summary>
        public static int PerTransferSize = 204800;
	}
}
