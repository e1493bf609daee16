/*
 * Plain settings bag of three auto-properties with no validation, so unset values stay zero, null
 * and false and callers decide what those mean.
 */
namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixDownOption
    {
        /// <summary>
        /// 下载次数
        /// </summary>
        public int DownCount
        {
            get;
            set;
        }

        /// <summary>
        /// 下载保存文件夹
        /// </summary>
        public string SaveDir
        {
            get;
            set;
        }

        /// <summary>
        /// 是否带参数（ArcGis是否带参数下载）
        /// </summary>
        public bool DownWithPara
        {
            get;
            set;
        }
    }
}
