/*
 * Static file and image helpers. Copy, delete and write operations wrap System.IO; most report
 * failure by returning false instead of throwing, while DeleteFolder and ReadFileByte let
 * exceptions through. AddWaterMark scales a picture onto a fixed 118x76 canvas and passes the
 * drawing surface to one of two private painters, chosen by a type constant. The position
 * constants pick a corner for the text painter.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace CaltaFen.ROL.Definitions
{
    public class FileHelper
    {
        //waterMark
        public const string TOP_LEFT = "WM_TOP_LEFT";
        /// <summary>
        /// Position keys matched in the switch of addWatermarkText; any other string leaves the
        /// text at the origin.
        /// </summary>
        public const string TOP_RIGHT = "WM_TOP_RIGHT";
        public const string BOTTOM_RIGHT = "WM_BOTTOM_RIGHT";
        public const string BOTTOM_LEFT = "WM_BOTTOM_LEFT";
        /// <summary>
        /// Type values for AddWaterMark; any other value saves the thumbnail without a watermark.
        /// </summary>
        public const string WM_IMAGE = "WM_IMAGE";
        public const string WM_TEXT = "WM_TEXT";

        //copy folder and items
        public static bool CopyDirectory(string sourcePath, string destinationPath)
        {
            // Recurses through the tree, recreating each subdirectory before descending into it.
            // Files already at the destination are kept, not overwritten. The destination root is
            // not created here, so an exception makes the method return false. Anything copied
            // before the failure stays in place.
            try
            {
                DirectoryInfo info = new DirectoryInfo(sourcePath);
                foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
                {
                    string destName = Path.Combine(destinationPath, fsi.Name);
                    if (fsi is System.IO.FileInfo)
                    {
                        if (!File.Exists(destName))
                        {
                            File.Copy(fsi.FullName, destName);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(destName);
                        CopyDirectory(fsi.FullName, destName);
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites by deleting first. If the copy then fails, for example because the source is
        /// missing, the old destination is already gone and the result is false.
        /// </summary>
        public static bool CopyFile(string sourcePath, string destinationPath)
        {
            try
            {
                if (File.Exists(destinationPath))
                {
                    File.Delete(destinationPath);
                }
                File.Copy(sourcePath, destinationPath);
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the folder itself as well as everything in it; the recursive calls below use
        /// this overload, so every subfolder is deleted whole.
        /// </summary>
        public static void DeleteFolder(string directoryPath)
        {
            DeleteFolder(directoryPath, true);
        }

        //delete all - delete folder okay
        public static void DeleteFolder(string directoryPath, bool isDeleteEmptyFolder)
        {
            // A missing folder is a silent no-op. Errors during deletion are not caught and
            // propagate to the caller.
            if (!Directory.Exists(directoryPath))
            {
                return;
            }

            var dir = Directory.GetFileSystemEntries(directoryPath);
            foreach (var s in dir)
            {
                if (File.Exists(s))
                {
                    var fi = new FileInfo(s);
                    // Clears the read-only flag first, because File.Delete throws on read-only
                    // files.
                    if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        fi.Attributes = FileAttributes.Normal;
                    }

                    File.Delete(s);
                }
                else
                {
                    DeleteFolder(s);
                }
            }

            // With false, only the top folder survives, emptied; nested folders are always
            // removed.
            if (isDeleteEmptyFolder)
            {
                Directory.Delete(directoryPath);
            }
        }

        /*************************************************************

           Return file name

        ************************************************************/

        //get file name
        public static string GetFileName(string filePath)
        {
            // Splits on the last backslash only, so "C:\a\b.txt" gives "b.txt". A path using
            // forward slashes, or no separator at all, gets the literal "error path".
            int a = filePath.LastIndexOf(@"\");

            if (a != -1)
            {
                return filePath.Substring(a + 1);
            }

            return "error path";
        }

        /*************************************************************

            File handle , need to use the absolute path

         ************************************************************/

        public static byte[] ReadFileByte(string filePath)
        {
            // Reads in a loop because Stream.Read may return fewer bytes than asked. The buffer is
            // sized from the stream length taken at open time.
            var pins = File.OpenRead(filePath);
            var fileData = new Byte[pins.Length];
            int offset = 0;
            while (offset < (long) fileData.LongLength)
            {
                offset += pins.Read(fileData, offset, fileData.Length - offset);
            }

            pins.Close();

            return fileData;
        }

        //write file   @"~\Images\1.txt",默认是替换boolIsDeleteFirst=true
        public static bool WriteFile(string fileVirtualPath, byte[] data, bool IsDeleteFirst)
        {
            // The path is the application base directory with the argument appended as plain text,
            // so the argument's separators must fit that concatenation.
            try
            {
                string filePath = null;
                filePath = AppDomain.CurrentDomain.BaseDirectory + fileVirtualPath;

                if (IsDeleteFirst && File.Exists(filePath))
                {
                    File.Delete(filePath);
                    using (File.Create(filePath)) //不存在就创建一个新的文件

                    { }
                }

                // FileMode.Append creates the file if it is absent. Without IsDeleteFirst, the
                // bytes go onto the end of existing content.
                var fs = new FileStream(filePath, FileMode.Append);
                using (var sw = new StreamWriter(fs, new UTF8Encoding(false)))
                {
                    // Bytes go straight to the FileStream; the StreamWriter only wraps it, and
                    // closing the writer closes the stream.
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        //建立文！    @"~\Images\1.txt",如果有要先删除，再建立
        public static bool CreateFile(string fileVirtualPath, byte[] data)
        {
            // File.Create below truncates any existing file, so the data always replaces the
            // previous content.
            try
            {
                string filePath = null;
                filePath = AppDomain.CurrentDomain.BaseDirectory + fileVirtualPath;

                if (File.Exists(fileVirtualPath))
                {
                    File.Delete(filePath);
                }
                using (File.Create(filePath))
                { }
                var fs = new FileStream(filePath, FileMode.Append);
                using (var sw = new StreamWriter(fs, new UTF8Encoding(false)))
                {
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries bold Arial at 16, 14, 12, 10, 8, 6 and 4 points and keeps the first size whose
        /// measured width is under the canvas width. If none fits, the 4-point font from the last
        /// iteration is used.
        /// </summary>
        private static void addWatermarkText(Graphics picture, string _watermarkText, string _watermarkPosition, int _width, int _height)
        {
            var fontsizes = new int[7] {16, 14, 12, 10, 8, 6, 4};
            Font crFont = null;
            var crSize = new SizeF();
            for (int i = 0; i < 7; i ++)
            {
                crFont = new Font("arial", fontsizes[i], FontStyle.Bold);
                crSize = picture.MeasureString(_watermarkText, crFont);
                if ((ushort) crSize.Width < (ushort) _width)
                {
                    break;
                }
            }

            // Text is drawn centre-aligned, so xpos is the text's horizontal centre and half the
            // width is added or subtracted. Example: canvas 118 wide, text 40 wide, TOP_LEFT gives
            // 1.18 + 20 = 21.18, leaving a 1% margin on the left edge.
            float xpos = 0;
            float ypos = 0;
            switch (_watermarkPosition)
            {
                case TOP_LEFT:
                    xpos = ((int) _width * .01f) + (crSize.Width / 2);
                    ypos = (int) _height * .01f;
                    break;
                case TOP_RIGHT:
                    xpos = ((int) _width * .99f) - (crSize.Width / 2);
                    ypos = (int) _height * .01f;
                    break;
                case BOTTOM_RIGHT:
                    xpos = ((int) _width * .99f) - (crSize.Width / 2);
                    ypos = ((int) _height * .99f) - crSize.Height;
                    break;
                case BOTTOM_LEFT:
                    xpos = ((int) _width * .01f) + (crSize.Width / 2);
                    ypos = ((int) _height * .99f) - crSize.Height;
                    break;
            }
            var StrFormat = new StringFormat();
            StrFormat.Alignment = StringAlignment.Center;
            SolidBrush semiTransBrush2 = new SolidBrush(Color.FromArgb(153, 0, 0, 0)); //阴影颜色
            // A black shadow at alpha 153, offset by one pixel, is drawn first; the white text at
            // the same alpha is then drawn over it.
            picture.DrawString(_watermarkText, crFont, semiTransBrush2, xpos + 1, ypos + 1, StrFormat);
            var semiTransBrush = new SolidBrush(Color.FromArgb(153, 255, 255, 255));
            picture.DrawString(_watermarkText, crFont, semiTransBrush, xpos, ypos, StrFormat);
            semiTransBrush2.Dispose();
            semiTransBrush.Dispose();
        }

        /// <summary>
        /// Opening the watermark image first makes a missing or unreadable file throw before
        /// anything is drawn, even for the text type. Any exception is swallowed, and newpath is
        /// then not written.
        /// </summary>
        public static void AddWaterMark(string oldpath, string newpath, string waterImgPath, string type, string position)
        {
            try
            {
                Image image = new Bitmap(waterImgPath);
                const int borderWidth = 118;
                const int borderHeight = 76;
                image.Dispose();

                Image tmpImage = Image.FromFile(oldpath);
                // The source is stretched to exactly 118x76 on a white 24-bit canvas; its aspect
                // ratio is not kept.
                var newBitmap = new Bitmap(borderWidth, borderHeight, PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(newBitmap);
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                g.DrawImage(tmpImage, 0, 0, borderWidth, borderHeight);

                switch (type)
                {
                    case WM_IMAGE:
                        addWatermarkImage(g, waterImgPath, position);
                        break;
                    case WM_TEXT:
                        // The text watermark is sized against the 118x76 thumbnail it is drawn on.
                        addWatermarkText(g, "HELLO", position, borderWidth, borderHeight);
                        break;
                    default:
                        break;
                }
                newBitmap.Save(newpath);

                newBitmap.Dispose();
                tmpImage.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The watermark keeps its own size and is placed at the top, flush with the right edge of
        /// the 118-pixel-wide canvas.
        /// </summary>
        private static void addWatermarkImage(Graphics picture, string WaterMarkPicPath, string _watermarkPosition)
        {
            Image watermark = new Bitmap(WaterMarkPicPath);
            var imageAttributes = new ImageAttributes();
            var xpos = 0;
            var ypos = 0;

            xpos = 118 - watermark.Width;
            ypos = 0;
            picture.DrawImage(watermark, new Rectangle(xpos, ypos, watermark.Width, watermark.Height), 0, 0, watermark.Width, watermark.Height, GraphicsUnit.Pixel, imageAttributes);
            watermark.Dispose();
            imageAttributes.Dispose();
        }
    }
}
