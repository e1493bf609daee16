/*
 * Holds the toolbar button cache in a PluginButtonCach object whose nested dictionaries start out
 * null. PluginFactory creates that object once and hands the same instance to every caller. The
 * callers fill the dictionaries level by level, as ToolbarPlugin does.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    /// <summary>
    /// 按钮缓存
    /// </summary>
    public class PluginButtonCach
    {
        /// <summary>
        /// 任务-模块-用户权限
        /// </summary>
        public Dictionary<int, Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>>> Buttons
        {
            // ToolbarPlugin indexes this as user ID, task ID, tab ref, module ref, plugin code,
            // then button name.
            get;
            set;
        }

        /// <summary>
        /// 管理员权限
        /// Tast - > Tab -> Modele -> ToolbarName
        /// </summary>
        public Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>> AdminConfig
        {
            // ToolbarPlugin fills this per task, tab and module from user 1's configuration, keyed
            // last by button name.
            get;
            set;
        }

        /// <summary>
        /// ToolbarName -> Toolbar
        /// </summary>
        public Dictionary<string, Dictionary<string, ToolBarButton>> AllButtons
        {
            get;
            set;
        }

        /// <summary>
        /// 用户
        /// </summary>
        public Dictionary<int, Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>> UserConfigs
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 工具栏工厂
    /// </summary>
    public class PluginFactory
    {
        static PluginButtonCach _pluginCache = null;

        static object lockObj = new object();

        /// <summary>
        /// 缓存初始化
        /// </summary>
        /// <returns></returns>
        public static PluginButtonCach InitCache()
        {
            if (_pluginCache == null)
            {
                // The second null check inside the lock stops two threads that both saw null from
                // creating separate caches; the outer check skips the lock once the cache exists.
                lock (lockObj)
                {
                    if (_pluginCache == null)
                    {
                        _pluginCache = new PluginButtonCach();
                    }
                }
            }

            return _pluginCache;
        }
    }
}
