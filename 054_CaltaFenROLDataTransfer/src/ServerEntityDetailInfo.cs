/*
 * Extends the server unit record with a title, set only by the constructor, and a parent unit code
 * that can be changed afterwards.
 */
namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 服务端描述单位信息
    /// </summary>
    public class ServerEntityDetailInfo : ServerEntityInfo
    { 
        public ServerEntityDetailInfo(string dwzdm, string entityStatus,string entityTitle,string parentDwzdm) : base(dwzdm, entityStatus)
        {
            EntityTitle = entityTitle;
            ParentDwzdm = parentDwzdm;
        }

        public string EntityTitle { get; private set; }

        /// <summary>
        /// 父节点代码
        /// </summary>
        public string ParentDwzdm { get; set; }
    }
}
