/*
 * Holds one named ini section and its entries in file order. Entries can only be appended from
 * inside the assembly through add, which keeps them in insertion order and allows duplicate names.
 * Lookups by name scan backwards, so the entry appended last wins. readString builds on find and
 * falls back to the caller's default when nothing matches.
 */
using System.Collections.Generic;

namespace com.miletra.io.inifile
{
    /// <summary>
    /// ini 文件中的一节（[name]）及其各项，按文件中的顺序。
    /// </summary>
    public class Section
    {
        private readonly string _name;

        /// <summary>
        /// Kept in the order entries were added; duplicate names are kept, not merged.
        /// </summary>
        private readonly List<Ident> _idents = new List<Ident>();

        public Section(string name)
        {
            _name = name;
        }

        public string name()
        {
            return _name;
        }

        /// <summary>项的个数</summary>
        public int count()
        {
            return _idents.Count;
        }

        /// <summary>第 index 项</summary>
        public Ident get_Renamed(int index)
        {
            return _idents[index];
        }

        /// <summary>名为 identName 的项（同名的取最后一项），没有时为 null。</summary>
        public Ident find(string identName)
        {
            // Scanning from the end makes a later duplicate hide an earlier one, e.g. a=1 then a=2
            // gives a=2; the comparison is ordinal and case-sensitive.
            for (int i = _idents.Count - 1; i >= 0; i--)
            {
                if (_idents[i].name == identName)
                {
                    return _idents[i];
                }
            }
            return null;
        }

        /// <summary>名为 identName 的项的值；没有这一项时返回 defaultValue。</summary>
        public string readString(string identName, string defaultValue)
        {
            Ident ident = find(identName);
            // An entry present with an empty value returns that empty string, not defaultValue.
            return ident == null ? defaultValue : ident.value;
        }

        /// <summary>
        /// Only internal code can add entries, so callers outside the assembly see the section as
        /// read-only.
        /// </summary>
        internal void add(Ident ident)
        {
            _idents.Add(ident);
        }
    }
}
