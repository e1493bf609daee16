/*
 * Wraps a FolderBrowser so callers can show a folder picker with a description and then read the
 * chosen path; DisplayDialog is called first and Path is read after it. One browser instance is
 * reused for every call and is disposed only in the finalizer.
 */
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CaltaFen.ROL.CS.DataInput.FileAttach
{
    public class FolderDialog : FolderNameEditor
    {
        /// <summary>
        /// 显示目录选择窗体
        /// </summary>
        private FolderBrowser fDialog = new FolderBrowser();
        /// <summary>
        /// 构造函数
        /// </summary>
        public FolderDialog()
        {
        }
        /// <summary>
        /// 指定默认路径打开浏览窗口
        /// </summary>
        /// <returns></returns>
        public DialogResult DisplayDialog()
        {
            return DisplayDialog("请选择一个文件夹");
        }
        /// <summary>
        /// 指定默认路径打开浏览窗口
        /// </summary>
        /// <param name="description">描述文字</param>
        /// <returns></returns>
        public DialogResult DisplayDialog(string description)
        {
            fDialog.Description = description;
            return fDialog.ShowDialog();
        }
        /// <summary>
        /// 取出的路径
        /// </summary>
        public string Path
        {
            get
            {
                return fDialog.DirectoryPath;
            }
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~FolderDialog()
        {
            // Runs only when the garbage collector finalizes this object; nothing disposes the
            // browser earlier.
            fDialog.Dispose();
        }
    }
}
