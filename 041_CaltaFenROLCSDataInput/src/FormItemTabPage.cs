/*
 * Links form selector items to WinForms tab pages and builds tab captions. FormItemTabPage stores
 * a FormItem or FormGroupItem in a new TabPage's Tag and reads it back by casting. CommonMethod is
 * a lazily created single instance that builds a caption from a FormItem's code, title, serial
 * number and subtitle.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CaltaFen.ROL.UI.DataInput.FormSelector;
namespace CaltaFen.ROL.CS.DataInput
{
    public class FormItemTabPage
    {
        public static FormItem GetFormItemByTabPage(TabPage tabPage)
        {
            if (tabPage == null || tabPage.Tag == null)
            {
                return null;
            }
            // The cast throws if Tag holds an object that cannot be converted to FormItem.
            return (FormItem)tabPage.Tag;
        }

        public static FormGroupItem GetGroupItemByTabPage(TabPage tabPage)
        {
            if (tabPage == null || tabPage.Tag == null)
            {
                return null;
            }
            return (FormGroupItem)tabPage.Tag;
        }
        public static TabPage GetTabPageByFormItem(FormItem formItem)
        {
            if(formItem == null)
            {
                return null;
            }
            TabPage tp = new TabPage();
            tp.Name = formItem.Code;
            // TabIndex takes the form id, and Text stays empty, unlike in the group overload.
            tp.TabIndex = formItem.FormId;
            tp.Tag = formItem;
            return tp;
        }

        public static TabPage GetTabPageByFormItem(FormGroupItem groupItem)
        {
            if (groupItem == null)
            {
                return null;
            }
            TabPage tp = new TabPage();
            tp.Name = groupItem.Code;
            tp.Text = groupItem.Title;
            tp.Tag = groupItem;
            return tp;
        }
    }
    public class CommonMethod
    {
        private static object syncRoot = new Object();
        private static CommonMethod _commonMethod;

        private CommonMethod()
        {
        }

        public static CommonMethod CreateInstance
        {
            get
            {
                if (_commonMethod == null)
                {
                    lock (syncRoot)
                    {
                        // The second null check inside the lock stops two threads that both passed
                        // the outer check from each creating an instance.
                        if (_commonMethod == null)
                        {
                            _commonMethod = new CommonMethod();
                        }
                    }
                }
                return _commonMethod;
            }
        }
        /// <summary>
        /// Parts are appended in a fixed order: code, title, number, subtitle. For example, Code
        /// "A1", Title "Intake" and SerialNumber "3" with the first three flags set give
        /// "[A1]Intake[3]". A null formItem throws.
        /// </summary>
        public StringBuilder GetTabPageTitle(FormItem formItem, bool showCode, bool showTitle, bool showNumber,bool showSubTitle)
        {
            StringBuilder titleText = new StringBuilder();
            if (showCode && !string.IsNullOrEmpty(formItem.Code))
            {
                titleText.Append("[");
                titleText.Append(formItem.Code);
                titleText.Append("]");
            }
            if (showTitle)
            {
                titleText.Append(formItem.Title);
            }
            if (showNumber && !string.IsNullOrEmpty(formItem.SerialNumber))
            {
                titleText.Append("[");
                titleText.Append(formItem.SerialNumber);
                titleText.Append("]");
            }
            if (showSubTitle && !string.IsNullOrEmpty(formItem.SubTitle))
            {
                titleText.Append("[");
                titleText.Append(formItem.SubTitle);
                titleText.Append("]");
            }
            // If no flag added anything, for example when all flags are false, the plain title is
            // used as the caption.
            if (titleText.Length == 0)
            {
                titleText.Append(formItem.Title);
            }
            return titleText;
        }
    }
}
