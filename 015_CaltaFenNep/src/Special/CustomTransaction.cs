using System;
using System.Collections.Generic;

namespace CaltaFen.Nep.Special
{
	/// <summary>
	/// 自定义事务处理类
	/// </summary>
	/// <remarks>
	/// <para>
	/// 自定义事务主要针对逻辑上的一个事务，用在类似于文件系统、非关系型数据库等非通用关系
	/// 型数据库上实现类似于数据库通用事务机制的场景中。
	/// </para>
	/// <para>
	/// 自定义事务处理使用如下：
	/// <list type="number">
	/// <item>
	/// <description>创建一个继承于<see cref="CustomTransaction"/>类的子类，用于实现自定义事务；</description>
	/// </item>
	/// <item>
	/// <description>调用静态方法<see cref="RegisterCustomTransaction"/>来注册自定义类型，注册
	/// 的全名对类型；</description>
	/// </item>
	/// <item>
	/// <description>在框架的上下文中，通过调用方法<see cref="ICustomTransactionFactory.RegisterCustomTransaction"/>
	/// 来注册使用的自定义事务对象，并通过返回值<see cref="ICustomTransactionControl"/>对象
	/// 来控制事务的流向（如提交或回滚性质），注册使用的自定义事务是根据调用时传入的类型对象全名来自动创建的。
	/// 通常以下典型几种情况需要显式调用该方法来注册自定义事务对象：
	/// <list type="bullet">
	/// <item>
	/// <description>该上下文对象忽略外部上下文对象的事务机制，不需要与外部上下文对象的事务结合起来，
	/// 而是要独自根据本身的参数决定事务是否要提交或回滚；</description>
	/// </item>
	/// <item>
	/// <description>该上下文对象是被调用方，它需要根据本身的参数来决定事务是否要提交或回滚，且需要
	/// 与外部上下文对象的事务机制结合起来；</description>
	/// </item>
	/// <item>
	/// <description>该上下文对象是调用方，它它需要根据本身的参数来决定事务是否要提交或回滚，且需要
	/// 与同步异步上下文通过事务机制结合起来；</description>
	/// </item>
	/// </list>
	/// 且最好在创建一个上下文对象之后就调用一次该方法以显式注册一个自定义事务对象。
	/// </description>
	/// </item>
	/// </list>
	/// </para>
	/// </remarks>
	public abstract class CustomTransaction
	{
		/// <summary>
		/// 获取事务标识。
		/// </summary>
		public readonly long TransactionId;

		/// <summary>
		/// Registry keyed by type full name and shared by every caller; it is a plain dictionary
		/// with no locking, so registration is expected to happen before concurrent use.
		/// </summary>
		private static Dictionary<string, Type> _allCustomTransactionType = new Dictionary<string, Type>(2);

		/// <summary>
		/// 写入键/值对。
		/// </summary>
		/// <param name="keyValues"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		public abstract void WriteValue(TransactionKeyValue keyValues, object oldValue, object newValue);

		/// <summary>
		/// 删除键值对。
		/// </summary>
		/// <param name="keyValues"></param>
		/// <param name="oldValue"></param>
		public abstract void DeleteValue(TransactionKeyValue keyValues, object oldValue);

		/// <summary>
		/// 判断此事务是否与另一事务有冲突。
		/// </summary>
		/// <param name="otherObj"></param>
		/// <returns></returns>
		public abstract bool IsExclusive(CustomTransaction otherObj);

		/// <summary>
		/// 提交
		/// </summary>
		public abstract void Commit();

		/// <summary>
		/// 回滚
		/// </summary>
		public abstract void RollBack();

		/// <summary>
		/// 更新对象，保证在提交数据库事务前把缓存里的键/值对写入到数据库。
		/// </summary>
		/// <remarks>
		/// 该方法是在提交自定义事务前，先调用执行的，以保证事务提交前被写入对象的键/值对都写入到数据库中。
		/// </remarks>
		public abstract void UpdateRecordBeforeDbCommit();

		/// <summary>
		/// 注册自定义事务的类型。
		/// </summary>
		/// <param name="customTransactionType">
		/// 继承于<see cref="CustomTransaction"/>类型的非抽象、非整型的子类类型。
		/// </param>
		public static void RegisterCustomTransaction(Type customTransactionType)
		{
			if (customTransactionType == null)
			{
				// The message goes in the parameter-name slot of ArgumentNullException.
				throw new ArgumentNullException("无效的类型。");
			}

			// Abstract types pass this check and only fail later, when NewCustomTransaction looks
			// for a constructor.
			if (!typeof(CustomTransaction).IsAssignableFrom(customTransactionType))
			{
				throw new ArgumentException(string.Format("无效的类型【{0}】，不是【{1}】的子类。",
					customTransactionType.FullName, typeof(CustomTransaction).FullName));
			}

			// Dictionary.Add throws on a duplicate key, so registering the same full name twice
			// fails, even for a different type that shares the name.
			_allCustomTransactionType.Add(customTransactionType.FullName, customTransactionType);
		}

		/// <summary>
		/// 依据指定的类型对象的全名创建对应的自定义事务对象。
		/// </summary>
		/// <param name="customTransactionImplType">自定义事务实现类的类型。</param>
		/// <param name="transactionId">自定义事务的标识。</param>
		/// <returns>创建的自定义事务对象。</returns>
		public static CustomTransaction NewCustomTransaction(Type customTransactionImplType, long transactionId)
		{
			Type type;
			// Lookup is by full name only, so the type actually constructed is the registered one,
			// not necessarily the argument. A null argument throws NullReferenceException here.
			if (!_allCustomTransactionType.TryGetValue(customTransactionImplType.FullName, out type))
			{
				throw new ArgumentException(string.Format("请先注册【{0}】类型", customTransactionImplType.FullName));
			}

			// Requires a constructor taking a single long that is visible to GetConstructor
			// (public). If there is none, GetConstructor returns null and Invoke throws
			// NullReferenceException.
			return type.GetConstructor(ParamType).Invoke(new object[] { transactionId }) as CustomTransaction;
		}

		/// <summary>
		/// Signature of the constructor that NewCustomTransaction looks up by reflection.
		/// </summary>
		private static readonly Type[] ParamType = new Type[] { typeof(Int64) };

		/// <summary>
		/// 初始化自定义事务实现对象的新实例。
		/// </summary>
		/// <param name="transactionId">自定义事务的标识。</param>
		protected CustomTransaction(long transactionId)
		{
			TransactionId = transactionId;
		}
	}
}
