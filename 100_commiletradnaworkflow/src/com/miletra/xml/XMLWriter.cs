/*
 * Streams XML text to a byte stream through nested calls of beginNode, optional setAttribute
 * calls, at most one setValue or Content, then endNode. Each piece leaves its markup open, and the
 * next piece begins by writing the '>' that closes it, so the declaration and each start tag are
 * finished by whatever follows. Three lock flags reject calls made out of that order with
 * XMLException, and a tags list serves as the stack of open names. Text collects in a
 * StringBuilder and is encoded and written whenever it passes BufferSize, and once more when the
 * root node closes.
 */
namespace com.miletra.xml
{
	using System;
	using System.Text;
	public class XMLWriter
	{
		/// <summary>
		/// Writes the text inside a CDATA section without escaping, then locks the node as setValue
		/// does, so only endNode may follow.
		/// </summary>
		public virtual string Content
		{
			set
			{
				if (this.valueLock)
				{
					throw new XMLException("节点内容 " + value + " 置于非法位置");
				}
				this.write(">");
				this.write("<![CDATA[");
				this.write(value);
				this.write("]]>");
				this.beginLock = true;
				this.valueLock = true;
				this.attributeLock = true;
				this.sign = true;
			}
		}
		/// <summary>
		/// When true, each start tag goes on its own line, indented two spaces per open level;
		/// beginNode and endNode both read it.
		/// </summary>
		public virtual bool Format
		{
			get
			{
				return this.format;
			}

			set
			{
				this.format = value;
			}
		}
		public virtual string DateFormat
		{
			get
			{
				return this.dateFormat;
			}

			set
			{
				this.dateFormat = value;
			}
		}
		/// <summary>
		/// Measured in characters, not bytes: write flushes once the buffer grows past this.
		/// </summary>
		public virtual int BufferSize
		{
			get
			{
				return this.bufferSize;
			}

			set
			{
				this.bufferSize = value;
			}
		}
		private string version = "1.0";
		private string encoding = "GBK";
		private string dateFormat = "yyyy-MM-dd";
		private string blank = "";
		private bool format = true;
		/// <summary>
		/// True from beginNode until the next endNode, so endNode can tell that the node it closes
		/// had no child closed inside it.
		/// </summary>
		private bool flag = false;
		/// <summary>
		/// True once the open node holds text, which makes endNode write a full closing tag instead
		/// of self-closing.
		/// </summary>
		private bool sign = false;
		/// <summary>
		/// beginLock blocks a child after text, attributeLock blocks attributes once text or a
		/// closed child follows the start tag, and valueLock blocks text outside an open start tag
		/// or a second time.
		/// </summary>
		private bool beginLock = false;
		private bool attributeLock = true;
		private bool valueLock = true;
		private System.IO.Stream out_Renamed = null;
		/// <summary>
		/// Names of open elements, pushed by beginNode and popped by endNode.
		/// </summary>
		private System.Collections.ArrayList tags = new System.Collections.ArrayList();
		private int bufferSize = 4096;
		private System.Text.StringBuilder stringBuffer = new System.Text.StringBuilder();
		public XMLWriter(System.IO.Stream out_Renamed)
		{
			this.out_Renamed = out_Renamed;
			this.init();
		}
		public XMLWriter(System.IO.Stream out_Renamed, string encoding)
		{
			this.out_Renamed = out_Renamed;
			this.encoding = encoding;
			this.init();
		}
		public XMLWriter(System.IO.Stream out_Renamed, string encoding, string version)
		{
			this.out_Renamed = out_Renamed;
			this.encoding = encoding;
			this.version = version;
			this.init();
		}
		/// <summary>
		/// Leaves the declaration without its closing '&gt;', which the first beginNode supplies.
		/// </summary>
		private void init()
		{
			this.write("<?xml version=\"");
			this.write(this.version);
			this.write("\" encoding=\"");
			this.write(this.encoding);
			this.write("\"?");
		}
		public virtual void  beginNode(string name)
		{
			if (beginLock)
			{
				throw new XMLException("开始节点<" + name + ">置于非法位置");
			}
			if (format)
			{
				// The leading '>' closes whatever is still open: the declaration or the parent's
				// start tag.
				write(">\n");
				write(blank);
				write("<");
				write(name);
				blank += "  ";
			}
			else
			{
				write("><");
				write(name);
			}
			// A new node accepts attributes, text or children, and counts as childless and empty
			// until something changes that.
			valueLock = false;
			attributeLock = false;
			flag = true;
			sign = false;
			tags.Add(name);
		}
		public virtual void  setAttribute(string name)
		{
			setAttribute(name, "");
		}
		public virtual void  setAttribute(string name, int value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, sbyte value_Renamed)
		{
			setAttribute(name, System.Convert.ToString((byte) value_Renamed));
		}
		public virtual void  setAttribute(string name, short value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, long value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, float value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, double value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, char value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, bool value_Renamed)
		{
			setAttribute(name, System.Convert.ToString(value_Renamed));
		}
		public virtual void  setAttribute(string name, ref DateTime value_Renamed)
		{
			setAttribute(name, value_Renamed.ToString(dateFormat));
		}
		public virtual void  setAttribute(string name, System.Object value_Renamed)
		{
			setAttribute(name, value_Renamed.ToString());
		}
		public virtual void  setAttribute(string name, string value_Renamed)
		{
			if (attributeLock)
			{
				throw new XMLException("节点属性 " + name + "=\"" + value_Renamed + "\" 置于非法位置");
			}
			write(" ");
			write(name);
			write("=\"");
			writeXml(value_Renamed);
			write("\"");
			// After an attribute the node stays open for more attributes, text or children.
			beginLock = false;
			valueLock = false;
		}
		public virtual void  setValue()
		{
			setValue("");
		}
		public virtual void  setValue(int value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(sbyte value_Renamed)
		{
			setValue(System.Convert.ToString((byte) value_Renamed));
		}
		public virtual void  setValue(short value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(long value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(float value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(double value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(char value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(bool value_Renamed)
		{
			setValue(System.Convert.ToString(value_Renamed));
		}
		public virtual void  setValue(DateTime value_Renamed)
		{
			setValue(value_Renamed.ToString(dateFormat));
		}
		public virtual void  setValue(System.Object value_Renamed)
		{
			setValue(value_Renamed.ToString());
		}
		public virtual void  setValue(string value_Renamed)
		{
			if (valueLock)
			{
				throw new XMLException("节点内容 " + value_Renamed + " 置于非法位置");
			}
			write(">");
			writeXml(value_Renamed);
			// After text only endNode is allowed, so an element never mixes text with child
			// elements.
			beginLock = true;
			valueLock = true;
			attributeLock = true;
			sign = true;
		}
		public virtual void  writeContentNode(string name, string content)
		{
			beginNode(name);
			Content = content;
			endNode();
		}
		public virtual void  endNode()
		{
			if (tags.Count == 0)
			{
				throw new XMLException("此结束节点位置不合法，其对应匹配的开始结点未创建");
			}
			if (format)
			{
				blank = blank.Substring(0, (blank.Length - 2) - (0));
			}
			// Example with Format on: beginNode("a"), setAttribute("x","1"), endNode() appends
			// '>', a newline and <a x="1", then '/', then the final '>' from writeEnd, giving <a
			// x="1"/>.
			string tag = (string) SupportClass.StackSupport.Pop(tags);
			// With flag still set, no child closed inside this node, so it ends inline: '</tag'
			// after text, or '/' to make the open start tag self-closing; otherwise the closing
			// tag goes on its own indented line.
			if (flag)
			{
				if (sign)
				{
					write("</");
					write(tag);
				}
				else
				{
					write("/");
				}
			}
			else
			{
				write(">\n");
				write(blank);
				write("</");
				write(tag);
			}
			
			// Closing the root writes the last '>' and flushes, so the stream holds the whole
			// document only after the root closes or flush is called.
			if (tags.Count == 0)
			{
				writeEnd(">");
			}
			// The parent may now take another child but no more attributes or text.
			flag = false;
			valueLock = true;
			beginLock = false;
			attributeLock = true;
		}
		/// <summary>
		/// Produces a self-closing element, because endNode sees flag set and sign clear.
		/// </summary>
		public virtual void  writeNode(string name)
		{
			beginNode(name);
			endNode();
		}
		public virtual void  writeNode(string name, string value_Renamed)
		{
			beginNode(name);
			setValue(value_Renamed);
			endNode();
		}
		private void  write(string str)
		{
			if (null == str)
			{
				throw new XMLException("不允许在XML中写入NULL值");
			}
			stringBuffer.Append(str);
			// The check runs after appending, so one flush can carry slightly more than BufferSize
			// characters.
			if (stringBuffer.Length > bufferSize)
			{
				flush();
			}
		}
		private void  writeXml(string str)
		{
			int i;
			if (null == str)
			{
				throw new XMLException("不允许在XML中写入NULL值");
			}
			
			// Replaces the five XML special characters with entities and passes every other
			// character to write one at a time.
			for (i = 0; i < str.Length; )
			{
				if (str[i] == '\"')
				{
					write("&quot;");
				}
				else if (str[i] == '\'')
				{
					write("&apos;");
				}
				else if (str[i] == '&')
				{
					write("&amp;");
				}
				else if (str[i] == '<')
				{
					write("&lt;");
				}
				else if (str[i] == '>')
				{
					write("&gt;");
				}
				else
				{
					write(str.Substring(i, (i + 1) - (i)));
				}
				i++;
			}
		}
		/// <summary>
		/// Skips the null check and flushes whatever the buffer size.
		/// </summary>
		private void  writeEnd(string str)
		{
			stringBuffer.Append(str);
			this.flush();
		}
		public virtual void  flush()
		{
			try
			{
				// The encoding name written in the declaration also selects the Encoding, so the
				// bytes match what the document declares.
				sbyte[] bytes = SupportClass.ToSByteArray(System.Text.Encoding.GetEncoding(encoding).GetBytes(stringBuffer.ToString()));
				out_Renamed.Write((System.Byte[]) (SupportClass.ToByteArray(bytes)), 0, bytes.Length);
				// The buffer is cleared only after a successful write; an IOException is rethrown
				// as XMLException and the text stays buffered.
				stringBuffer.Remove(0, stringBuffer.Length);
			}
			catch (System.IO.IOException ex)
			{
				throw new XMLException(ex);
			}
		}
	}
}
