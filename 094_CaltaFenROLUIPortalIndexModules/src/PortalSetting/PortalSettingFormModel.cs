/*
 * Backs the portal settings form: it stores uploaded logo images and rewrites the portal header
 * and footer from templates. Upload walks the LogoImage upload sections, keeps image files under
 * App_themes/LogoImage, and pushes their URL to the client through LogoImageUrl. The SaveSetting
 * command fills {$name} placeholders in two templates from the posted JSON via GetSetting. It then
 * overwrites the live header and footer with SetStringToControl and reports the outcome through
 * AlertMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using System.IO;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.PortalIndexModules.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.PortalSetting
{
    [ModelAttribute]
    public class PortalSettingFormModel : WebForm<IPortalSettingFormProvider>, IPortalSettingFormModel
    {
        public PortalSettingFormModel(string name, ScopeCode scope)
            : base(name, scope)
        { }
        #region 重载Form
        /// <summary>
        /// 页面加载时
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {

        }
        /// <summary>
        /// 处理Command
        /// </summary>
        public override void Command()
        {
            // Only SaveSetting is handled; any other command name falls through and does nothing.
            switch (this.Provider.CommandName)
            {
                case "SaveSetting":
                    this.SaveSetting();
                    break;
            }
        }
        #endregion
        #region 代理
        public void Upload()
        {
            var webUpload = (WebFileUpload)this.Domain["LogoImage"];

            var upload = webUpload.UploadContext;

            // With no upload in progress, nothing is saved and LogoImageUrl is left untouched.
            if (upload == null || upload.UploadFileStream == null) { return; }

            var section = upload.UploadFileStream.NextSection();
            while (section != null)
            {
                section = upload.UploadFileStream.NextSection();
                if (section == null) { break; }
                var fileData = section.DataStream;
                // The extension is the text after the last dot, so "logo.Final.PNG" gives "PNG". A
                // name without a dot yields the whole name, which fails the check below.
                var sname = section.FileName.Split('.');
                var ex = "";
                if (sname.Length > 0)
                {
                    ex = sname[sname.Length - 1];
                }
                if (!new[] { "jpg", "jpeg", "png", "gif", "bmp" }.Contains(ex.ToLowerInvariant())) { continue; }
                // The stored name is the current tick count, so only the uploaded file's extension
                // reaches the disk path.
                var LogoName = DateTime.Now.Ticks + "." + ex;
                var filePath = HttpContext.Current.Request.PhysicalApplicationPath + "App_themes\\LogoImage\\" + LogoName;
                section.SaveToFile(filePath);

               // Every saved file overwrites LogoImageUrl. Under application path "/portal" this
               // gives "/portal/App_themes/LogoImage/<ticks>.png"; at the root the URL has no
               // leading slash.
               Provider.LogoImageUrl = (HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath + "/" : "") + @"App_themes\LogoImage\".Replace("\\", "/") + LogoName;
            }
        }
        /// <summary>  
        /// 提交修改  
        /// </summary>  
        private void SaveSetting()
        {
            string path = HttpContext.Current.Request.PhysicalApplicationPath;
            JsonObject data = (JsonObject)this.Provider.CommandArgs;
            string headPath = path + "/Data/PortalData/headtmpl.txt";
            string footPath = path + "/Data/PortalData/foottmpl.txt";

            string headControlPath = path + "/PortalHeader.ascx";
            string footControlPath = path + "/Data/PortalData/PortalFooter.htm";

            #region 顶部
            try
            {
                // HeadText values are HTML-encoded in place before GetSetting reads them. Keys are
                // copied with ToList so the entries can be written during the loop.
                var headValues = data["HeadText"] as Dictionary<string, object>;
                if (headValues != null)
                {
                    foreach (var k in headValues.Keys.ToList())
                    {
                        headValues[k] = headValues[k] != null ? HttpUtility.HtmlEncode(headValues[k].ToString()) : null;
                    }
                }
                // Both templates are filled before either file is written. A failure while reading
                // changes neither output, but a failure while writing the footer keeps the new
                // header.
                StringBuilder content = GetSetting(headPath, new List<string>() { "HeadText" }, data);
                StringBuilder contentFoot = GetSetting(footPath, new List<string>() { "ScrollerText", "CompanyLinkSet" }, data);

                SetStringToControl(headControlPath, content);
                SetStringToControl(footControlPath, contentFoot);
                Provider.AlertMessage = "保存成功";
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = "保存失败，失败原因：" + ex.Message;
            }

            #endregion

        }
        private void SetStringToControl(string path, StringBuilder content)
        {
            // append is false, so the target is overwritten in UTF-8.
            StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);//指定编码      
            sw.WriteLine(content.ToString());
            sw.Flush();
            sw.Close();
        }
        private StringBuilder GetSetting(string path, List<string> type, JsonObject json)
        {
            LayoutTypeController ltc = new LayoutTypeController();
            StreamReader sr = new StreamReader(path, System.Text.Encoding.Default, true);
            StringBuilder content = new StringBuilder(sr.ReadToEnd());
            for (int j = 0; j < type.Count; j++)
            {
                var hashtable = ltc.GetPortalSettingInfo(type[j]);
                if (hashtable != null)
                {
                    #region
                    // If the posted value for this type is not a dictionary, the cast throws and
                    // SaveSetting reports failure.
                    var keyValue = (Dictionary<string, object>)json[type[j]];
                    if (keyValue != null)
                    {
                        // SettingParam holds comma-separated placeholder names. "Title,Logo" with
                        // posted {Title:"A"} turns every "{$Title}" into "A", while "{$Logo}"
                        // stays because no key matches.
                        string[] count1 = hashtable["SettingParam"].Split(',');
                        foreach (string s in count1)
                        {
                            string v = "{$" + s + "}";
                            if (content.ToString().Contains(v))
                            {
                                if (keyValue.ContainsKey(s))
                                {
                                    string val = keyValue[s] != null ? keyValue[s].ToString() : "";
                                    content.Replace(v, val);
                                }
                            }
                        }
                    }

                    #endregion
                }
            }

            sr.Close();
            return content;
        }
        #endregion
    }
    /// <summary>
    /// Upload casts the domain entry named LogoImage to WebFileUpload, which this type derives
    /// from.
    /// </summary>
    [ModelAttribute]
    public class LogoImage : WebFileUpload
    {
        public LogoImage()
        { }
    }
}
