/*
 * Callback run after the thousands-separator system option changes. It clears the cached static
 * HTML form pages so they are produced again with the new setting.
 */
using System;
using System.IO;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 用于千分位设置改变后，删除静态html文件
    /// </summary>
    public class SetSystemOptionCallBackPermillage : ISetSystemOptionCallBack
    {


        #region ISetSystemOptionCallBack 成员

        public void SetSystemOptionCallBack(string code, string group, object value)
        {
            // The FormStyle folder under the application base directory is created first if it is
            // absent, so the delete has a folder to work on. Any failure is rethrown as
            // FormFileAccessException, and the original exception is dropped.
            try
            {
                FormHtmlGenerator generator = new FormHtmlGenerator();

                DirectoryInfo directory = new DirectoryInfo(
                                            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
                                            @"Data\FormStyle"));
                if (!directory.Exists)
                {
                    directory.Create();
                }

                //删除全部静态页面
                generator.DeleteAllFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\FormStyle"));
            }
            catch
            {
                throw new FormFileAccessException("设置千分位系统选项后，重新生成静态html页面出错");
            }
        }

        #endregion
    }
}
