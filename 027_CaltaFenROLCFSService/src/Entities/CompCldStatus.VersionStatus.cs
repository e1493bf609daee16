namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 公司合并状态类
    /// </summary>
    public  partial class CompCldStatus : ComMemberAuth
    {
        /// <summary>
        /// 版本和主体合并状态
        /// </summary>
        public int CldStatus;
        /// <summary>
        /// 任务Id
        /// </summary>
        public int taskId;
        /// <summary>
        /// 版本Id
        /// </summary>
        public int VersionId;
        /// <summary>
        /// 主体代码
        /// </summary>
        public string Dwzdm;
        /// <summary>
        /// 期间
        /// </summary>
        public string Period;
    }
}
