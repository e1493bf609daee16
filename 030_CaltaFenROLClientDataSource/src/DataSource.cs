/*
 * Packages a server-side method call into a parameter model. The constructor registers a model
 * named "ParameterModel" backed by a dictionary-based provider. Call writes the call description
 * into that provider and then fires an action named after the method. ParamProvider stores values
 * by key and its hook methods do nothing.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core.Defines;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.DataSource
{
    // CaltaFen.ROL.ModelDefine is a namespace too; this keeps the name on the window model class.
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    class InterfaceStructDescribe
    {
        public Type FactoryInterfaceType { get; set; }

        /// <summary>
        /// Maps each instance time to a controller type, next to the single factory type.
        /// </summary>
        public Dictionary<DataModel.Impl.InstanceTime, Type> RNDControllerInterfaceType { get; set; }
    }


    /// <summary>
    /// 参数Model构造器
    /// </summary>
    public class ParamModelCaller : UI.Window.UIControl
    {
        /// <summary>
        /// IsInited becomes true even when model setup throws, so the Provider getter then returns
        /// whatever was assigned, possibly null, instead of throwing.
        /// </summary>
        public ParamModelCaller() 
        {
            try
            {
                CurModel = new ModelDefine();
                CurModel.ModelType = "ParameterModel";
                CurModel.Name = "ParameterModel";
                CurModel.Provider = new ParamProvider();
                CurModel.ProviderType = "ParamProvider";
                CurModel.References = new string[] {};

                this.Models.Add(CurModel);

                // Provider and the model share one ParamProvider instance, so values written
                // through Provider in Call are the ones the model's provider holds.
                Provider = CurModel.Provider;
            }
            catch (Exception)
            {
            }
            IsInited = true;
        }
        /// <summary>
        /// 是否初始化
        /// </summary>
        private bool IsInited { get; set; }
        /// <summary>
        /// 当前的Model
        /// </summary>
        private ModelDefine CurModel { get; set; }
        /// <summary>
        /// 缓存的类型
        /// </summary>
        private static Dictionary<string, InterfaceStructDescribe> m_FactoryType;

        /// <summary>
        /// 调用方的方法描述
        /// </summary>
        public DataModel.Impl.ControllerDesc CallControllerDescribe
        {
            get;
            set;
        }

        /// <summary>
        /// 调用方的Factory描述
        /// </summary>
        public DataModel.Impl.FactoryDesc FactoryDescribe
        {
            get;
            set;
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<object> ParameterList { get; set; }

        /// <summary>
        /// 实例时间
        /// </summary>
        public DataModel.Impl.InstanceTime InstanceTime { get; set; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public string MethodName { get; set; }

        private IProvider _provider;

        /// <summary>
        ///  调用的作用域provider，一些上下文参数通过provider传给后台
        ///     1. 当前的UI属性值
        ///     2. 当前的页面的上下文
        /// </summary>
        public IProvider Provider 
        {
            get {
                // Only reachable before the constructor finishes, since the constructor always
                // sets IsInited.
                if (!IsInited)
                    throw new Exception("未初始化");
                return _provider; 
            }
            set { _provider = value; }
        }

        /// <summary>
        /// 使用ROL运行时的上下文环境 
        /// </summary>
        public bool UseROLContext { get; set; }

        /// <summary>
        /// 进行调用
        /// </summary>
        public void Call()
        {
            // The model and both descriptors are required; ParameterList and MethodName are not
            // checked and may be stored as null.
            if (CurModel == null)
                throw new ArgumentNullException("请初始化对象");
            if (CallControllerDescribe == null)
                throw new ArgumentNullException("不包含调用Controller的描述无法调用服务器端方法");
            if (FactoryDescribe == null)
                throw new ArgumentNullException("不包含调用Factory的描述无法调用服务器端方法");

            // Each call overwrites these five keys, because the provider indexer replaces existing
            // entries.
            Provider["ParameterList"] = ParameterList;
            Provider["ControllerDesc"] = CallControllerDescribe;
            Provider["MethodName"] = MethodName;
            Provider["UseROLContext"] = UseROLContext;
            Provider["FactoryDesc"] = FactoryDescribe;

            
            // For example, MethodName "Save" fires the action "ParameterModel.Save", whose prefix
            // matches the model name set in the constructor.
            Action("ParameterModel."+MethodName);
        }
    }

    /// <summary>
    /// 参数提供者
    /// </summary>
    public class ParamProvider : IProvider
    {
        private Dictionary<string, object> cache = new Dictionary<string, object>();


        /// <summary>
        /// Both Getting and Setted overloads are empty, so the provider has no hook behaviour.
        /// </summary>
        public void Getting()
        {
        }

        public object this[string key] { 
            get {
                // An absent key and a key stored with a null value both read as null.
                if (!cache.ContainsKey(key))
                    return null;
                return cache[key];
            }
            set {
                object v;
                // The first set of a key adds it and later sets replace it, so repeated keys never
                // throw.
                if (cache.TryGetValue(key, out v))
                {
                    cache[key] = value;
                    return;
                }
                cache.Add(key, value);
            }
        }

        public void Setted()
        {
        }


        public void Getting(ModelDefine modelDefine, ProviderDefine providerDefine)
        {
        }

        public void Setted(ModelDefine modelDefine, ProviderDefine providerDefine)
        {
        }
    }

    /// <summary>
    /// Declares two IsLeast overloads, one taking a numeric id and one a string code.
    /// </summary>
    interface IVersionCompare
    {
        bool IsLeast(int id);
        bool IsLeast(string code);
    }
}
