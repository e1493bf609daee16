/*
 * Holds the name, title, content URL, tag, position, size and title-bar flags of one workspace
 * panel.
 */
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    //面板定义
    public class PanelDefine
    {
        //面板内容区Url
        public string Url { get; set; }
        public object Tag { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public bool IsViewCloseButton { get; set; }
        public bool IsViewSettingButton { get; set; }
        //标记面板的全屏状态
        public bool IsFullScreen { get; set; }
        //标题栏是否可见
        public bool IsTitleVisible{get;set;}

        /// <summary>
        /// The defaults are 200 by 200 at left and top 0, with the close and setting buttons shown.
        /// IsFullScreen and IsTitleVisible start false.
        /// </summary>
        public PanelDefine()
        {
            this.Height = 200;
            this.Width = 200;
            this.IsViewCloseButton = true;
            this.IsViewSettingButton = true;
        }

        /// <summary>
        /// Chains to the default constructor and then overwrites every value that constructor set,
        /// so only IsFullScreen and IsTitleVisible keep their false defaults. tag is taken as a
        /// string but stored in the object-typed Tag.
        /// </summary>
        public PanelDefine(string name, string title, string url, string tag, int left, int top, int width, int height, bool isViewCloseButton, bool isViewSettingButton)
            : this()
        {
            this.Name = name;
            this.Title = title;
            this.Url = url;
            this.Tag = tag;
            this.Left = left;
            this.Top = top;
            this.Height = height;
            this.Width = width;
            this.IsViewCloseButton = isViewCloseButton;
            this.IsViewSettingButton = isViewSettingButton;
        }
    }
}
