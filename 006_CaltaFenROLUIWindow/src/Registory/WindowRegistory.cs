/*
 * Static registry that maps window names to window types and to WindowAttribute metadata. The
 * extension framework fills it through the Register override. NewWindow looks up a name, builds
 * the window by reflection and applies the registered WindowStyle; an unknown name yields null.
 * The two dictionaries are filled separately, so a name can have a type without attribute
 * metadata.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.Log;
using CaltaFen.ROL.UI.Window.Core;

#endregion

namespace CaltaFen.ROL.UI.Window.Registory
{
    public class WindowRegistory : ExtensionPoint
    {
        /// <summary>
        /// Keyed by window name; registering the same name again replaces the earlier type.
        /// </summary>
        private static readonly Dictionary<string, Type> Windows;
        /// <summary>
        /// Holds only attributes with a non-empty Name.
        /// </summary>
        private static readonly Dictionary<string, WindowAttribute> WindowsAttributes;

        static WindowRegistory()
        {
            Windows = new Dictionary<string, Type>();
            WindowsAttributes = new Dictionary<string, WindowAttribute>();
        }

        public static void Register(string name, Type type)
        {
            lock (Windows)
            {
                Windows[name] = type;
            }
        }

        public static void Register(WindowAttribute windowAttribute)
        {
            lock (WindowsAttributes)
            {
                // A null or empty name is skipped without error, so such a window never gets its
                // attribute style applied.
                if (!String.IsNullOrEmpty(windowAttribute.Name))
                {
                    WindowsAttributes[windowAttribute.Name] = windowAttribute;
                }
            }
        }

        /// <summary>
        /// Removes only the type; the attribute entry stays, but NewWindow cannot use it without a
        /// type.
        /// </summary>
        public static void UnRegister(string name)
        {
            lock (Windows)
            {
                Windows.Remove(name);
            }
        }

        public static string[] WindowNames
        {
            get
            {
                // Returns a fresh array, so changing it does not touch the registry.
                string[] names = new string[Windows.Count];
                Windows.Keys.CopyTo(names, 0);
                return names;
            }
        }

        /// <summary>
        /// 创建新窗体对象，使用无参数构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IWindow NewWindow(string name)
        {
            // For an unknown name TryGetValue leaves type null, and the method returns null.
            Windows.TryGetValue(name, out Type type);
            if (type != null)
            {
                // The type must have a public parameterless constructor.
                IWindow window =
                    (IWindow)type.GetConstructor(new Type[0]).Invoke(new object[0]);
                // The registered style overrides the ModalDialog default set by the UIControl and
                // UIForm constructors.
                if (WindowsAttributes.TryGetValue(name, out WindowAttribute windowAttribute))
                {
                    window.WindowStyle = windowAttribute.WindowStyle;
                }

                return window;
            }

            return null;
        }

        /// <summary>
        /// 创建新窗体对象，调用Init初试化这个Window
        /// </summary>
        /// <param name="name"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static IWindow NewWindow(string name, object[] param)
        {
            Windows.TryGetValue(name, out Type type);
            if (type != null)
            {
                // Also needs a public parameterless constructor. Init runs before the style is
                // assigned, so Init still sees the constructor's default WindowStyle.
                IWindow window = (IWindow)Activator.CreateInstance(type);
                window.Init(param);
                if (WindowsAttributes.TryGetValue(name, out WindowAttribute windowAttribute))
                {
                    window.WindowStyle = windowAttribute.WindowStyle;
                }

                return window;
            }

            return null;
        }

        /// <summary>
        /// Extension-point hook: a WindowAttribute registers both its type and its metadata; any
        /// other attribute kind is ignored.
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            if (attribute is WindowAttribute windowAttribute)
            {
                Register(windowAttribute.Name, windowAttribute.WindowType);
                Register(windowAttribute);
            }
        }

        /// <summary>
        /// Mirror of Register; only the name-to-type entry is removed.
        /// </summary>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            if (attribute is WindowAttribute windowAttribute)
            {
                UnRegister(windowAttribute.Name);
            }
        }
    }
}
