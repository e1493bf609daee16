/*
 * Finds the data-access factory implementation by reflection in the assembly that holds
 * DaoFactory, checks its shape, and builds it with the configured data-access settings. Instance
 * creates it lazily on first use, and EnsureDestroy tears down only a factory that was actually
 * created.
 */
using System;
using System.Reflection;
using System.Threading;
using CaltaFen.Nep.Impl;

namespace CaltaFen.Nep.DA
{
	public abstract class DaoFactory
	{
		private static volatile DaoFactory _instance;

		private static DaoFactory CreateInstance()
		{
			// This name appears only in error messages; the lookup itself uses the loaded assembly
			// below.
			const string daoFactoryImplAssemblyFile = @"CaltaFen.Nep.DA.Impl.dll";
			// The DA implementation (part 016) builds into this same library, not into a file of its own.
			Assembly daoFactoryImplAssembly = typeof(DaoFactory).Assembly;

			const string daoFactoryImplFullName = @"CaltaFen.Nep.DA.Impl.DaoFactoryImpl";
			Type daoFactoryImplType = daoFactoryImplAssembly.GetType(daoFactoryImplFullName);
			if (daoFactoryImplType == null)
			{
				throw new TypeNotFoundException(@"未在程序集[" + daoFactoryImplAssemblyFile + @"]中找到类型[" + daoFactoryImplFullName + @"]");
			}
			// The implementation must be non-public, derive from DaoFactory, and expose a
			// non-public constructor taking IDaConfigInfo; each check that fails throws its own
			// definition error.
			if (daoFactoryImplType.IsPublic)
			{
				throw new TypeDefinitionException(@"程序集[" + daoFactoryImplAssemblyFile + @"]中的类型[" + daoFactoryImplFullName + @"]声明成了公有的（public）");
			}
			Type daoFactoryType = typeof(DaoFactory);
			if (!daoFactoryType.IsAssignableFrom(daoFactoryImplType))
			{
				throw new TypeDefinitionException(@"程序集[" + daoFactoryImplAssemblyFile + @"]中的类型[" + daoFactoryImplFullName + @"]不是["
					+ daoFactoryType.FullName + @"]的扩展类型");
			}
			ConstructorInfo constructor = daoFactoryImplType.GetConstructor(
				BindingFlags.Instance | BindingFlags.NonPublic,
				null,
				new[] { typeof(IDaConfigInfo) },
				null
			);
			if (constructor == null)
			{
				throw new TypeDefinitionException(@"在程序集[" + daoFactoryImplAssemblyFile + @"]中的类型[" + daoFactoryImplFullName + @"]中未找到非公有的要求数据访问配置信息的构造函数");
			}
			return (DaoFactory)constructor.Invoke(new object[] { ConfigInfoProvider.Instance.DaConfigInfo });
		}

		internal static DaoFactory Instance
		{
			get
			{
				// Two threads can both see null and each build a factory; CompareExchange stores
				// only the first, and both callers return the stored one.
				if (_instance == null)
				{
					DaoFactory factory = CreateInstance();
					Interlocked.CompareExchange(ref _instance, factory, null);
				}
				return _instance;
			}
		}

		/// <summary>
		/// Reads the field once and never creates a factory just to destroy it.
		/// </summary>
		internal static void EnsureDestroy()
		{
			DaoFactory daoFactory = _instance;
			if (daoFactory != null) daoFactory.Destroy();
		}

		protected internal abstract DaoBase NewDao(long xid);

		protected abstract void Destroy();
	}
}
