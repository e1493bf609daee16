/*
 * Maps business module titles to IFormChoose implementations through the extension framework. A
 * FormChooseExDefine attribute pairs a title with an implementing type and checks that type when
 * it is built. FormChooseService receives these attributes through Register and UnRegister and
 * keeps them in a static dictionary shared by all instances. Callers then ask by title for a fresh
 * implementation carrying their parameters. Every access to the dictionary takes a lock on it, so
 * registration and lookup can run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;

using CaltaFen.Framework;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// IFormChoose接口的实现类的扩展类型定义
    /// </summary>
    public class FormChooseExDefine : ExtensionAttribute
    {
        #region 字段

        /// <summary>
        /// The title used as the registry key.
        /// </summary>
        private string _formChooseCallModuleTitle;
        /// <summary>
        /// Checked at construction to implement IFormChoose.
        /// </summary>
        private Type _iFormChooseImpl;

        #endregion

        /// <summary>
        /// 构造扩展类型定义
        /// </summary>
        /// <param name="formChooseCallModuleTitle">业务模块的标识</param>
        /// <param name="iFormChooseImpl">接口的类类型</param>
        public FormChooseExDefine(string formChooseCallModuleTitle, Type iFormChooseImpl)
        {
            // Rejects types that do not implement IFormChoose, so the cast in GetFormChooseImpl
            // cannot fail for a non-null instance.
            if (!typeof(IFormChoose).IsAssignableFrom(iFormChooseImpl))
            {
                throw new ArgumentException(iFormChooseImpl.Name + " not implement IWizardDelegate");
            }
            _formChooseCallModuleTitle = formChooseCallModuleTitle;
            _iFormChooseImpl = iFormChooseImpl;
        }

        #region 公共属性

        /// <summary>
        /// 业务模块的标识
        /// </summary>
        public string FormChooseCallModuleTitle
        {
            get {
                return _formChooseCallModuleTitle; }
        }

        /// <summary>
        /// 接口实现类的类型
        /// </summary>
        public Type IFormChooseImpl { get { return _iFormChooseImpl; } }

        #endregion

        #region 公共方法

        /// <summary>
        /// Creates a new instance on each call through the public parameterless constructor, which
        /// the type must have. The title argument is not used.
        /// </summary>
        public IFormChoose GetFormChooseImpl(string callModuleTitle)
        {
            return
                this._iFormChooseImpl.GetConstructor(new Type[0]).Invoke(new object[0]) as IFormChoose;
        }
        #endregion
    }

    /// <summary>
    /// 通用业务表单选择执行接口的扩展管理类
    /// </summary>
    public class FormChooseService : ExtensionPoint
    {
        #region const
        /// <summary>
        /// 调用业务模块的URL标识:IsGetFormsByOut
        /// </summary>
        public const string UrlParam_IsGetFormsByOut = "IsGetFormsByOut";
        /// <summary>
        /// 调用业务模块的URL参数:业务模块的来源区分
        /// </summary>
        public const string UrlParam_CallModuleTitle = "CallModuleTitle";
        #endregion

        #region static
        /// <summary>
        /// 所有扩展的IFormChoose实现体定义(其中Key是实现类的模块标识,Value是实现类的扩展定义)
        /// </summary>
        private static readonly Dictionary<string, FormChooseExDefine> FormChooseExDefines =
            new Dictionary<string, FormChooseExDefine>();

        #endregion

        #region interface implement

        /// <summary>
        /// 为窗体选择接口的实现类进行的接口扩展注册(IFormChoose)
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // Attributes of other extension types are ignored.
            FormChooseExDefine exDefine = attribute as FormChooseExDefine;
            if (exDefine != null)
            {
                Register(exDefine);
            }
        }

        /// <summary>
        /// 接口取消注册的时候触发的方法
        /// </summary>
        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            // As with Register, only FormChooseExDefine attributes are handled.
            FormChooseExDefine exDefine = attribute as FormChooseExDefine;
            if (exDefine != null)
            {
                UnRegister(exDefine);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// 获取指定模块的表单选择执行对象
        /// </summary>
        /// <returns></returns>
        public static IFormChoose GetFormChooseImpl(string callFormChooseModuleTitle, IFormChooseParam param)
        {
            // Returns null for an unknown title; otherwise a new instance with param assigned, so
            // callers never share one.
            FormChooseExDefine fcExDefine;
            lock (FormChooseExDefines)
            {
                fcExDefine = null;
                if (!FormChooseExDefines.TryGetValue(callFormChooseModuleTitle, out fcExDefine))
                {
                    return null;
                }
                IFormChoose formChoose = fcExDefine.GetFormChooseImpl(callFormChooseModuleTitle);
                formChoose.FormChooseParam = param;
                return formChoose;
            }
        }

        /// <summary>
        /// 获取某个模块是否已经对其IFormChoose实现类进行了接口的注册
        /// </summary>
        /// <param name="callFormChooseModuleTitle"></param>
        /// <returns></returns>
        public static bool IsFormChooseImplRegister(string callFormChooseModuleTitle)
        {
            // Locked like every other access, so the answer reflects any registration that has
            // completed.
            lock (FormChooseExDefines)
            {
                return FormChooseExDefines.ContainsKey(callFormChooseModuleTitle);
            }
        }
        #endregion

        private void Register(FormChooseExDefine formChooseExDefine)
        {
            lock (FormChooseExDefines)
            {
                // The first define registered for a title wins, and later ones with the same title
                // are ignored.
                if (FormChooseExDefines != null && !FormChooseExDefines.ContainsKey(formChooseExDefine.FormChooseCallModuleTitle))
                {
                    FormChooseExDefines.Add(formChooseExDefine.FormChooseCallModuleTitle, formChooseExDefine);
                }
            }
        }

        private void UnRegister(FormChooseExDefine formChooseExDefine)
        {
            lock (FormChooseExDefines)
            {
                // Removal is by title alone, so any define with the same title removes the
                // registered entry.
                if (FormChooseExDefines != null && FormChooseExDefines.ContainsKey(formChooseExDefine.FormChooseCallModuleTitle))
                {
                    FormChooseExDefines.Remove(formChooseExDefine.FormChooseCallModuleTitle);
                }
            }
        }
    }
}
