/*
 * Wraps a late-bound COM report printer reached through ProgIDs, so the form editor can load grid
 * data with a template and then read or edit the printer's label/value collection. Reset resolves
 * both COM types and creates the printer object, and Load hands it the data and template.
 * LabelValues then fetches the collection object, which Count, GetLabel, GetValue, SetValue and
 * AsXml read or write through reflection. Each collection call first tries property access and, if
 * that throws, invokes the matching get_ or set_ accessor method instead; an exception from that
 * second call reaches the caller. Calls are expected in the order construct, Load, LabelValues,
 * collection access, with Dispose releasing the printer object.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CaltaFen.ROL.UI.DataInput.FormEditor

{
    /// <summary>
    /// 报表打印
    /// </summary>
    public class FormPrint : IDisposable
    {
        /// <summary>
        /// COM type of the printer; null when its ProgID is not registered on the machine.
        /// </summary>
        Type _reportPrinter;
        /// <summary>
        /// COM type used for every reflection call made on the collection object.
        /// </summary>
        Type _lableValues;
        /// <summary>
        /// Printer instance, created only when _reportPrinter resolved.
        /// </summary>
        object _source;
        /// <summary>
        /// Collection object returned by the printer; stays null until LabelValues obtains it.
        /// </summary>
        object _labelSource;


        /// <summary>
        /// Resolves the COM types at construction so Check can tell at once whether the printer is
        /// usable.
        /// </summary>
        public FormPrint()
        {
            Reset();



        }

        /// <summary>
        /// GetTypeFromProgID returns null for an unregistered ProgID instead of throwing, which is
        /// why every other member guards on these fields. When the printer type does not resolve,
        /// _source keeps whatever value it already had.
        /// </summary>
        public void Reset()
        {
            _reportPrinter = Type.GetTypeFromProgID("DraviLio.ReportPrinter");
            _lableValues = Type.GetTypeFromProgID("DraviLio.LableValues");
            if (_reportPrinter != null)
            {
                _source = Activator.CreateInstance(_reportPrinter);
            }



        }

        /// <summary>
        /// Returns false without calling anything when there is no printer object; otherwise a COM
        /// error raised by Load propagates, so true only means the call returned.
        /// </summary>
        public bool Load(string gridData, string template)
        {
            if (_reportPrinter != null && _source != null)
            {
                _reportPrinter.InvokeMember("Load",
                                             BindingFlags.InvokeMethod,
                                             null,
                                             _source,
                                             new object[] { gridData, template });
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The collection is read from the printer object through _reportPrinter, yet the guard
        /// also requires _lableValues, since all later collection calls need it. If the guard
        /// fails, _labelSource is left unchanged, so the result reflects any earlier fetch.
        /// </summary>
        public bool LabelValues()
        {
            if (_lableValues != null && _source != null)
            {
                try
                {
                    // If property access throws, the accessor method get_LabelValues is invoked
                    // directly; an exception from that call is not caught.
                    _labelSource = _reportPrinter.InvokeMember("LabelValues",
                                                  BindingFlags.GetProperty,
                                                  null,
                                                  _source,
                                                  new object[] { });
                }
                catch
                {
                    _labelSource = _reportPrinter.InvokeMember("get_LabelValues",
                                                  BindingFlags.InvokeMethod,
                                                  null,
                                                  _source,
                                                  new object[] { });
                }
            }
            return _labelSource != null;
        }

        /// <summary>
        /// LabelValues集合项数
        /// </summary>
        public int Count
        {
            // Returns 0 when no collection has been fetched, so a loop from 0 to Count - 1 then
            // runs no times.
            get
            {
                if (_labelSource != null && _lableValues != null)
                    try
                    {
                        return (int)_lableValues.InvokeMember("Count",
                                                      BindingFlags.GetProperty,
                                                      null,
                                                      _labelSource,
                                                      new object[] { });
                    }
                    catch
                    {
                        return (int)_lableValues.InvokeMember("get_Count",
                                                      BindingFlags.InvokeMethod,
                                                      null,
                                                      _labelSource,
                                                      new object[] { });
                    }
                else
                    return 0;
            }

        }

        /// <summary>
        /// Index i goes unchecked to the indexed Labels property; an index the collection rejects
        /// surfaces as an exception from the fallback call. Returns null when no collection has
        /// been fetched.
        /// </summary>
        public string GetLabel(int i)
        {
            if (_labelSource != null && _lableValues != null)
            {
                try
                {
                    return (string)_lableValues.InvokeMember("Labels",
                                                               BindingFlags.GetProperty,
                                                               null,
                                                               _labelSource,
                                                               new object[] { i });
                }
                catch
                {
                    return (string)_lableValues.InvokeMember("get_Labels",
                                                               BindingFlags.InvokeMethod,
                                                               null,
                                                               _labelSource,
                                                               new object[] { i });
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Reads the indexed Values property at i, with the same fallback and null result as
        /// GetLabel.
        /// </summary>
        public string GetValue(int i)
        {
            if (_labelSource != null && _lableValues != null)
            {
                try
                {
                    return (string)_lableValues.InvokeMember("Values",
                                                               BindingFlags.GetProperty,
                                                               null,
                                                               _labelSource,
                                                               new object[] { i });
                }
                catch
                {
                    return (string)_lableValues.InvokeMember("get_Values",
                                                               BindingFlags.InvokeMethod,
                                                               null,
                                                               _labelSource,
                                                               new object[] { i });
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Passes the arguments as (index, value) to the indexed Values setter, falling back to
        /// set_Values; does nothing at all when no collection has been fetched.
        /// </summary>
        public void SetValue(int i, string value)
        {
            if (_labelSource != null && _lableValues != null)
            {
                try
                {
                    _lableValues.InvokeMember("Values",
                                                            BindingFlags.SetProperty,
                                                            null,
                                                            _labelSource,
                                                            new object[] { i, value });
                }
                catch
                {
                    _lableValues.InvokeMember("set_Values",
                                                            BindingFlags.InvokeMethod,
                                                            null,
                                                            _labelSource,
                                                            new object[] { i, value });
                }
            }
        }
        /// <summary>
        /// Returns the collection serialized by its AsXML member, or null when no collection has
        /// been fetched.
        /// </summary>
        public string AsXml
        {
            get
            {
                if (_labelSource != null && _lableValues != null)
                {
                    try
                    {
                        return (string)_lableValues.InvokeMember("AsXML",
                                                                   BindingFlags.GetProperty,
                                                                   null,
                                                                   _labelSource,
                                                                   new object[] { });
                    }
                    catch
                    {
                        return (string)_lableValues.InvokeMember("get_AsXML",
                                                                   BindingFlags.InvokeMethod,
                                                                   null,
                                                                   _labelSource,
                                                                   new object[] { });
                    }
                }
                else
                    return null;
            }

        }
        /// <summary>
        /// True only when both ProgIDs resolved and the printer object exists; it does not require
        /// Load or LabelValues to have run.
        /// </summary>
        public bool Check()
        {
            return _reportPrinter != null && _lableValues != null && _source != null;
        }

        #region IDisposable 成员

        /// <summary>
        /// Releases the printer COM object and clears the field, so a second Dispose does nothing
        /// and later Load and Check calls return false. The collection reference in _labelSource is
        /// kept.
        /// </summary>
        public void Dispose()
        {
            if (_source != null)
            {
                Marshal.ReleaseComObject(_source);
                _source = null;
            }
        }

        #endregion
    }
}
