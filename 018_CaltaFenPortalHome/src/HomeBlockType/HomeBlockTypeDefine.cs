using CaltaFen.Portal;
using CaltaFen.Nep;
using CaltaFen.Nep.PlatformRuntime.AppModel;
using System.Web.UI;
using CaltaFen.Nep.PlatformRuntime.AppResource;

using CaltaFen.Library;
using CaltaFen.Framework;
using CaltaFen.Framework.Asm;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.HomeBlockType
{
    /// <summary>
    /// 主页块类型（用于定义块类型并使用 ExtensionAttribute 进行标注，注意：块类型定义类必须进行标注）
    /// </summary>
    public class HomeBlockTypeDefine : ExtensionAttribute
    {
        /// <summary>
        /// 块类型标识（必须唯一，并推荐使用控件类型名作为标识，如 CalendarControl）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 块类型标题（用于显示在列表和工具栏）
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 块类型介绍（用于显示在添加对话框中）
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 块类型展示控件路径（必须包含一个类型为 BlockControl 的用户控件 ascx 文件）
        /// </summary>
        public string ViewControlPath { get; set; }

        /// <summary>
        /// 块类型展示控件 Js 脚本文件路径，需要动态加载时，须同时生成两个文件，一个*.js，一个*.min.js
        /// </summary>
        public string ViewJsPath { get; set; }

        /// <summary>
        /// 块类型编辑控件路径（必须包含一个类型为 EditControl 的用户控件 ascx 文件）
        /// </summary>
        public string EditControlPath { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public HomeBlockTypeDefine() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public HomeBlockTypeDefine(string name, string title,
            string description, string viewControlPath, string editControlPath) :
            this(name, title, description, viewControlPath, editControlPath, null)
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public HomeBlockTypeDefine(string name, string title, string description,
            string viewControlPath, string editControlPath, string viewJsPath)
        {
            // The five-argument constructor passes null here, so a block type defined without a
            // script path has ViewJsPath null.
            this.Name = name;
            this.Title = title;
            this.Description = description;
            this.ViewControlPath = viewControlPath;
            this.EditControlPath = editControlPath;
            this.ViewJsPath = viewJsPath;
        }

        /// <summary>
        /// 根据模板标识获取块类型标识
        /// </summary>
        /// <param name="templateRoot">模板标识</param>
        public string GetBlockTypeId(string templateRoot)
        {
            // Joins the template root and this Name with an underscore, so "Default" and
            // "CalendarControl" give "Default_CalendarControl"; Name must be unique within a
            // template for the result to be unique.
            return string.Format("{0}_{1}", templateRoot, this.Name);
        }
    }
}
