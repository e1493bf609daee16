/*
 * Defines string constants that pair common web file extensions with MIME content-type values.
 * They are grouped into regions for applications, audio, images and text, with script and JSON
 * types after them. Several extensions share one value, such as mid, midi and kar, which are all
 * "audio/midi", so comparing two constants compares the type, not the extension. Because the
 * members are const, their values are copied into each compiled caller, so any caller must be
 * rebuilt to see a changed value.
 */
namespace CaltaFen.ROL.BLL.ClientCache
{    
    /// <summary>
    /// 响应内容类型,目前只考虑Web端常用的内容
    /// </summary>
    public class ResponeContentType
    {
        #region 应用程序
        /// <summary>
        /// "application/octet-stream" names generic binary data, so a browser given this type
        /// offers the bytes as a download instead of rendering them.
        /// </summary>
        public const string exe = "application/octet-stream";
        public const string pdf = "application/pdf";
        public const string xls = "application/vnd.ms-excel";
        public const string xhtml = "application/xhtml+xml";
        public const string zip = "application/zip";

        #endregion

        #region 音频        
        /// <summary>
        /// au and snd both resolve to "audio/basic"; the same many-to-one pattern repeats below for
        /// mpeg, aiff, realaudio and the tiff and djvu images.
        /// </summary>
        public const string au = "audio/basic";
        public const string snd = "audio/basic";
        public const string mid = "audio/midi";
        public const string midi = "audio/midi";
        public const string kar = "audio/midi";
        public const string mpga = "audio/mpeg";
        public const string mp2 = "audio/mpeg";
        public const string mp3 = "audio/mpeg";
        public const string aif = "audio/x-aiff";
        public const string aiff = "audio/x-aiff";
        public const string aifc = "audio/x-aiff";
        public const string m3u = "audio/x-mpegurl";
        public const string ram = "audio/x-pn-realaudio";
        public const string rm = "audio/x-pn-realaudio";
        public const string rpm = "audio/x-pn-realaudio-plugin";
        public const string ra = "audio/x-realaudio";
        public const string wav = "audio/x-wav";
        #endregion

        #region 影像
        public const string gif = "image/gif";
        public const string png = "image/png";
        public const string jpg = "image/jpg";
        public const string bmp = "image/bmp";
        public const string ief = "image/ief";
        public const string jpeg = "image/jpeg";
        public const string jpe = "image/jpeg";
        public const string tiff = "image/tiff";
        public const string tif = "image/tiff";
        public const string djvu = "image/vnd.djvu";
        public const string djv = "image/vnd.djvu";
        public const string wbmp = "image/vnd.wap.wbmp";
        public const string ras = "image/x-cmu-raster";
        public const string pnm = "image/x-portable-anymap";
        public const string pbm = "image/x-portable-bitmap";
        public const string pgm = "image/x-portable-graymap";
        public const string ppm = "image/x-portable-pixmap";
        public const string rgb = "image/x-rgb";
        public const string xbm = "image/x-xbitmap";
        public const string xpm = "image/x-xpixmap";
        public const string xwd = "image/x-xwindowdump";
        #endregion

        #region 文本
        public const string css = "text/css";
        public const string html = "text/html";
        public const string htm = "text/html";
        public const string asc = "text/plain";
        public const string txt = "text/plain";
        public const string rtx = "text/richtext";
        public const string rtf = "text/rtf";
        public const string sgml = "text/sgml";
        public const string sgm = "text/sgml";
        public const string tsv = "text/tab-separated-values";
        public const string wml = "text/vnd.wap.wml";
        public const string wmls = "text/vnd.wap.wmlscript";
        public const string etx = "text/x-setext";
        public const string xsl = "text/xml";
        public const string xml = "text/xml";
        /// <summary>
        /// ppt and doc carry application types although they sit in the text region; regions only
        /// group lines for reading and have no effect on the values.
        /// </summary>
        public const string ppt = "application/vnd.ms-powerpoint";
        public const string doc = "application/msword";
        #endregion

        public const string js = "text/javascript";

        public const string json = "application/Json";
    }
}
