/*
 * Copies or writes an Office document into a dated folder under the transfer station, naming it
 * with a GUID plus the original extension. It then either opens a preview window through the
 * model's domain or returns a viewer URL. The two Preview overloads taking a model send an
 * MSGWindowOpen built by GetOfficeWindow and GetViewerPage; the two IPreviewOffice overloads build
 * a relative link with GetUrl. Each instance fixes its yyyyMMdd folder in the constructor, which
 * also runs DeleteTempDateDirectory, gated by the static HistoryDay.
 */
using System;
using System.IO;
using System.Text;
using CaltaFen.ROL.UI.Common.OpenOffice;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Library;

namespace CaltaFen.ROL.UI.Common.OfficePreview
{
    public class OfficePreviewer : IPreviewOffice, IPreviewOffice2
    {
        public static readonly string FileNameUrlParam = "filename";
        public static readonly string DomainUrlParam = "domainname";
        public static readonly string WinNameParam = "winName";

        /// <summary>
        /// Starts at the current day number when the type initializes, so no cleanup runs until
        /// that number has grown by 2. IsDeleteHistoryFile moves it forward each time cleanup runs.
        /// </summary>
        private static int HistoryDay = int.Parse(GetSampelDateStr());

        /// <summary>
        /// Fixed for the life of the instance, so files stored after midnight still go into the
        /// folder of the day the instance was created.
        /// </summary>
        private string CurrSampleDate { get; set; }



        public OfficePreviewer()
        {
            CurrSampleDate = GetSampelDateStr();

            DeleteTempDateDirectory(CurrSampleDate);

        }

        #region 预览并返回值/页面中打开一个窗口

        /// <summary>
        /// 预览指定的office文件,
        /// </summary>
        /// <param name="model"></param>
        /// <param name="officePath">office文件的完整名,包括扩展名</param>
        /// <param name="delOriginal">预览后，是否删除原始文件</param>
        /// <param name="width">预览窗口的宽度，值为0,窗口将最大化</param>
        /// <param name="height">预览窗口的高度，值为0,窗口将最大化</param>
        public void Preview(Model.Common.Model model, string officePath, bool delOriginal, int width, int height)
        {
            if (string.IsNullOrEmpty(officePath))
            {
                throw new ArgumentNullException("officePath");
            }
            //不是office文件
            if (!FileHelper.IsOfficeFile(officePath))
            {
                throw new ArgumentException(string.Format("{0} 非office文档", officePath));
            }

            //获取文件名
            string templateFileName = Path.GetFileName(officePath);
            //文件中转站/当前日期
            string transferStation = Path.Combine(OfficeAppConfigHelper.TransferStation, CurrSampleDate);

            if (!Directory.Exists(transferStation))
            {
                Directory.CreateDirectory(transferStation);
            }
            //GUID+扩展名
            string destFileName = Guid.NewGuid().ToString() + Path.GetExtension(templateFileName);

            string destFilePath = Path.Combine(transferStation, destFileName);
            // The copy overwrites any target of the same name. The original is deleted only after
            // the copy succeeds, so a failed copy leaves it in place.
            File.Copy(officePath, destFilePath, true);
            //不带扩展名的文件名
            string winTitle = Path.GetFileNameWithoutExtension(officePath);


            if (delOriginal && File.Exists(officePath))
            {
                File.Delete(officePath);
            }
            // Here the window receives the full path of the copy.
            WebWindowDefine windowDefine = GetOfficeWindow(model, winTitle, destFilePath, width, height);



            model.Domain.SendMessage(model, new MSGWindowOpen(windowDefine), true);
        }


        protected WebWindowDefine GetOfficeWindow(Model.Common.Model model, string winTitle, string fileName, int width, int height)
        {
            System.Random random = new Random();
            // A new Random per call is seeded from the clock. The same number becomes the window's
            // Name and the winName value in the viewer URL.
            string winName = random.Next().ToString();
            string viewerPage = GetViewerPage(fileName, winName, model);
            WebWindowDefine result = new WebWindowDefine(winTitle, viewerPage, true);
            // A zero in either dimension opens the window maximized and full screen and ignores
            // the other value; for example, width 800 with height 0 gives full screen.
            if (width == 0 || height == 0)
            {
                result.MaxHeight = true;
                result.MaxWidth = true;
                result.FullScreen = true;
            }
            else
            {
                result.Width = width;
                result.Height = height;
            }
            result.Name = winName;
            result.Buttons = "close";
            return result;
        }

        /// <summary>
        /// 获取当前日期字符串
        /// </summary>
        /// <returns></returns>
        public static string GetSampelDateStr()
        {
            // The yyyyMMdd form makes the day an eight-digit number whose integer order matches
            // date order, which the cleanup comparisons rely on.
            return DateTime.Now.ToString("yyyyMMdd").ToString();
        }

        /// <summary>
        /// 组织预览页面链接
        /// </summary>
        /// <param name="fileName">不带路径的文件名，在预览页面会组织为全路径</param>
        /// <param name="winName"></param>
        /// <param name="model"></param>
        /// <returns>组织好的页面连接</returns>
        private static string GetViewerPage(string fileName, string winName, Model.Common.Model model)
        {
            // The ~ path is resolved by ModelPage.ResolveControlUrl. The file value is
            // URL-encoded, while the domain id and window name are appended as they are.
            var sb = new StringBuilder("~/Modules/Common/OfficePriview/OfficeViewer.ascx?");
            sb.Append(FileNameUrlParam).Append("=").Append(System.Web.HttpUtility.UrlEncode(fileName)); //调用预览组件
            sb.Append("&").Append(DomainUrlParam).Append("=").Append(model.Domain.Id);                  //模块Id
            sb.Append("&").Append(WinNameParam).Append("=").Append(winName);                            //窗口名称
            return ModelPage.ResolveControlUrl(sb.ToString());
        }
        #endregion

        /// <summary>
        /// 预览指定的office文件,
        /// </summary>
        /// <param name="model"></param>
        /// <param name="fileName">文件名</param>
        /// <param name="fileBt">字节信息</param>
        /// <param name="windowWidth">预览窗口宽度，值为0,窗口将最大化</param>
        /// <param name="windowHeight">预览窗口高度，值为0,窗口将最大化</param>
        /// <remarks>文件将暂时存放于文件中转站中</remarks>
        public void Preview(Model.Common.Model model, string fileName, byte[] fileBt, int windowWidth, int windowHeight)
        {
            // These checks throw ArgumentException even for null arguments.
            if (model == null)
            {
                throw new ArgumentException("model");
            }
            if (fileName == null)
            {
                throw new ArgumentException("fileName");
            }
            if (fileBt == null)
            {
                throw new ArgumentException("fileBt");
            }
            if (!FileHelper.IsOfficeFile(fileName))
            {
                throw new ArgumentException(string.Format("不支持预览非office文档。"));
            }

            string extName = Path.GetExtension(fileName);

            string id = (Guid.NewGuid().ToString());

            string realName = string.Format("{0}{1}", id, extName);

            string transferStation = Path.Combine(OfficeAppConfigHelper.TransferStation, CurrSampleDate);

            if (!Directory.Exists(transferStation))
            {
                Directory.CreateDirectory(transferStation);
            }
            string destFilePath = Path.Combine(transferStation, realName);
            // File.Create replaces any file of that name and the whole array is written. The using
            // block closes the file before the window is opened.
            using (FileStream st = File.Create(destFilePath, fileBt.Length))
            {
                st.Write(fileBt, 0, fileBt.Length);
            }
            string winTitle = Path.GetFileNameWithoutExtension(fileName);
            // Only the generated name, not the full path, goes into the viewer URL here.
            WebWindowDefine windowDefine = GetOfficeWindow(model, winTitle, realName, windowWidth, windowHeight);
            model.Domain.SendMessage(model, new MSGWindowOpen(windowDefine), true);
        }
        public static void DeleteTempDateDirectory(string currentSampleDate)
        {
            // Scans folders only when IsDeleteHistoryFile allows it, and that call also moves
            // HistoryDay forward.
            if (IsDeleteHistoryFile(currentSampleDate))
            {
                int sampleInt = int.Parse(currentSampleDate);
                // The cutoff comes from date arithmetic on today's date, so it stays right across
                // month and year ends.
                int lessTwoDayInt = int.Parse(GetTwoDayAgoSampleStr());
                string[] dirs = Directory.GetDirectories(OfficeAppConfigHelper.TransferStation);
                if (dirs.Length > 0)
                {
                    foreach (string dir in dirs)
                    {
                        // The last path segment is the dated folder name. It must parse as an
                        // integer, as the folders made by the Preview methods do, or int.Parse
                        // throws.
                        string[] tempStrs = dir.Split(System.IO.Path.DirectorySeparatorChar);

                        int dirInt = int.Parse(tempStrs[tempStrs.Length - 1]);

                        // A folder is deleted with its contents when its number is at or below the
                        // two-days-ago cutoff. Folders for that day and earlier go, while
                        // yesterday's and today's stay.
                        if (IsGreaterOrEqual(lessTwoDayInt, dirInt))
                        {
                            Directory.Delete(dir, true); //删除两天以前的历史文件
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否可以删除历史文件
        /// </summary>
        /// <returns></returns>
        public static bool IsDeleteHistoryFile(string currSampelDate)
        {
            // The subtraction is done on the yyyyMMdd integer. The method returns true when the
            // current number is at least HistoryDay + 2 and then sets HistoryDay to it. Example:
            // with HistoryDay H, a current value of H + 1 returns false and H + 2 returns true.
            int TodayBeforCompareTwoDay = int.Parse(currSampelDate) - 2;
            //今日减去2天比上次要删除的日期还大 则删除
            if (IsGreaterOrEqual(TodayBeforCompareTwoDay, HistoryDay))
            {
                HistoryDay = int.Parse(currSampelDate);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 比较大小若左边大于等于右边 返回true 否则false
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool IsGreaterOrEqual(int left, int right)
        {
            // Gives the same result as left >= right.
            int flag = left.CompareTo(right);
            if (flag >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取两天前日期字符串
        /// </summary>
        /// <returns></returns>
        public static string GetTwoDayAgoSampleStr()
        {

            DateTime nowTime = DateTime.Now;

            DateTime toDayTime = nowTime.Date;

            DateTime twoDayAgoTime = toDayTime.AddDays(-2.0);

            return twoDayAgoTime.ToString("yyyyMMdd").ToString();
        }

        #region implimentation of IPreviewOffice
        /// <summary>
        /// 预览指定的office文件
        /// </summary>
        /// <param name="officePath">office文件的完整名,包括扩展名</param>
        /// <param name="delOriginal">预览后，是否删除原始文件</param>
        public string Preview(string officePath, bool delOriginal)
        {
            // Stores the file the same way as the model overload, but returns a link instead of
            // opening a window.
            if (string.IsNullOrEmpty(officePath))
            {
                throw new ArgumentNullException("officePath");
            }
            if (!FileHelper.IsOfficeFile(officePath))
            {
                throw new ArgumentException(string.Format("{0}非office文档。", officePath));
            }
            string templateFileName = Path.GetFileName(officePath);

            string transferStation = Path.Combine(OfficeAppConfigHelper.TransferStation, CurrSampleDate); //文件中转站/当前日期
            if (!Directory.Exists(transferStation))
            {
                Directory.CreateDirectory(transferStation);
            }

            string destFileName = Guid.NewGuid().ToString() + Path.GetExtension(templateFileName); //GUID+扩展名
            string destFilePath = Path.Combine(transferStation, destFileName); //目标文件的完整路径

            File.Copy(officePath, destFilePath, true);

            string winTitle = Path.GetFileNameWithoutExtension(officePath);//不带扩展名的文件名

            if (delOriginal && File.Exists(officePath))
            {
                File.Delete(officePath);
            }
            // The link carries the date folder apart from the file name, because only the
            // generated name is passed, together with the original name without extension as the
            // title.
            return GetUrl(winTitle, destFileName, CurrSampleDate);
        }

        private static string GetUrl(string titleName, string fileName, string sampleDate)
        {
            StringBuilder stBuilder = new StringBuilder("../Modules/Common/OfficePriview/OfficeViewer.html?");
            stBuilder.AppendFormat("fileName={0}", fileName);
            stBuilder.AppendFormat("&dir={0}", sampleDate);
            stBuilder.AppendFormat("&titleName={0}", titleName);

            return stBuilder.ToString();
        }

        /// <summary>
        /// 预览指定的office文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="fileBt">字节信息</param>
        /// <returns>预览页面链接</returns>
        /// <remarks>文件将暂时存放于文件中转站中</remarks>
        public string Preview(string fileName, byte[] fileBt)
        {
            // Null checks throw ArgumentException, as in the model overload of the byte form.
            if (fileName == null)
            {
                throw new ArgumentException("fileName");
            }
            if (fileBt == null)
            {
                throw new ArgumentException("fileBt");
            }
            if (!FileHelper.IsOfficeFile(fileName))
            {
                throw new ArgumentException("fileName必须是office文件。");
            }

            string extName = Path.GetExtension(fileName);

            string id = (Guid.NewGuid().ToString());

            string realName = string.Format("{0}{1}", id, extName);

            string dir = Path.Combine(OfficeAppConfigHelper.TransferStation, CurrSampleDate);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string destFilePath = Path.Combine(dir, realName);//目的文件绝对地址

            // Written as in the model overload of the byte form; the link for the generated name
            // and date folder is returned instead of a window being opened.
            using (FileStream st = File.Create(destFilePath, fileBt.Length))
            {
                st.Write(fileBt, 0, fileBt.Length);
            }
            string winTitle = Path.GetFileNameWithoutExtension(fileName);

            return GetUrl(winTitle, realName, CurrSampleDate);
        }

        #endregion
    }
}
