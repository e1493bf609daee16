/*
 * Wraps a string-to-string dictionary, keyed by the constants below, as a set of named text
 * settings for an entity check. The same data can be passed around as a plain dictionary and read
 * through typed properties. Each property getter looks up its key. When the key is absent, the
 * getter inserts an empty string and returns it, so reading a property also fills the dictionary.
 * Each setter adds or replaces the entry under its key. An instance built from a caller's
 * dictionary reads and writes that same dictionary object.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体检查报告结构
    /// </summary>
    public class EntityCheckDefine
    {
        /// <summary>
        /// Dictionary keys, one per property. A property's getter and setter both use the same key,
        /// so renaming a constant changes which stored entry the property sees, and entries saved
        /// under the old key are no longer found.
        /// </summary>
        public const string SNRWName = "SNRW";
        public const string SNFMDMName = "SNFMDM";
        public const string FMDMName = "FMDM";
        public const string SNDMName = "SNDM";
        public const string XBYSVIEWName = "XBYS_VIEW";
        public const string XBYSName = "XBYS";
        public const string JSYSName = "JSYS";
        public const string DWDMName = "DWDM";
        public const string YSJCName = "YSJC";
        public const string BBLXName = "BBLX";
        public const string SNBBLXName = "SNBBLX";
        public const string FilterConditionName = "FILTERCONDITION";

        /// <summary>
        /// Backing store for every property. It is never reassigned after construction, but its
        /// contents change on reads of missing keys as well as on writes.
        /// </summary>
        private readonly Dictionary<string, string> _jsonData;

        /// <summary>
        /// Starts with an empty dictionary, so every getter first returns an empty string and adds
        /// its key.
        /// </summary>
        public EntityCheckDefine()
        {
            _jsonData = new Dictionary<string, string>();
        }

        /// <summary>
        /// Keeps the given dictionary itself rather than a copy, so property reads and writes show
        /// up in the caller's dictionary and the reverse. A null argument makes every later
        /// property access throw NullReferenceException.
        /// </summary>
        public EntityCheckDefine(Dictionary<string, string> jsonData)
        {
            _jsonData = jsonData;
        }


        /// <summary>
        /// The getter returns the stored entry under SNRWName if present, even when that stored
        /// value is null; otherwise it stores and returns an empty string. For example, the first
        /// read on a new instance gives an empty string and leaves one entry, SNRW mapped to empty.
        /// </summary>
        public string SNRW_ID
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(SNRWName, out r))
                {
                    return r;
                }
                // Writing the default back means the key exists after any read, so a later
                // ContainsKey check, or any serialized form of the dictionary, includes it.
                r = string.Empty;
                _jsonData[SNRWName] = r;
                return r;
            }
            set
            {
                // Both branches leave exactly one entry under the key. A null value is stored as
                // is, and the getter then returns it.
                if (_jsonData.ContainsKey(SNRWName))
                {
                    _jsonData[SNRWName] = value;
                }
                else
                {
                    _jsonData.Add(SNRWName, value);
                }
            }
        }

        /// <summary>
        /// Same get-or-insert-empty and add-or-replace pattern as SNRW_ID, on the SNFMDM key.
        /// </summary>
        public string SNFMDM_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(SNFMDMName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[SNFMDMName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(SNFMDMName))
                {
                    _jsonData[SNFMDMName] = value;
                }
                else
                {
                    _jsonData.Add(SNFMDMName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the FMDM key.
        /// </summary>
        public string FMDM_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(FMDMName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[FMDMName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(FMDMName))
                {
                    _jsonData[FMDMName] = value;
                }
                else
                {
                    _jsonData.Add(FMDMName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the SNDM key.
        /// </summary>
        public string SNDM_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(SNDMName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[SNDMName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(SNDMName))
                {
                    _jsonData[SNDMName] = value;
                }
                else
                {
                    _jsonData.Add(SNDMName, value);
                }
            }
        }

        /// <summary>
        /// Uses its own key, XBYS_VIEW, separate from the XBYS key of XBYS_CODE, so setting one
        /// never changes the other.
        /// </summary>
        public string XBYS_VIEW
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(XBYSVIEWName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[XBYSVIEWName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(XBYSVIEWName))
                {
                    _jsonData[XBYSVIEWName] = value;
                }
                else
                {
                    _jsonData.Add(XBYSVIEWName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the XBYS key.
        /// </summary>
        public string XBYS_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(XBYSName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[XBYSName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(XBYSName))
                {
                    _jsonData[XBYSName] = value;
                }
                else
                {
                    _jsonData.Add(XBYSName, value);
                }
            }
        }

        /// <summary>
        /// Reads and writes the entry under JSYSName, whatever the property's name suggests, with
        /// the same get-or-insert-empty behaviour.
        /// </summary>
        public string JSYS_VIEW
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(JSYSName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[JSYSName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(JSYSName))
                {
                    _jsonData[JSYSName] = value;
                }
                else
                {
                    _jsonData.Add(JSYSName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the DWDM key.
        /// </summary>
        public string DWDM_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(DWDMName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[DWDMName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(DWDMName))
                {
                    _jsonData[DWDMName] = value;
                }
                else
                {
                    _jsonData.Add(DWDMName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the YSJC key.
        /// </summary>
        public string YSJC_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(YSJCName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[YSJCName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(YSJCName))
                {
                    _jsonData[YSJCName] = value;
                }
                else
                {
                    _jsonData.Add(YSJCName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the BBLX key.
        /// </summary>
        public string BBLX_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(BBLXName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[BBLXName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(BBLXName))
                {
                    _jsonData[BBLXName] = value;
                }
                else
                {
                    _jsonData.Add(BBLXName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the SNBBLX key, which is separate from the BBLX key of BBLX_CODE.
        /// </summary>
        public string SNBBLX_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(SNBBLXName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[SNBBLXName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(SNBBLXName))
                {
                    _jsonData[SNBBLXName] = value;
                }
                else
                {
                    _jsonData.Add(SNBBLXName, value);
                }
            }
        }

        /// <summary>
        /// Same pattern, on the FILTERCONDITION key.
        /// </summary>
        public string FilterCondition_CODE
        {
            get
            {
                string r;
                if (_jsonData.TryGetValue(FilterConditionName, out r))
                {
                    return r;
                }
                r = string.Empty;
                _jsonData[FilterConditionName] = r;
                return r;
            }
            set
            {
                if (_jsonData.ContainsKey(FilterConditionName))
                {
                    _jsonData[FilterConditionName] = value;
                }
                else
                {
                    _jsonData.Add(FilterConditionName, value);
                }
            }
        }
    }
}
