/*
 * Renders a navigation bar as fixed markup: an outer Navigation div of the given pixel width
 * holding left, center and right divs, with the text in the center one. Settings live in ViewState
 * so that they persist across postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Util;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class WebNavigationControl : WebControl
    {
        public WebNavigationControl()
        {

        }

        /// <summary>
        /// 导航条的文字
        /// </summary>
        [Category("Appearance")]
        [Description("The text to display on the link.")]
        [Bindable(true)]
        [DefaultValue("")]
        public virtual string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return (s == null) ? String.Empty : s;
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// 导航条的长度
        /// </summary>
        [Description("")]
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(100)]
        public virtual int Width
        {
            // Returns 0 when nothing was stored; the DefaultValue attribute does not feed this
            // getter.
            get
            {
                if (ViewState["Width"] != null)
                {
                    return (int)ViewState["Width"];
                }
                return 0;
            }

            set
            {
                ViewState["Width"] = value;
            }
        }

        public virtual string Layout
        {
            // Any non-empty stored string turns on a fixed border-layout marker for the left side;
            // the stored text itself is never written out.
            get
            {
                string s = (string)ViewState["Layout"];
                return (String.IsNullOrEmpty(s)) ? String.Empty : "layout='border' left='left'";
            }

            set
            {
                ViewState["Layout"] = value;
            }
        }

        /// <summary>
        /// 进行导航条的显示
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Placeholders are filled out of order: {0} is the width, {2} the layout marker inside
            // the outer tag, and {1} the text inside the center div, inserted as given.
            writer.Write(string.Format("<div class='Navigation' style='width:{0}px' {2}><div class='NavigationLeft'></div>" +
                                        "<div class='NavigationCenter'>{1}</div><div class='NavigationRight'></div></div>",
                                            this.Width, this.Text, this.Layout));

        }
    }
}
