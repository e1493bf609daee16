/*
 * Renders a div with an inner ul for a tree whose settings live in Options: bind data, display
 * mode through the ui theme name, and a generateSize that defaults to 20. The client model name is
 * attached only when the model name, model type and provider type options are all present.
 */
using System;
using System.Web.UI;

using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebTreeControl runat=server></{0}:WebTreeControl>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class WebTreeControl : WebControl
    {
        /// <summary>
        /// Mode names are stored lowercased as the ui theme name, so CheckBox becomes "checkbox"
        /// and Default becomes "default".
        /// </summary>
        public enum ModeCode
        {
            Default,
            CheckBox
        }

        /// <summary>
        /// 用于绑定操作的JSON类型数据。
        /// </summary>
        public const string OPT_BINDS = "binds";

        public WebTreeControl()
        {
            ProviderType = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetTypeName(typeof(IWebTreeProvider));
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // If any of the three options is missing, ClientModelDefine keeps whatever value it
            // had before rendering.
            if (Options.ContainsKey(OPT_MODELNAME) && Options.ContainsKey(OPT_MODELTYPE)
                && Options.ContainsKey(OPT_PROVIDERTYPE))
            {
                this.ClientModelDefine = typeof(IWebTree).FullName + "Model";
            }

            writer.Write("<div id='" + ClientID + "' class='" + CssClass + "' ");
            RenderModelAttr(writer);
            writer.Write(" ><ul>");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</ul></div>");
        }

        /// <summary>
        /// 获取或设置用于绑定操作的数据配置。
        /// </summary>
        public string Binds
        {
            get 
            {
                // Stored in Options as a JsonObject and converted to and from string through
                // JsonObject's cast operators.
                return (string)(Options[OPT_BINDS] as JsonObject);
            }
            set
            {
                Options[OPT_BINDS] = (JsonObject)value;
            }
        }

        public ModeCode Mode
        {
            get
            {
                // Only a theme_name of exactly "checkbox" maps to CheckBox. A missing ui entry, a
                // value that is not a JsonObject, or any other theme gives Default.
                if (Options.ContainsKey("ui"))
                {
                    JsonObject ui = Options["ui"] as JsonObject;
                    if (ui != null && ui.ContainsKey("theme_name"))
                    {
                        string theme = ui["theme_name"] as string;
                        if (theme == "checkbox")
                            return ModeCode.CheckBox;
                    }
                }
                return ModeCode.Default;
            }
            set
            {
                JsonObject ui;
                if (Options.ContainsKey("ui"))
                    ui = Options["ui"] as JsonObject;
                else
                {
                    ui = new JsonObject();
                    Options["ui"] = ui;
                }
                // If an existing ui entry is not a JsonObject, the as-cast yields null and the
                // mode is not stored.
                if (ui != null)
                    ui["theme_name"] = value.ToString().ToLower();
            }
        }

        public int GenerateSize
        {
            get
            {
                // The unboxing cast needs a stored int; an unset value reads as 20.
                if (Options.ContainsKey("generateSize"))
                    return (int)Options["generateSize"];
                return 20;
            }
            set
            {
                Options["generateSize"] = value;
            }
        }
    }
}
