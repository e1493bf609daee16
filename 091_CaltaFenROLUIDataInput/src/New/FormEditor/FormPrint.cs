/*
 * Drives a printing component through late-bound COM calls, resolved by ProgID at run time rather
 * than referenced at compile time. Reset resolves the printer and label-collection types and
 * creates one printer instance. Load passes grid data and a template to that instance. LabelValues
 * then fetches the label collection from it, and Count, GetLabel, GetValue, SetValue and AsXml
 * read or write that collection. Those members return 0 or null, or do nothing, until LabelValues
 * has stored a collection, and Dispose releases the printer instance.
 */
using System;
using System.Runtime.InteropServices;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    /// <summary>
    /// 计补外网打印辅助类
    /// 此类定义了调用外网打印控件的基本操作
    /// </summary>
    public class FormPrint : IDisposable
    {
        /// <summary>
        /// Null when the printer ProgID is not registered, which makes Load and Check return false.
        /// </summary>
        Type _reportPrinter;
        /// <summary>
        /// Used only as the binder for calls on _labelSource and never instantiated here; the
        /// collection object itself comes from the printer.
        /// </summary>
        Type _lableValues;
        /// <summary>
        /// Printer instance created in Reset; every Load and LabelValues call goes to it.
        /// </summary>
        object _source;
        /// <summary>
        /// Stays null until LabelValues succeeds, so the label members fall back to their defaults
        /// before then.
        /// </summary>
        object _labelSource;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormPrint()
        {
            // Resolving at construction lets callers use Check straight away to see if the
            // component is installed.
            Reset();
        }
        /// <summary>
        /// 重置控件
        /// </summary>
        public void Reset()
        {
            // This overload returns null instead of throwing when the ProgID is not registered.
            _reportPrinter = Type.GetTypeFromProgID("DraviLio.ReportPrinter");
            _lableValues = Type.GetTypeFromProgID("DraviLio.LableValues");
            if (_reportPrinter != null)
            {
                // Calling Reset again replaces _source with a new instance; any collection already
                // in _labelSource is kept.
                _source = Activator.CreateInstance(_reportPrinter);
            }
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public bool Load(string gridData, string template)
        {
            if (_reportPrinter != null && _source != null)
            {
                /// 在控件端尝试打开
                _reportPrinter.InvokeMember("Load",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    _source,
                    new object[] { gridData, template });
                // True only means the call was dispatched; nothing the component returns is read,
                // and exceptions it raises reach the caller.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 打印标签数据集
        /// 注：该方法与控件耦合
        /// </summary>
        /// <returns></returns>
        public bool LabelValues()
        {
            if (_lableValues != null && _source != null)
            {
                // The member is first read as a property; if that throws, it is called as its
                // explicit accessor method. An exception from the second attempt reaches the
                // caller. The members below repeat this pattern.
                try
                {
                    // Called through the printer type on _source, because the collection is
                    // reached from the printer instance.
                    _labelSource = _reportPrinter.InvokeMember("LabelValues",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    _source,
                    new object[] { });
                }
                catch
                {
                    _labelSource = _reportPrinter.InvokeMember("get_LabelValues",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    _source,
                    new object[] { });
                }
            }
            // If the guard fails and no earlier call stored a collection, this returns false.
            return _labelSource != null;
        }
        /// <summary>
        /// 个数
        /// </summary>
        public int Count
        {
            get
            {
                if (_labelSource != null && _lableValues != null)
                {
                    int ret = 0;
                    try
                    {
                        // The cast expects the component to return an int.
                        ret = (int)_lableValues.InvokeMember("Count",
                            System.Reflection.BindingFlags.GetProperty,
                            null,
                            _labelSource,
                            new object[] { });
                    }
                    catch
                    {
                        ret = (int)_lableValues.InvokeMember("get_Count",
                           System.Reflection.BindingFlags.InvokeMethod,
                           null,
                           _labelSource,
                           new object[] { });
                    }
                    return ret;
                }
                // Also reached when LabelValues was never called or found no collection.
                return 0;
            }
        }
        /// <summary>
        /// 标签名称
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public string GetLabel(int i)
        {
            if (_labelSource != null && _lableValues != null)
            {
                string ret = null;
                try
                {
                    // The index is passed on unchanged, so its valid range is whatever the
                    // component accepts.
                    ret = (string)_lableValues.InvokeMember("Labels",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        _labelSource,
                        new object[] { i });
                }
                catch
                {
                    ret = (string)_lableValues.InvokeMember("get_Labels",
                       System.Reflection.BindingFlags.InvokeMethod,
                       null,
                       _labelSource,
                       new object[] { i });
                }
                // A null result from the component passes through the string cast as null.
                return ret;
            }
            return null;
        }
        /// <summary>
        /// 标签取值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public string GetValue(int i)
        {
            if (_labelSource != null && _lableValues != null)
            {
                string ret = null;
                try
                {
                    // Values at index i is the value paired with the label that GetLabel returns
                    // for the same index.
                    ret = (string)_lableValues.InvokeMember("Values",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        _labelSource,
                        new object[] { i });
                }
                catch
                {
                    ret = (string)_lableValues.InvokeMember("get_Values",
                       System.Reflection.BindingFlags.InvokeMethod,
                       null,
                       _labelSource,
                       new object[] { i });
                }
                return ret;
            }
            return null;
        }
        /// <summary>
        /// 设置标签值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="value"></param>
        public void SetValue(int i, string value)
        {
            if (_labelSource != null && _lableValues != null)
            {
                try
                {
                    // The argument array puts the index before the value, the same order that the
                    // set_Values fallback receives.
                    _lableValues.InvokeMember("Values",
                        System.Reflection.BindingFlags.SetProperty,
                        null,
                        _labelSource,
                        new object[] { i, value });
                }
                catch
                {
                    _lableValues.InvokeMember("set_Values",
                       System.Reflection.BindingFlags.InvokeMethod,
                       null,
                       _labelSource,
                       new object[] { i, value });
                }
            }
        }
        /// <summary>
        /// 标签XML数据包
        /// </summary>
        public string AsXml
        {
            get
            {
                if (_labelSource != null && _lableValues != null)
                {
                    string ret = null;
                    try
                    {
                        // The member name is spelled "AsXML" on the component, unlike this
                        // property's name.
                        ret = (string)_lableValues.InvokeMember("AsXML",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        _labelSource,
                        new object[] { });
                    }
                    catch
                    {
                        ret = (string)_lableValues.InvokeMember("get_AsXML",
                           System.Reflection.BindingFlags.InvokeMethod,
                           null,
                           _labelSource,
                           new object[] { });
                    }
                    return ret;
                }
                // Returns null both before LabelValues has run and when the component itself
                // returns null.
                return null;
            }
        }
        /// <summary>
        /// 检查活动控件是否可用
        /// </summary>
        /// <returns></returns>
        public bool Check()
        {
            // Unlike Load, this also requires the label type, so it reports whether the label
            // members can work too.
            return (_reportPrinter != null && _lableValues != null && _source != null);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (_source != null)
            {
                // Releases the runtime wrapper for the COM object. Nulling the field makes a
                // second Dispose do nothing and makes Load and LabelValues return false
                // afterwards.
                Marshal.ReleaseComObject(_source);
                _source = null;
            }
        }
    }
}
