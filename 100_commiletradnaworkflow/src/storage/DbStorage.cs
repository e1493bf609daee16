using System;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// What the database storages share: the database of the current session (the server's
	/// connection string ROL, Site/schema.sql's WF_ tables), its parameters and conversions. Each
	/// storage is made for one use and reads the session when it runs, so an engine shared by the
	/// server's requests writes in the transaction of the request that drives it.
	/// </summary>
	public abstract class DbStorage
	{
		protected IDao Dao
		{
			get
			{
				try
				{
#pragma warning disable 618
					return AppUtils.CurrentContext.Dao;
#pragma warning restore 618
				}
				catch (Exception e)
				{
					throw new StorageException("工作流存储没有可用的数据库会话", e);
				}
			}
		}

		/// <summary>
		/// A workflow's guid as it is kept: one written as a Guid in any of its forms is kept in the
		/// hyphenated form, so that it is found whichever form the caller has.
		/// </summary>
		public static string GuidKey(string guid)
		{
			Guid parsed;
			return guid != null && Guid.TryParse(guid, out parsed) ? parsed.ToString("D") : guid;
		}

		protected string P(string name)
		{
			return Dao.DatabaseParameterToken + name;
		}

		protected IDaParameter Param(string name, object value)
		{
			if (value is DateTime)
				return Dao.CreateParameter(name, DbType.DateTime, value);
			if (value is int || value is long || value is bool)
				return Dao.CreateParameter(name, DbType.Int64, value is bool ? ((bool)value ? 1L : 0L) : Convert.ToInt64(value));
			return Dao.CreateParameter(name, DbType.String, value == null ? DBNull.Value : value);
		}

		/// <summary>A date that was never set (DateTime.MinValue) is stored as null.</summary>
		protected IDaParameter DateParam(string name, DateTime value)
		{
			return value == DateTime.MinValue ? Dao.CreateParameter(name, DbType.DateTime, DBNull.Value) : Param(name, value);
		}

		protected int Execute(string sql, params IDaParameter[] parameters)
		{
			try
			{
				return Dao.ExecuteNonQuery(sql, parameters);
			}
			catch (StorageException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new StorageException(e.Message, e);
			}
		}

		protected DataTable Query(string sql, params IDaParameter[] parameters)
		{
			try
			{
				return Dao.ExecuteDataSet(sql, parameters).Tables[0];
			}
			catch (StorageException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new StorageException(e.Message, e);
			}
		}

		protected static string Str(object value)
		{
			return value == null || value == DBNull.Value ? null : Convert.ToString(value);
		}

		protected static int Int(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		protected static DateTime Date(object value)
		{
			return value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
		}

		/// <summary>
		/// The records of one page, pages counting from 0; ALLPAGE_INDEX (-1) takes every record, and
		/// another page that is not there none.
		/// </summary>
		protected static IList Page(IList all, int pageIndex, int pageSize)
		{
			if (pageIndex == IProcessQuery_Fields.ALLPAGE_INDEX)
				return all;
			IList page = new ArrayList();
			for (int i = pageIndex * pageSize; i >= 0 && i < all.Count && i < (pageIndex + 1) * pageSize; i++)
				page.Add(all[i]);
			return page;
		}

		protected static int Pages(int recordCount, int pageSize)
		{
			return (recordCount + pageSize - 1) / pageSize;
		}

		/// <summary>The refusal of what the WF_ tables do not hold.</summary>
		protected static NotSupportedException Unkept(string what)
		{
			return new NotSupportedException("工作流存储不保存" + what);
		}

		// ---- the transaction of one storage use, a savepoint in the session's own transaction ----

		private bool inTransaction;

		public virtual void beginTransaction()
		{
			Execute("SAVEPOINT WF_STORAGE");
			inTransaction = true;
		}

		public virtual void commit()
		{
			if (!inTransaction)
				return;
			inTransaction = false;
			Execute("RELEASE SAVEPOINT WF_STORAGE");
		}

		public virtual void rollback()
		{
			if (!inTransaction)
				return;
			inTransaction = false;
			Execute("ROLLBACK TO SAVEPOINT WF_STORAGE");
		}

		/// <summary>The session's connection stays with the session, which closes it.</summary>
		public virtual void close()
		{
		}
	}
}
