/*
 * Parses INI-style text in two ways. The static CheckIniFileRight checks the format line by line
 * and returns the parsed entries in order: IniSections for headers, IniIdles for key=value pairs
 * and the shared IniNull for blank lines, with any errors as text. The constructors instead load a
 * path, stream or reader through InitFile into a map from section name to KeyValueDic, and they
 * keep the section names in order in Sections. The accessors then read from that map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

namespace CaltaFen.ROL.UI.Common.Mapping.Tool 
{
	internal class IniSections //具体还可以为Section创建一系列方法
	{
		public IniSections(string section)
		{
			this.Section = section;
		}
		public string Section
		{
			get;
			private set;
		}
	}

	internal class IniIdles //具体还可以为每个Key-Value创建一系列方法
	{
		public IniIdles(string key, string value) 
		{
			this.Key = key;
			this.Value = value;
		}
		public string Key 
		{
			get;
			private set;
		}
		public string Value 
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// One shared instance stands for every blank line, keeping entry positions aligned with line
	/// numbers.
	/// </summary>
	internal class IniNull
	{
		public IniNull() { }

		public readonly static IniNull iniNull = new IniNull();
	}

    public class IniReader
	{
		public IniReader(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				// An empty path raises NullReferenceException, not ArgumentException.
				throw new NullReferenceException("传入的路径为空");
			}
			if (!File.Exists(path))
			{
				throw new FileNotFoundException();
			}
			//读取ini文件
			using (var reader = new StreamReader(path)) 
			{
				this.InitFile(reader);				
			}
		}

        /// <summary>
        /// 检测整个Ini文件是否合法、注意：只包含格式上的检测(例如Section是否有重复，Key和Value是否重复，无法检测语义上错误)
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool CheckIniFileRight(string filePath,out string errorMsg,out List<object> eachLine) 
		{
			if (!File.Exists(filePath))
			{
				errorMsg = "文件" + filePath + "不存在";
                eachLine = new List<object>(0);
				return false;
			}
            using (StreamReader reader = new StreamReader(filePath))
            {
                return IniReader.CheckIniFileRight(reader, out errorMsg,out eachLine);
            }   
		}

	    public static bool CheckIniFileRight(StreamReader reader, out string errorMsg, out List<object> eachLine)
	    {
			StringBuilder strContent = new StringBuilder(200); 
		    // Moves the underlying stream back to its start, so the stream must support seeking.
		    reader.BaseStream.Seek(0, SeekOrigin.Begin); //重置指针
		    string strLine = reader.ReadLine(); //按行进行读取
		    char[] sp = "=".ToCharArray();
			eachLine = new List<object>();
			int row = 1;
			// A header must be a whole line of word characters in brackets: "[Period]" matches,
			// but "[a b]" does not and, having no '=', is reported as an error.
			Regex reg = new Regex(@"^\[\w+\]$");
		    while (strLine != null) {
			    strLine = strLine.Trim();
			    strLine = strLine.Trim('\0');
			    if (!string.IsNullOrEmpty(strLine)) 
				{
					if (reg.IsMatch(strLine))
					{
						//对应是标题的情况
						eachLine.Add(new IniSections(strLine.Substring(1, strLine.Length - 2)));
					}
					else if (strLine.IndexOf(sp[0]) != -1)
					{
						// Parts are not trimmed here. "a=b=c" gives three parts and is reported,
						// while "a=" is accepted with an empty value.
						string[] typeArray = strLine.Split(sp);
						if (typeArray.Length == 2)
						{
							eachLine.Add(new IniIdles(typeArray[0], typeArray[1]));
						}
						else 
						{
							strContent.AppendFormat("第{0}行有误，格式不正确",row).AppendLine();
						}
					}
					else 
					{
						strContent.AppendFormat("第{0}行有误，格式不正确", row).AppendLine();
					}
			    }
				else 
				{
					// This keeps each entry's index plus one equal to its line number, which
					// CheckIni relies on for its row numbers.
					eachLine.Add(IniNull.iniNull);
				}
			    strLine = reader.ReadLine();
				row++;
		    }
		    // Errors do not stop the loop, so every bad line is reported together, and eachLine
		    // still holds the entries that parsed.
		    if (strContent.Length != 0) 
			{
				errorMsg = strContent.ToString();
				return false;
			}
			errorMsg = string.Empty;
			return true;
	    }

		private void InitFile(StreamReader reader) 
		{
			// row counts from 0 here, so the line numbers in errorInfo are zero-based.
			int row = 0;
			_values = new Dictionary<string, KeyValueDic>();
			Sections = new List<string>();			
			reader.BaseStream.Seek(0, SeekOrigin.Begin); //重置指针
			string strLine = reader.ReadLine(); //按行进行读取
			string strTrim = string.Empty;
			char[] sp = "=".ToCharArray();
			while (strLine != null)
			{
				strLine = strLine.Trim();
				strLine = strLine.Trim('\0');
				if (!string.IsNullOrEmpty(strLine))
				{
					// Any bracketed line counts as a header here, unlike the stricter pattern in
					// CheckIniFileRight; a repeated header throws FileLoadException.
					if (strLine[0] == '[' && strLine[strLine.Length - 1] == ']')
					{
						//section 获取
						strTrim = strLine.Substring(1, strLine.Length - 2);
						if (!_values.ContainsKey(strTrim))
						{
							_values.Add(strTrim, new KeyValueDic());
							this.Sections.Add(strTrim);
						}
						else
						{
							throw new FileLoadException("Ini文件格式有误，存在Section重复情况");
						}

					}
					else
					{
						string[] typeArray = strLine.Split(sp);
						if (typeArray.Length == 2)
						{
							string key = typeArray[0].Trim();
							string value = typeArray[1].Trim();
							// A pair that comes before any section header gets the empty string as
							// its section, which is added to _values on first use.
							KeyValueDic dic;
							if (!this._values.TryGetValue(strTrim, out dic))
							{
								dic = new KeyValueDic();
								this._values.Add(strTrim, dic);
							}
							// Passing false keeps pairs with empty values. A repeated key in the
							// same section overwrites the earlier value.
							dic.SetMappingValue(key, value,false);
						}
						else
						{
							// Malformed pairs are collected in errorInfo instead of throwing, so
							// loading goes on.
							errorInfo.Append("第").Append(row).Append("行有误：").Append(strLine).AppendLine();
						}
					}
				}
				strLine = reader.ReadLine();
				row++;
			}
		}

		/// <summary>
		/// Field initializers run before any constructor body, so errorInfo already exists when a
		/// constructor calls InitFile.
		/// </summary>
		public StringBuilder errorInfo = new StringBuilder(255);

		public IniReader(Stream stream) 
		{
			if (stream == null) 
			{
				throw new ArgumentNullException("stream");
			}
			var reader = new StreamReader(stream);
			this.InitFile(reader);
		}

		public IniReader(StreamReader streamReader) 
		{
			if (streamReader == null) 
			{
				throw new ArgumentNullException("streamReader");
			}
			this.InitFile(streamReader);
		}


		#region 一些数据存取方法

		/// <summary>
		/// 得到所有的标题
		/// </summary>
		/// <returns></returns>
		public IList<string> GetAllSections() 
		{
			// Returns the live Sections list, not a copy.
			return Sections;
		}
        /// <summary>
        /// 得到不同行的值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
		public string GetValue(string section, string key)
		{
			KeyValueDic dic = null;
			if (_values.TryGetValue(section, out dic))
			{
				return dic.GetMappingValue(key);
			}
			// An unknown section gives an empty string, but an unknown key in a known section
			// gives null from KeyValueDic.GetMappingValue.
			return string.Empty;
		}

        /// <summary>
        /// 得到这一块的所有的值
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
		public List<KeyValue> GetSectionValues(string section)
		{
			List<KeyValue> listKeyValue = new List<KeyValue>();
			KeyValueDic dic = null;
			if (_values.TryGetValue(section, out dic))
			{
				// Keys come back in the order they were first added.
				IList<string> keys = dic.GetAllKeys();
				foreach (string key in keys)
				{
					listKeyValue.Add(new KeyValue(key, dic.GetMappingValue(key)));
				}
			}
			return listKeyValue;
		}

		/// <summary>
		/// 将所有的值返回到
		/// </summary>
		/// <returns></returns>
		public Dictionary<string,KeyValueDic> ReturnAllValues()
		{
			// Returns the internal map itself, so changes to it affect this reader.
			return _values;
		}

		#endregion
		#region Private

		public IList<string> Sections 
		{
			get;
			private set;
		}
		private Dictionary<string, KeyValueDic> _values;

		#endregion
	}
}
