using System;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 插件上下文接口。
    /// </summary>
    public interface IPluginContext
    {
        /// <summary>
        /// 应用程序上下文。
        /// </summary>
        DTE2 ApplicationObject { get; }

        /// <summary>
        /// 插件上下文。
        /// </summary>
        AddIn AddInInstance { get; }

        /// <summary>
        /// 连接模式。
        /// </summary>
        ext_ConnectMode ConnectMode { get; }

        /// <summary>
        /// 断连模式。
        /// </summary>
        ext_DisconnectMode DisconnectMode { get; }

        /// <summary>
        /// 根菜单。
        /// </summary>
        CommandBarPopup RootMenu { get; }

        /// <summary>
        /// 绑定命令条按钮点击事件。
        /// </summary>
        /// <param name="button">命令条按钮。</param>
        /// <param name="eventHandler">事件处理器。</param>
        void Bind(CommandBarButton button, ICommandBarClickEvent eventHandler);

        /// <summary>
        /// 绑定命令条下拉列表选择变更事件。
        /// </summary>
        /// <param name="comboBox">组合控件。</param>
        /// <param name="eventHandler">事件变更处理器。</param>
        void Bind(CommandBarComboBox comboBox, ICommandBarChangeEvent eventHandler);

        /// <summary>
        /// 获取或设置键值。
        /// </summary>
        /// <param name="key">键值。</param>
        /// <returns>索引值。</returns>
        Object this[string key] { get; set; }

        /// <summary>
        /// 目录。
        /// </summary>
        string BasePath { get; }

        /// <summary>
        /// 应用程序域。
        /// </summary>
        AppDomain AppDomain { get; }

        /// <summary>
        /// 插件信息。
        /// </summary>
        string[] Plugins { get; }

        /// <summary>
        /// 打印日志。
        /// </summary>
        /// <param name="message">日志内容。</param>
        void Wirte(string message);
    }
}
