/*
 * Holds a list of data versions together with their ids in the same order. A collection is built
 * either from a non-empty sequence through CreateNewVersionCollection or as the shared empty
 * AllVersions instance, where an empty collection stands for every version.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 表示多个数据版本的集合类。 
	///  </summary>
	public class VersionCollection
	{
		/// <summary>
		/// 所有的数据版本集合
		/// </summary>
		private readonly List<DataVersion> _versions;

		/// <summary>
		/// 根据指定的版本列表创建数据版本集合。
		/// </summary>
		/// <param name="versions">数据版本序列。</param>
		private VersionCollection(IEnumerable<DataVersion> versions)
		{
			// The input is copied, so later changes to the caller's sequence do not alter the
			// collection; the ids are read by enumerating the sequence a second time.
			_versions = new List<DataVersion>(versions);
			VersionIds = new List<int>(_versions.Count);

			foreach (DataVersion version in versions)
			{
				VersionIds.Add(version.VersionId);
			}
		}

		/// <summary>
		/// 默认版本集合  基础数据版本
		/// </summary>
		private VersionCollection()
		{
			_versions = new List<DataVersion>(0);
			VersionIds = new List<int>(0);
		}

		#region Properties

		/// <summary>
		/// 获取数据版本集合中的数据版本。
		/// </summary>
		public ICollection<DataVersion> Versions
		{
			// Each read wraps the list in a new read-only view, so callers cannot add or remove
			// versions through it.
			get { return _versions.AsReadOnly(); }
		}

		/// <summary>
		/// 获取数据版本集合中的数据版本值
		/// </summary>
		public IList VersionIds { get; private set; }

		#endregion Properties

		#region Static Methods

		/// <summary>
		/// 根据指定的版本列表创建数据版本集合(非空)
		/// </summary>
		/// <param name="versions">数据版本序列。</param>
		/// <returns>新创建数据版本集合。</returns>
		public static VersionCollection CreateNewVersionCollection(IEnumerable<DataVersion> versions)
		{
			// Null and empty inputs are rejected, which keeps the empty collection reserved for
			// AllVersions.
			if (versions == null || !versions.Any())
				throw new ArgumentException("版本列表没有任何数据。", "versions");
			return new VersionCollection(versions);
		}

		private static VersionCollection _allVersion = new VersionCollection();

		/// <summary>
		/// 返回一个包含了所有可能的数据版本的集合，常用于删除或查询操作。
		/// </summary>
		public static VersionCollection AllVersions
		{
			get { return _allVersion; }
		}
		#endregion Static Methods
	}
}
