/*
 * Represents a file content item whose metadata travels in the serialized blob while its bytes
 * live in a separate table. The controler and data fields are NonSerialized, so they are empty
 * after deserialization until ContentDefineControler sets the controller again on read or write.
 * New bytes are given through SetData and written by the Inserting or Updateing hook when the item
 * is saved. GetData reads the stored bytes; GetVirtualData returns only the unsaved buffer.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Linq.Expressions;

namespace CaltaFen.Portal.Home.Content
{
    /// <summary>
    /// 文件内容定义
    /// </summary>
    [Serializable]
    public class FileContent : ContentDefine, ISetContentDefineControler
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileContent()
        {
            // This type is set again from HC_TYPE when the item is read back.
            ContentType = Content.ContentType.File;
        }

        /// <summary>
        /// 获取或设置文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 获取或设置文件类型(扩展名)
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// 获取或设置是否允许下载
        /// </summary>
        public bool IsDownload { get; set; }

        /// <summary>
        /// 获取或设置下载次数
        /// </summary>
        public int DownloadCount { get; set; }

        /// <summary>
        /// 内容操作器
        /// </summary>
        [NonSerialized]
        private ContentDefineControler controler;

        /// <summary>
        /// 文件数据缓冲区
        /// </summary>
        [NonSerialized]
        private byte[] data;

        /// <summary>
        /// 获取文件数据
        /// </summary>
        public byte[] GetData()
        {
            // Queries the database on each call using the current Id, and relies on the controller
            // having been set.
            return controler.FindFileById(Id);
        }

        /// <summary>
        /// 返回虚拟对象的缓冲区
        /// </summary>
        public byte[] GetVirtualData()
        {
            return data;
        }

        /// <summary>
        /// 设置虚拟对象的缓冲区
        /// </summary>
        public void SetData(byte[] content)
        {
            data = content;
        }

        /// <summary>
        /// 设置控制器
        /// </summary>
        /// <param name="controler"></param>
        public void SetContentDefineControler(ContentDefineControler controler)
        {
            this.controler = controler;
        }

        internal override void Inserting(Dictionary<string, object> dict)
        {
            base.Inserting(dict);
            // Bytes are written only when SetData supplied some; ContentDefineControler.Insert
            // assigns Id before this hook runs.
            if (data != null)
                controler.InsertFile(Id, data);
        }

        internal override void Updateing(Dictionary<string, object> dict)
        {
            base.Updateing(dict);
            // Runs an update statement, so the stored bytes change only if a file row for this Id
            // already exists.
            if (data != null)
                controler.UpdateFile(Id, data);
        }

        /// <summary>
        /// 返回文件类型
        /// </summary>
        /// <returns></returns>
        public FileType GetFileType()
        {
            if (string.IsNullOrEmpty(FileType))
                return Content.FileType.Other;
            HashSet<string> imgs = new HashSet<string>()
            {"jpg","gif","png","bmp"};
            HashSet<string> flashs = new HashSet<string>()
            {"swf","fla"};
            // Extensions are compared lower-cased and without a dot: "PNG" becomes "png" and gives
            // Img, "swf" gives Flash, and ".png" or "jpeg" gives Other.
            if (imgs.Contains(FileType.ToLower()))
                return Content.FileType.Img;
            if (flashs.Contains(FileType.ToLower()))
                return Content.FileType.Flash;
            return Content.FileType.Other;
        }
    }
}
