/*
 * Resolves the physical table name for a logical table and caches the result. TableNameInfo is the
 * cache key: its hash comes from one formatted string of all its inputs, and Equals compares the
 * hash and then each field. GetTableName adds a "DES_" prefix for design data of the entity table
 * kinds, then asks the area manager for a data-area-specific name. TableNameCache computes each
 * name once per distinct key and then returns the stored value.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    internal sealed class TableNameInfo
    {
        private readonly string TableName;

        private readonly string DataAreaCode;

        private readonly bool IsDesignData;

        private readonly bool UseDataArea;

        private readonly bool IsVersion;

        private readonly TableKind TableKind;

        private readonly int _hashCode;

        public TableNameInfo(string tableName, string dataArea, bool isDesignData, TableKind tableKind, bool useDataArea)
        {
            this.TableName = tableName;
            this.DataAreaCode = dataArea;
            this.TableKind = tableKind;
            this.IsDesignData = isDesignData;
            this.UseDataArea = useDataArea;

            // UseDataArea is part of the key, so two infos differing only in it get separate
            // cached names.
            var key = string.Format("{0};{1};{2};{3};{4}", this.TableName, this.DataAreaCode, this.IsDesignData, tableKind, this.UseDataArea);
            // The hash is computed once here, because every field it covers is readonly.
            _hashCode = key.GetHashCode();
        }

        /// <summary>
        /// Example: "ORDERS", design data, kind Master, area "sh", with the data area in use,
        /// becomes "DES_ORDERS". It is then passed to GetFullName("SH", "DES_ORDERS"), and the area
        /// name replaces it only when that name is not empty.
        /// </summary>
        public static string GetTableName(TableNameInfo tableNameInfo)
        {
            string tableName = tableNameInfo.TableName;
            // Only CommonDetails, MasterDetails and Master tables get the design prefix; other
            // kinds keep their name even for design data.
            if (tableNameInfo.IsDesignData && (tableNameInfo.TableKind == TableKind.CommonDetails || tableNameInfo.TableKind == TableKind.MasterDetails || tableNameInfo.TableKind == TableKind.Master))
            {
                tableName = "DES_" + tableName;
            }

            if (!string.IsNullOrEmpty(tableNameInfo.DataAreaCode) && tableNameInfo.UseDataArea)
            {
                IAreaManager areaManager = AreaManagerFactory.NewInstance();
                string areaTableName = areaManager.GetFullName(tableNameInfo.DataAreaCode.ToUpper(), tableName);
                if (!string.IsNullOrEmpty(areaTableName))
                {
                    tableName = areaTableName;
                }
            }
            return tableName;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (!(obj is TableNameInfo))
            {
                return false;
            }
            var other = (TableNameInfo)obj;
            // Comparing the hash first quickly rejects most non-equal keys before the field
            // comparisons.
            return this._hashCode == other._hashCode && string.Equals(this.TableName, other.TableName) && string.Equals(this.DataAreaCode, other.DataAreaCode) && this.IsDesignData == other.IsDesignData && this.TableKind == other.TableKind && this.UseDataArea == other.UseDataArea;
        }
    }

    class TableNameCache
    {
        /// <summary>
        /// The first lookup for a key computes and stores the name. Later lookups return the stored
        /// name without asking the area manager again.
        /// </summary>
        public string GetRealTableName(TableNameInfo tableNameInfo)
        {
            string tableName = string.Empty;
            if (!_tableNameCache.TryGetValue(tableNameInfo, out tableName))
            {
                tableName = TableNameInfo.GetTableName(tableNameInfo);
                _tableNameCache.Add(tableNameInfo, tableName);
            }
            return tableName;
        }

        private Dictionary<TableNameInfo, string> _tableNameCache = new Dictionary<TableNameInfo, string>();
    }
}
