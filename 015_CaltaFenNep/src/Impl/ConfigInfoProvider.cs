/*
 * Reads the nepSettings element of a nep.config file next to the application once, when the
 * singleton is first used, and exposes its log, async and data-access sections as read-only
 * objects. ParseConfig finds the file and passes each nepSettings node to Config, which builds one
 * immutable object per recognised child section. Each section class parses its own node and falls
 * back to defaults for missing or invalid values. A section that was absent, or every section if
 * loading failed, is served from that class's static DefaultValue, so the properties never return
 * null. Print writes the effective values as an indented tree.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;
using CaltaFen.Nep.Async;
using CaltaFen.Nep.Async.Impl;
using CaltaFen.Nep.DA;

namespace CaltaFen.Nep.Impl
{
	/// <summary>
	///     配置信息提供者
	/// </summary>
	internal sealed class ConfigInfoProvider : IConfigInfoProvider
	{
		/// <summary>
		/// TabWidth is the four-space indent that the Write methods and Print add for each nesting
		/// level.
		/// </summary>
		private const string
			ConfigFileName = "nep.config",
			TabWidth = "    ";

		/// <summary>
		/// Every section class implements this so Print can walk the tree: each writer emits its
		/// own name at linePrefix and its values one indent deeper.
		/// </summary>
		internal interface IWritable
		{
			/// <summary>
			/// 精确输出
			/// </summary>
			/// <param name="textWriter"></param>
			/// <param name="linePrefix">前缀字符串</param>
			void Write(TextWriter textWriter, string linePrefix);
		}

		private sealed class LogConfigInfoImpl : ILogConfigInfo, IWritable
		{
			private readonly bool _enabled;
			/// <summary>
			/// This value is kept when the section or its location entry is missing or blank.
			/// </summary>
			private readonly string _location = "log";	// 日志目录，相对于应用目录

			internal LogConfigInfoImpl(XmlNode logSection)
			{
				if (logSection != null)
				{
					var section = new NameValueSectionHandler();
					// NameValueSectionHandler turns the section's add entries into key/value
					// pairs, so settings are read by key instead of by walking child nodes.
					var nameValues = (NameValueCollection) section.Create(null, null, logSection);

					// 解释
					var value = nameValues["enabled"];
					bool b;
					// A missing or unparsable value such as "yes" leaves logging disabled;
					// bool.TryParse accepts "true" or "false" in any letter case.
					if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out b))
					{
						_enabled = b;
					}

					// 解释
					value = nameValues["location"];
					if (value != null)
					{
						// A whitespace-only location trims to empty and is ignored, so the "log"
						// default stays.
						value = value.Trim();
						if (value.Length > 0)
						{
							_location = value;
						}
					}
				}
			}

			public string Location
			{
				get { return _location; }
			}

			public bool Enabled
			{
				get { return _enabled; }
			}

			public void Write(TextWriter textWriter, string linePrefix)
			{
				if (textWriter == null)
				{
					throw new ArgumentNullException("textWriter");
				}

				if (linePrefix == null)
				{
					linePrefix = string.Empty;
				}

				textWriter.Write(linePrefix);
				textWriter.WriteLine("logSection");

				linePrefix += TabWidth;
				textWriter.Write(linePrefix);
				textWriter.Write("enabled : ");
				textWriter.WriteLine(_enabled);
				textWriter.Write(linePrefix);
				textWriter.Write("location : ");
				textWriter.WriteLine(_location);
			}

			/// <summary>
			/// It is built from a null node, so it holds only the field defaults, and it is shared
			/// by every caller that has no logSection.
			/// </summary>
			internal static readonly LogConfigInfoImpl DefaultValue = new LogConfigInfoImpl(null);
		}

		private sealed class AsyncConfigInfoImpl : IAsyncConfigInfo, IWritable
		{
			private readonly int _maxThreadCount = WorkManager.DefaultMaxThreadCount;	// 工作管理器的最大线程数，须大于 0
			private readonly int _minIdleThreadCount = 2;					// 工作管理器的最小空闲线程数，负值按 0 处理
			/// <summary>
			/// The default of 60 * 60 * 1000 is 3,600,000 ms, which is one hour.
			/// </summary>
			private readonly int _maxIdleMilliseconds = 60 * 60 * 1000;		// 工作线程的最大空闲时间（毫秒），负值按 -1 处理

			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="asyncSection"></param>
			internal AsyncConfigInfoImpl(XmlNode asyncSection)
			{
				if (asyncSection != null)
				{
					var section = new NameValueSectionHandler();
					var nameValues = (NameValueCollection)section.Create(null, null, asyncSection);

					// 解释
					var value = nameValues["maxThreadCount"];
					int nValue;
					if (!string.IsNullOrEmpty(value) && int.TryParse(value, out nValue))
					{
						// Zero or negative counts are ignored, so "0" keeps
						// WorkManager.DefaultMaxThreadCount.
						if (nValue > 0)
						{
							_maxThreadCount = nValue;
						}
					}

					// 解释
					value = nameValues["minIdleThreadCount"];
					if (!string.IsNullOrEmpty(value) && int.TryParse(value, out nValue))
					{
						// Negative values are clamped instead of ignored, so "-3" becomes 0.
						_minIdleThreadCount = nValue < 0 ? 0 : nValue;
					}

					// 解释
					value = nameValues["maxIdleMilliseconds"];
					if (!string.IsNullOrEmpty(value) && int.TryParse(value, out nValue))
					{
						// Any negative value becomes -1, so "-500" and "-1" give the same result.
						_maxIdleMilliseconds = nValue < 0 ? -1 : nValue;
					}
				}
			}

			public int MaxThreadCount
			{
				get { return _maxThreadCount; }
			}

			public int MinIdleThreadCount
			{
				get { return _minIdleThreadCount; }
			}

			public int MaxIdleMilliseconds
			{
				get { return _maxIdleMilliseconds; }
			}

			public void Write(TextWriter textWriter, string linePrefix)
			{
				if (textWriter == null)
				{
					throw new ArgumentNullException("textWriter");
				}

				if (linePrefix == null)
				{
					linePrefix = string.Empty;
				}

				textWriter.Write(linePrefix);
				textWriter.WriteLine("asyncSection");

				linePrefix += TabWidth;
				textWriter.Write(linePrefix);
				textWriter.Write("maxThreadCount : ");
				textWriter.WriteLine(_maxThreadCount);
				textWriter.Write(linePrefix);
				textWriter.Write("minIdleThreadCount : ");
				textWriter.WriteLine(_minIdleThreadCount);
				textWriter.Write(linePrefix);
				textWriter.Write("maxIdleMilliseconds : ");
				textWriter.WriteLine(_maxIdleMilliseconds);
			}

			internal static readonly AsyncConfigInfoImpl DefaultValue = new AsyncConfigInfoImpl(null);
		}

		private sealed class DaConfigInfoImpl : IDaConfigInfo, IWritable
		{
			/// <summary>
			/// This starts as the shared log defaults and is separate from the top-level logSection
			/// under nepSettings.
			/// </summary>
			private readonly LogConfigInfoImpl _logConfigInfo = LogConfigInfoImpl.DefaultValue;

			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="daSettings"></param>
			internal DaConfigInfoImpl(XmlNode daSettings)
			{
				if (daSettings != null)
				{
					foreach (XmlNode node in daSettings.ChildNodes)
					{
						// Only the first logSection child counts; the break skips any later ones.
						if (node.LocalName == "logSection")
						{
							_logConfigInfo = new LogConfigInfoImpl(node);
							break;
						}
					}
				}
			}

			public ILogConfigInfo LogConfigInfo
			{
				get { return _logConfigInfo; }
			}

			public void Write(TextWriter textWriter, string linePrefix)
			{
				if (textWriter == null)
				{
					throw new ArgumentNullException("textWriter");
				}

				if (linePrefix == null)
				{
					linePrefix = string.Empty;
				}

				textWriter.Write(linePrefix);
				textWriter.WriteLine("daSettings");
				linePrefix += TabWidth;
				// The nested log section prints one indent deeper than "daSettings", which puts it
				// two levels below nepSettings in Print.
				_logConfigInfo.Write(textWriter, linePrefix);
			}

			internal static readonly DaConfigInfoImpl DefaultValue = new DaConfigInfoImpl(null);
		}

		/// <summary>
		/// Static initialisation creates this instance, so the config file is parsed once, before
		/// the first access to Instance.
		/// </summary>
		private static readonly ConfigInfoProvider TheOnly = new ConfigInfoProvider();

		/// <summary>
		/// Null means the section was not found or parsing failed; the readers substitute the
		/// DefaultValue.
		/// </summary>
		private volatile LogConfigInfoImpl _logConfigInfo;
		private volatile AsyncConfigInfoImpl _asyncConfigInfo;
		private volatile DaConfigInfoImpl _daConfigInfo;

		/// <summary>
		/// 访问单一实例
		/// </summary>
		internal static ConfigInfoProvider Instance
		{
			get { return TheOnly; }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		private ConfigInfoProvider()
		{
			ParseConfig();
		}

		public IAsyncConfigInfo AsyncConfigInfo
		{
			get { return _asyncConfigInfo ?? AsyncConfigInfoImpl.DefaultValue; }
		}

		public IDaConfigInfo DaConfigInfo
		{
			get { return _daConfigInfo ?? DaConfigInfoImpl.DefaultValue; }
		}

		public ILogConfigInfo LogConfigInfo
		{
			get { return _logConfigInfo ?? LogConfigInfoImpl.DefaultValue; }
		}

		internal void Print(TextWriter textWriter)
		{
			// The output is a tree, for example "nepSettings", then "    logSection", then "
			// enabled : False".
			textWriter.WriteLine("nepSettings");
			(_logConfigInfo ?? LogConfigInfoImpl.DefaultValue).Write(textWriter, TabWidth);
			(_asyncConfigInfo ?? AsyncConfigInfoImpl.DefaultValue).Write(textWriter, TabWidth);
			(_daConfigInfo ?? DaConfigInfoImpl.DefaultValue).Write(textWriter, TabWidth);
		}

		/// <summary>
		/// 分析配置
		/// </summary>
		private void ParseConfig()
		{
			string tempPath = AppUtils.AppPath;
			// A missing or relative application path falls back to the AppDomain base directory,
			// so the file is always looked up under an absolute directory.
			if (string.IsNullOrEmpty(tempPath) || !Path.IsPathRooted(tempPath))
			{
				tempPath = AppDomain.CurrentDomain.BaseDirectory;
			}
			tempPath = Path.Combine(tempPath, ConfigFileName);

			// Any failure, such as a missing file or malformed XML, is swallowed; the fields stay
			// null and every property returns defaults.
			try
			{
				var xmlDocument = new XmlDocument();
				// Both resolvers are cleared so that loading does not fetch external DTDs or
				// entities the file refers to.
				xmlDocument.XmlResolver = null;
				using (var xmlTextReader = new XmlTextReader(tempPath))
				{
					xmlTextReader.XmlResolver = null;
					xmlDocument.Load(xmlTextReader);
				}

				// GetElementsByTagName finds configuration elements at any depth, not only the
				// root; the first nepSettings child of each one is passed to Config.
				var xmlNodes = xmlDocument.GetElementsByTagName("configuration");

				foreach (XmlNode xmlNode in xmlNodes)
				{
					if (xmlNode.LocalName == "configuration")
					{
						foreach (XmlNode subNode in xmlNode.ChildNodes)
						{
							if (subNode.LocalName == "nepSettings")
							{
								Config(subNode);
								break;
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 配置
		/// </summary>
		private void Config(XmlNode nepSettings)
		{
			if (nepSettings != null)
			{
				foreach (XmlNode node in nepSettings.ChildNodes)
				{
					if (node.LocalName == "logSection")
					{
						// The first occurrence of each section wins across all nepSettings nodes,
						// and later duplicates are ignored.
						if (_logConfigInfo == null)
						{
							_logConfigInfo = new LogConfigInfoImpl(node);
						}
					}
					else if (node.LocalName == "asyncSection")
					{
						if (_asyncConfigInfo == null)
						{
							_asyncConfigInfo = new AsyncConfigInfoImpl(node);
						}
					}
					else if (node.LocalName == "daSettings")
					{
						if (_daConfigInfo == null)
						{
							_daConfigInfo = new DaConfigInfoImpl(node);
						}
					}
				}
			}
		}
	}
}
