/*
 * Parses lines from a StreamIniBuffer into an ordered list of Section objects. readInfo must run
 * before count or get_Renamed report anything, and each call rebuilds the list from the buffer.
 * Sections with the same name are kept as separate entries and are not merged.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.io.inifile
{
    /// <summary>
    /// 读入内存的 ini 文件：各节（[name]）和节中的项（key=value），按文件中的顺序。
    /// 以 ';' 或 '#' 开头的行是注释；第一个节之前的项不属于任何节，被忽略。
    /// </summary>
    public class BufferIni
    {
        private readonly StreamIniBuffer _buffer;

        private readonly List<Section> _sections = new List<Section>();

        public BufferIni(StreamIniBuffer buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            _buffer = buffer;
        }

        /// <summary>从缓冲读出全部节和项，替换此前读到的内容。</summary>
        public void readInfo()
        {
            // Clearing first means a second call does not add the sections twice.
            _sections.Clear();
            Section current = null;
            foreach (string rawLine in _buffer.lines())
            {
                // Trimming first means indented comments, headers and items are recognized as
                // well.
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                // The name is trimmed, so "[ Main ]" gives "Main" and "[]" gives an empty name. A
                // line that starts with '[' but does not end with ']' is not a header and is
                // treated as a possible item.
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    current = new Section(line.Substring(1, line.Length - 2).Trim());
                    _sections.Add(current);
                    continue;
                }
                int equal = line.IndexOf('=');
                // A line with no '=', or one that starts with '=', has no key and is skipped, as
                // is any item before the first header.
                if (equal <= 0 || current == null)
                {
                    continue;
                }
                // Only the first '=' splits the line, so "a=b=c" gives key "a" and value "b=c";
                // both sides are trimmed, and an empty value such as in "a=" is kept.
                current.add(new Ident(line.Substring(0, equal).Trim(), line.Substring(equal + 1).Trim()));
            }
        }

        /// <summary>节的个数</summary>
        public int count()
        {
            return _sections.Count;
        }

        /// <summary>第 index 节</summary>
        public Section get_Renamed(int index)
        {
            return _sections[index];
        }
    }
}
