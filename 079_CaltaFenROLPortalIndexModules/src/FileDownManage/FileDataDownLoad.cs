/*
 * Holds one downloadable file: its bytes, file name, description, owning user, creation date and
 * download count, plus the inherited ID, Title and Order. CheckAndComplete adds a title check to
 * the base check, and CopyFrom takes over another instance's values.
 */
using CaltaFen.ROL.Definitions;
using System;
namespace CaltaFen.ROL.PortalIndexModules.FileDownManage
{
    [Serializable]
    public class FileDataDownLoad : BaseDefine
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件内容
        /// </summary>
        public Byte[] FileBinary { get; set; }

        /// <summary>
        /// 所属用户
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 下载次数
        /// </summary>
        public int DownLoadCount { get; set; }

        public int ShowModuleId { get; set; }

        /// <summary>
        /// 对本对象进行检查，检查成功后，调用本方法实现内容补全；
        /// </summary>
        public override void CheckAndComplete()
        {
            // After the base check, Title must be non-empty and 1 to 255 characters long.
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("文章检查错误", "文章标题", Title);
            DefinitionCheck.StringLenCheck("文章检查错误", "文章标题", 1, 255, Title);
        }

        /// <summary>
        /// 浅拷贝
        /// </summary>
        public void CopyFrom(FileDataDownLoad fileDataDown)
        {
            // FileBinary is copied by reference, so both objects share one byte array;
            // ShowModuleId is not copied.
            _ID = fileDataDown.ID;
            Title = fileDataDown.Title;
            CreateDate = fileDataDown.CreateDate;
            FileName = fileDataDown.FileName;
            UserId = fileDataDown.UserId;
            FileBinary = fileDataDown.FileBinary;
            Description = fileDataDown.Description;
            DownLoadCount = fileDataDown.DownLoadCount;
            Order = fileDataDown.Order;
        }

    }
}
