/*
 * Looks up an option's stored value by code and group through the current context's DAO. If no
 * value is stored, it falls back to the default of a SystemOptionAttribute found by reflection
 * over this assembly's fields and properties. The result is converted to the requested type.
 * Declared attributes are collected once, lazily under a lock, and kept for the process's
 * lifetime, while stored values are read from the database on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// Reads system options. A value stands in the SYS_OPTION table, under its code (S_CODE) and
    /// group (S_GROUP); while the table holds none, the default of the option's
    /// SystemOptionAttribute is used.
    /// </summary>
    public static class SystemOptionManager
    {
        /// <summary>
        /// Guards the lazy, one-time fill of _declared.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Null until DeclaredOptions is first read, then never reset.
        /// </summary>
        private static Dictionary<string, SystemOptionAttribute> _declared;

        /// <summary>The key of an option: "code|group".</summary>
        public static string GetKey(string code, string group)
        {
            // For example, code "Theme" in group "UI" gives "Theme|UI".
            return code + "|" + group;
        }

        /// <summary>The value of the option code in group, as T.</summary>
        public static T GetSystemOptionValue<T>(string code, string group)
        {
            // A stored value always wins. Only null or DBNull falls back to the declared default,
            // so a stored empty string is converted instead: it gives "" for string and default(T)
            // otherwise.
            object value = ReadValue(code, group);
            if (value == null)
            {
                SystemOptionAttribute option = GetDeclaredOption(code, group);
                // With no stored value and no declared option, the result is default(T).
                value = option == null ? null : option.DefaultValue;
            }
            return ConvertValue<T>(value);
        }

        /// <summary>
        /// The value of the option code in group for the task taskId. The tree holds no table of
        /// values per task, so this is the option's value.
        /// </summary>
        public static T GetSystemOptionValue<T>(string code, string group, string taskId)
        {
            return GetSystemOptionValue<T>(code, group);
        }

        /// <summary>The option declared by a SystemOptionAttribute under code and group, or null.</summary>
        public static SystemOptionAttribute GetDeclaredOption(string code, string group)
        {
            SystemOptionAttribute option;
            return DeclaredOptions.TryGetValue(GetKey(code, group), out option) ? option : null;
        }

        private static object ReadValue(string code, string group)
        {
#pragma warning disable 618
            IDao dao = AppUtils.CurrentContext.Dao;
#pragma warning restore 618
            // The provider's parameter prefix, so the parameter names in the SQL text match those
            // created below.
            string token = dao.DatabaseParameterToken;
            string sql = "select " + ParamTableFieldConst.OPTION_VALUE + " from " + ParamTableFieldConst.OPTION
                + " where " + ParamTableFieldConst.OPTION_CODE + " = " + token + "code and "
                + ParamTableFieldConst.OPTION_GROUP + " = " + token + "optgroup";
            // Code and group are bound as parameters rather than spliced into the SQL text.
            object value = dao.ExecuteScalar(sql,
                dao.CreateParameter("code", DbType.String, code),
                dao.CreateParameter("optgroup", DbType.String, group));
            return value == DBNull.Value ? null : value;
        }

        private static T ConvertValue<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            // A value already of type T is returned as is, for example an int read for T = int.
            if (value is T)
            {
                return (T)value;
            }
            // Invariant culture makes text such as "1.5" convert the same way on every machine.
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }
            // Empty text gives default(T) for non-string types instead of failing to parse.
            if (string.IsNullOrEmpty(text))
            {
                return default(T);
            }
            if (typeof(T) == typeof(bool))
            {
                // SYS_OPTION keeps a value as text: "1"/"0" as well as "true"/"false".
                if (text == "1") return (T)(object)true;
                if (text == "0") return (T)(object)false;
                // bool.Parse accepts "true" or "false" in any case; other text throws
                // FormatException.
                return (T)(object)bool.Parse(text);
            }
            // Text that cannot convert throws; for example "30" becomes 30 for T = int.
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, SystemOptionAttribute> DeclaredOptions
        {
            get
            {
                lock (_lock)
                {
                    if (_declared == null)
                    {
                        // Only this assembly is scanned, so options declared elsewhere have no
                        // default here.
                        _declared = CollectDeclaredOptions(typeof(SystemOptionManager).Assembly);
                    }
                    return _declared;
                }
            }
        }

        private static Dictionary<string, SystemOptionAttribute> CollectDeclaredOptions(Assembly assembly)
        {
            var result = new Dictionary<string, SystemOptionAttribute>();
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the array holds nulls for them; the loop skips
                // those.
                types = e.Types;
            }
            // DeclaredOnly with both Static and Instance, public and non-public, checks each
            // member once on the type that declares it.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static
                                       | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (Type type in types)
            {
                if (type == null) continue;
                MemberInfo[] members;
                try
                {
                    members = type.GetMembers(flags);
                }
                catch (TypeLoadException)
                {
                    continue;
                }
                foreach (MemberInfo member in members)
                {
                    if (member.MemberType != MemberTypes.Property && member.MemberType != MemberTypes.Field) continue;
                    foreach (SystemOptionAttribute option in member.GetCustomAttributes(typeof(SystemOptionAttribute), false))
                    {
                        string key = GetKey(option.Code, option.Group);
                        // The first attribute found for a key wins and later duplicates are
                        // ignored; which one is first follows reflection order.
                        if (!result.ContainsKey(key))
                        {
                            result.Add(key, option);
                        }
                    }
                }
            }
            return result;
        }
    }
}
