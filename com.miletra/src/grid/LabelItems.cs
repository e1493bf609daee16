/*
 * Keeps label items in insertion order and converts them to and from a big-endian stream through
 * JavaWriter and JavaReader. The format has no field tags, so saveToStream and loadFromStream must
 * handle fields in exactly the same order, and a change to one needs the same change to the other
 * or saved data will be misread. Both leave the caller's stream open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using com.miletra.io;

namespace com.miletra.grid
{
    /// <summary>
    /// 打印标签的列表，可写入与读回流（标签个数，再逐个写名称、表达式、位置、打印范围与字体）。
    /// </summary>
    [Serializable]
    public class LabelItems
    {
        private readonly List<LabelItem> _items = new List<LabelItem>();

        public int size()
        {
            return _items.Count;
        }

        public LabelItem get_Renamed(int index)
        {
            return _items[index];
        }

        public void add(LabelItem item)
        {
            _items.Add(item);
        }

        public void add(int index, LabelItem item)
        {
            _items.Insert(index, item);
        }

        public void remove(int index)
        {
            _items.RemoveAt(index);
        }

        public void clear()
        {
            _items.Clear();
        }

        /// <summary>读回 <see cref="saveToStream"/> 写出的标签，替换列表中原有的标签。</summary>
        public void loadFromStream(Stream stream)
        {
            // The list is cleared before reading, so if the stream ends early the StreamException
            // leaves only the items read so far in the list.
            _items.Clear();
            // leaveOpen is true, so disposing the reader does not close the caller's stream.
            using (JavaReader reader = new JavaReader(stream, Encoding.UTF8, true))
            {
                // The count is the big-endian Int32 written first by saveToStream; a negative
                // count skips the loop and leaves the list empty.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    LabelItem item = new LabelItem();
                    // Strings come back as written, so a null Name or Expression saved as length
                    // -1 is read back as null, not as the empty string the constructor sets.
                    item.Name = reader.ReadString();
                    item.Expression = reader.ReadString();
                    item.Position = reader.ReadInt32();
                    item.PrintScope = reader.ReadInt32();
                    Font font = new Font();
                    font.Name = reader.ReadString();
                    font.Size = reader.ReadInt32();
                    font.Bold = reader.ReadBoolean();
                    font.Italic = reader.ReadBoolean();
                    font.Underline = reader.ReadBoolean();
                    font.Strikeout = reader.ReadBoolean();
                    font.Color = reader.ReadInt32();
                    item.Font = font;
                    _items.Add(item);
                }
            }
        }

        public void saveToStream(Stream stream)
        {
            // Disposing the writer at the end of the using block flushes it; the stream itself
            // stays open because leaveOpen is true.
            using (JavaWriter writer = new JavaWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(_items.Count);
                foreach (LabelItem item in _items)
                {
                    writer.Write(item.Name);
                    writer.Write(item.Expression);
                    writer.Write(item.Position);
                    writer.Write(item.PrintScope);
                    // A label without a font is written as a default Font, so after a round trip
                    // every loaded label has a Font object.
                    Font font = item.Font ?? new Font();
                    writer.Write(font.Name);
                    writer.Write(font.Size);
                    writer.Write(font.Bold);
                    writer.Write(font.Italic);
                    writer.Write(font.Underline);
                    writer.Write(font.Strikeout);
                    writer.Write(font.Color);
                }
            }
        }
    }
}
