/*
 * Holds one entity table loaded by BuildCache and answers key-type, row and caption lookups
 * against it. BuildCache runs an EntityQueryImpl over the compiled definitions cache and stores
 * both the resulting table and its run info. Every other member reads EntityTable, so BuildCache
 * must run first or those members fail on a null table. Caption lookups return null when no row
 * matches.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.Data;
using com.miletra.authority.resources;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl
{
	public class EntityCache : IEntityCache
	{

		/// <summary>
		/// 构建缓存
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="entityView">实体视图</param>
		/// <param name="dataAreaCode">数据区域代码</param>
		/// <param name="versionDate">版本日期</param>
		/// <param name="versionStartDate">版本有效范围的开始日期</param>
		/// <param name="useReferedVersion">是否使用被参考版本的所有树结构</param>
		public void BuildCache(IContext context, EntityViewDefine entityView, String dataAreaCode, DateTime versionDate, DateTime versionStartDate, bool useReferedVersion)
		{
			DefinitionsCache defCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
			EntityQueryImpl query = new EntityQueryImpl(defCache);
			query.DataAreaCode = dataAreaCode;
			query.EntityView = entityView;
			query.QueryVersionDate = versionDate;
			query.QueryVersionStartDate = versionStartDate;
			// useReferedVersion is passed straight to the query, which decides whether the tree
			// structures of the referenced version are used.
			EntityTable = query.ExecuteCacheQuery(context, useReferedVersion);
			EntityTableInfo = EntityTable.EntityTableInfo;
		}

		public EntityCacheTable EntityTable { get; private set;}

		internal TableRunInfo EntityTableInfo { get; private set;}

		public ResourceKeyType KeyType
		{
			get
			{
				// The key type is chosen in order: the entity key field if the wrapper has one,
				// then the row ID field, and otherwise Long.
				EntityTableWrapper tw = ((EntityTableWrapper)EntityTable.TableWrapper);
				if (tw._entityKeyFieldIndex >= 0)
				{
					return ToResKeyType(EntityTable._fieldsInfo.GetDataType(tw._entityKeyFieldIndex));
				}
				if (tw._rowIDColIndex >= 0)
				{
					return ToResKeyType(tw.EntityTable.RowIDField.Type);
				}
				return ResourceKeyType.Long;
			}
		}

		/// <summary>
		/// Only string fields map to String; integer and every other field type fall back to Long.
		/// </summary>
		private static ResourceKeyType ToResKeyType(FieldType fieldType)
		{
			switch (fieldType)
			{
				case FieldType.FIELD_TYPE_STRING:
					return ResourceKeyType.String;
				case FieldType.FIELD_TYPE_INTEGER:
					return ResourceKeyType.Long;
				default:
					return ResourceKeyType.Long;
			}
		}

		/// <summary>
		/// BuildCache never sets this flag; it is changed only through the internal setter.
		/// </summary>
		public bool IsOverdue { get; internal set; }

		/// <summary>
		/// Returns the table's own row list rather than a copy, so any change to it alters the
		/// cached rows.
		/// </summary>
		public List<DataRowImpl> AllEntities { get { return EntityTable._dataRows; } }

        public IList<IDataRow> GetChildRows(object entityKey)
		{
			return EntityTable.GetChildRows(entityKey);
		}

		public string GetEntityCaption(object entityKey)
		{
			IDataRow row = EntityTable.FindByEntityKey(entityKey);
			if (row == null)
			{
				return null;
			}
            return row.RowCaption;
		}

        public string GetEntityCaption(string entityKeyData)
        {
            IDataRow row = null;
            // A colon after the first character marks a dimension string to parse. If there is no
            // such colon, or the parsed dimensions match no row, the whole string is tried as an
            // entity key.
            if (entityKeyData.IndexOf(':') > 0)
            {
                DimValueSet dims = new DimValueSet(EntityTable.RowDimensions);
                dims.ParseString(entityKeyData);
                row = EntityTable.FindRow(dims);
            }
            if (row == null)
            {
                row = EntityTable.FindByEntityKey(entityKeyData);
            }
            if (row == null)
            {
                return null;
            }
            return row.RowCaption;
        }

	    public string GetEntityCaption(INameValueProvider dimValues)
		{
			// The lookup set is built from the table's row dimensions, so a row is matched only on
			// those dimensions.
			DimValueSet keyDimValues = new DimValueSet(EntityTable.RowDimensions);
			keyDimValues.CopyValues(dimValues, true, false);
			IDataRow row = EntityTable.FindRow(keyDimValues);
			if (row == null)
			{
				return null;
			}
			return row.RowCaption;
		}

        /// <summary>
        /// 构造函数
        /// </summary>
        public EntityCache()
        {
        }
	}
}
