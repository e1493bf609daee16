/*
 * Keeps an .ini file in memory as an ordered list of sections, each an ordered list of ident and
 * value pairs, so the file is written back in the order it was read. The constructor parses the
 * file if it exists. Reads find sections and idents by a case-insensitive linear search. Each
 * write updates or appends a pair and then rewrites the whole file through UpdateFile. Comments,
 * blank lines, lines before the first section and lines without '=' are dropped on load, so the
 * next write loses them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace CaltaFen.JavaLib.text
{
    /// <summary>
    /// An .ini file: [Section] headers and Ident=Value lines. The file is read when the object
    /// is made; every write goes to the file at once, and UpdateFile writes it again.
    /// Section and ident names are compared without regard to case, as the Windows profile API does.
    /// </summary>
    public class IniFiles : IDisposable
    {
        private readonly string _fileName;
        /// <summary>
        /// A list rather than a dictionary keeps file order and allows case-insensitive matching;
        /// every lookup walks it from the start.
        /// </summary>
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> _sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniFiles(string fileName)
        {
            _fileName = fileName;
            // A missing file just starts empty; the first write creates it.
            if (File.Exists(fileName))
            {
                List<KeyValuePair<string, string>> current = null;
                foreach (string rawLine in File.ReadAllLines(fileName, Encoding.Default))
                {
                    string line = rawLine.Trim();
                    // Only ';' marks a comment, and only as the first character after trimming.
                    if (line.Length == 0 || line[0] == ';')
                    {
                        continue;
                    }
                    // "[ Main ]" becomes section "Main"; a header seen twice reuses the first
                    // section, so the idents of both merge.
                    if (line[0] == '[' && line[line.Length - 1] == ']')
                    {
                        current = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                        continue;
                    }
                    // Pairs before any section header have no section to go in and are skipped.
                    if (current == null)
                    {
                        continue;
                    }
                    int pos = line.IndexOf('=');
                    if (pos < 0)
                    {
                        continue;
                    }
                    // Splits at the first '=', so "Path=a=b" gives ident "Path" and value "a=b";
                    // both sides are trimmed.
                    string ident = line.Substring(0, pos).Trim();
                    int index = IndexOfIdent(current, ident);
                    if (index < 0)
                    {
                        // The first of two equal idents wins, as in the profile API.
                        current.Add(new KeyValuePair<string, string>(ident, line.Substring(pos + 1).Trim()));
                    }
                }
            }
        }

        public string ReadString(string section, string ident, string defaultValue)
        {
            List<KeyValuePair<string, string>> values = GetSection(section, false);
            if (values != null)
            {
                int index = IndexOfIdent(values, ident);
                if (index >= 0)
                {
                    return values[index].Value;
                }
            }
            // A missing section or ident returns defaultValue; an ident present with an empty
            // value returns the empty string, not the default.
            return defaultValue;
        }

        public int ReadInteger(string section, string ident, int defaultValue)
        {
            string value = ReadString(section, ident, string.Empty);
            int result;
            // A missing or empty value, or anything int.TryParse rejects, gives defaultValue.
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        public bool ReadBool(string section, string ident, bool defaultValue)
        {
            // 0 reads as false and any other integer as true; a missing or non-numeric value,
            // "true" included, falls back to defaultValue passed on as 1 or 0.
            return ReadInteger(section, ident, defaultValue ? 1 : 0) != 0;
        }

        public void WriteString(string section, string ident, string value)
        {
            // A section that isn't there is created at the end.
            List<KeyValuePair<string, string>> values = GetSection(section, true);
            int index = IndexOfIdent(values, ident);
            // Null is stored as empty; when an ident is replaced, the spelling given here takes
            // the place of the old one.
            var pair = new KeyValuePair<string, string>(ident, value ?? string.Empty);
            if (index >= 0)
            {
                values[index] = pair;
            }
            else
            {
                values.Add(pair);
            }
            // Every write rewrites the whole file, so a run of writes costs one full write each.
            UpdateFile();
        }

        public void WriteInteger(string section, string ident, int value)
        {
            WriteString(section, ident, value.ToString());
        }

        /// <summary>Fills strings with the names of all sections, in file order.</summary>
        public void ReadSections(StringCollection strings)
        {
            // The collection is cleared first, so it ends up holding only this file's section
            // names.
            strings.Clear();
            foreach (var section in _sections)
            {
                strings.Add(section.Key);
            }
        }

        /// <summary>Fills strings with the idents of one section.</summary>
        public void ReadSection(string section, StringCollection strings)
        {
            strings.Clear();
            List<KeyValuePair<string, string>> values = GetSection(section, false);
            if (values != null)
            {
                foreach (var pair in values)
                {
                    strings.Add(pair.Key);
                }
            }
        }

        /// <summary>Fills values with the ident=value pairs of one section.</summary>
        public void ReadSectionValues(string section, NameValueCollection values)
        {
            values.Clear();
            List<KeyValuePair<string, string>> pairs = GetSection(section, false);
            if (pairs != null)
            {
                foreach (var pair in pairs)
                {
                    // Idents in a section are unique ignoring case, so each one lands in the
                    // collection once.
                    values.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>Writes the sections to the file.</summary>
        public void UpdateFile()
        {
            var text = new StringBuilder();
            foreach (var section in _sections)
            {
                // Every section gets its header and a closing blank line; a section without pairs
                // stays in the file as a bare header.
                text.Append('[').Append(section.Key).Append(']').AppendLine();
                foreach (var pair in section.Value)
                {
                    text.Append(pair.Key).Append('=').Append(pair.Value).AppendLine();
                }
                text.AppendLine();
            }
            // The file is overwritten in full; if that throws, for example IOException or
            // UnauthorizedAccessException, the in-memory change made by the calling write stays.
            File.WriteAllText(_fileName, text.ToString(), Encoding.Default);
        }

        /// <summary>Holds no open file: every write has reached the file already.</summary>
        public void Dispose()
        {
        }

        private List<KeyValuePair<string, string>> GetSection(string section, bool create)
        {
            foreach (var pair in _sections)
            {
                // Ordinal ignore-case comparison, so "MAIN" and "main" are the same section.
                if (string.Equals(pair.Key, section, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            if (!create)
            {
                return null;
            }
            var values = new List<KeyValuePair<string, string>>();
            // New sections go at the end and keep the caller's spelling.
            _sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(section, values));
            return values;
        }

        private static int IndexOfIdent(List<KeyValuePair<string, string>> values, string ident)
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (string.Equals(values[i].Key, ident, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
