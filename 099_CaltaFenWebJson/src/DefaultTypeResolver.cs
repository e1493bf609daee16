/*
 * Maps types to string ids and back, using each type's assembly-qualified name as its id. A type
 * gets an id, and only then becomes resolvable by that id, when ResolveTypeId is called for it.
 * Both dictionaries are filled together under one reader-writer lock, so lookups from many threads
 * run in parallel while additions happen one at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.Web.Json
{
	/// <summary>
	/// 提供默认的类型解析服务，使用类型的程序集限定名作为类型标识。
	/// </summary>
	public sealed class DefaultTypeResolver : ITypeResolver
	{
		/// <summary>
		/// The sole instance. The constructor is private, so every user shares the same two maps.
		/// </summary>
		private static readonly ITypeResolver TheOne = new DefaultTypeResolver();

		/// <summary>
		/// 获取<see cref="ITypeResolver"/>的实例。
		/// </summary>
		public static ITypeResolver Instance
		{
			get { return TheOne; }
		}

		private readonly Dictionary<string, Type> _idToType = new Dictionary<string, Type>();

		private readonly Dictionary<Type, string> _typeToId = new Dictionary<Type, string>();
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		private DefaultTypeResolver()
		{
		}

		/// <summary>
		/// 本方法用于从给定的<paramref name="id"/>解析出类型对象。
		/// </summary>
		/// <returns>返回与给定标识对应的类型声明。</returns>
		/// <param name="id">类型声明标识。</param>
		public Type ResolveType(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentException("指定的类型标识为空引用或空字符串。", "id");
			}

			_lock.EnterReadLock();
			try
			{
				Type type;
				// Only ids handed out earlier by ResolveTypeId are present here; any other id
				// fails, even a correct assembly-qualified name.
				if (!_idToType.TryGetValue(id, out type))
				{
					throw new ApplicationException("未找到指定标识所对应的类型，指定的标识为：" + id);
				}
				return type;
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// 本方法用于根据给定的类型对象获取可用于表示该类型的标识。
		/// </summary>
		/// <returns>返回可用于表示指定类型的类型标识。</returns>
		/// <param name="type">需要获取对应标识的类型对像。</param>
		public string ResolveTypeId(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			_lock.EnterReadLock();
			try
			{
				string id;
				if (_typeToId.TryGetValue(type, out id))
				{
					return id;
				}
			}
			finally
			{
				_lock.ExitReadLock();
			}

			// Only one thread can hold the upgradeable lock at a time, so two threads missing the
			// same type cannot both reach the Add calls. The lookup repeats because another thread
			// may have added the type between the read lock's release and this point; without it,
			// Dictionary.Add would throw on the duplicate key.
			_lock.EnterUpgradeableReadLock();
			try
			{
				string id;
				if (_typeToId.TryGetValue(type, out id))
				{
					return id;
				}

				id = type.AssemblyQualifiedName;
				// Type.AssemblyQualifiedName is null for generic type parameters, such as the T
				// inside List<T>'s definition.
				if (id == null)
				{
					throw new ArgumentException("不能获取泛型参数定义的标识。", "type");
				}

				_lock.EnterWriteLock();
				try
				{
					_idToType.Add(id, type);
					_typeToId.Add(type, id);
				}
				finally
				{
					_lock.ExitWriteLock();
				}
				return id;
			}
			finally
			{
				_lock.ExitUpgradeableReadLock();
			}
		}
	}
}
