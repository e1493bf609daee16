/*
 * Loads the plugins listed in the context, creates and connects each one and keeps it in a list,
 * then on disposal disconnects them in load order. Both steps run as static callbacks via
 * AppDomain.DoCallBack, which reach the context and runner through the "Context" and "Runner"
 * domain data slots set by the constructor. After the first Dispose the domain reference is null,
 * so later calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 插件运行器。
    /// </summary>
    public class PluginRunner : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Plugins stay in load order, and unloading disconnects them in that same order.
        /// </summary>
        private readonly List<Plugin> _plugins;
        private AppDomain _appDomain;
        public PluginRunner(IPluginContext context)
        {
            _plugins = new List<Plugin>();
            _appDomain = AppDomain.CurrentDomain;
            // Both slots must be set before DoCallBack, because the static callback reads them
            // back by these names.
            _appDomain.SetData("Context", context);
            _appDomain.SetData("Runner", this);
            _appDomain.DoCallBack(LoadPluginCallback);
        }
        private static void LoadPluginCallback()
        {
            IPluginContext context = (IPluginContext)AppDomain.CurrentDomain.GetData("Context");
            PluginRunner runner = (PluginRunner)AppDomain.CurrentDomain.GetData("Runner");
            foreach (string typeInfo in context.Plugins)
            {
                // Each entry is "TypeName,FileName"; for example "A.B,x.dll" loads type A.B from
                // x.dll under BasePath. An entry without exactly one comma is skipped without a
                // log line.
                string[] fields = typeInfo.Split(',');
                if (fields.Length != 2)
                {
                    continue;
                }
                try
                {
                    string filePath = Path.Combine(context.BasePath, fields[1]);
                    if (!File.Exists(filePath))
                    {
                        context.Wirte("找不到程序集：{" + filePath + "},不再加载它。");
                        continue;
                    }
                    // Any exception from here on, such as a missing type, no public parameterless
                    // constructor or a type not derived from Plugin, is logged below and the loop
                    // goes on to the next entry.
                    Assembly assembly = Assembly.LoadFrom(filePath);
                    Type pluginType = assembly.GetType(fields[0]);
                    Plugin plugin = (Plugin)pluginType.GetConstructor(new Type[] { }).Invoke(new object[] { });
                    plugin.Context = context;
                    // OnConnection runs before the plugin is added, so a plugin whose OnConnection
                    // throws is never kept or disconnected.
                    plugin.OnConnection();
                    runner.AddPlugin(plugin);
                    Console.Write("");
                }
                catch (Exception ex)
                {
                    context.Wirte(ex.Message);
                }
            }
        }

        private static void UnLoadPluginCallback()
        {
            PluginRunner runner = (PluginRunner)AppDomain.CurrentDomain.GetData("Runner");
            int count = runner.PluginCount();
            for (int index = 0; index < count; index++)
            {
                Plugin plugin = runner.GetPlugin(index);
                plugin.OnDisconnection();
                // Context is cleared only after OnDisconnection, so the plugin can still use it
                // while disconnecting.
                plugin.Context = null;
            }
            runner.ClearPlugins();
            runner.UnLoadDomain();
        }

        private void AddPlugin(Plugin plugin)
        {
            _plugins.Add(plugin);
        }

        private int PluginCount()
        {
            return _plugins.Count;
        }

        private Plugin GetPlugin(int index)
        {
            return _plugins[index];
        }

        private void ClearPlugins()
        {
            _plugins.Clear();
        }

        public void Dispose()
        {
            if (_appDomain == null)
            {
                return;
            }
            _appDomain.DoCallBack(UnLoadPluginCallback);
        }

        private void UnLoadDomain()
        {
            if (_appDomain != null)
            {
                _appDomain = null;
            }
        }

        /// <summary>
        /// A null lease keeps this remoted object alive instead of letting its lease expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
