/*
 * Wraps a provider DbParameter so callers work through the IDaParameter interface. Every property
 * reads and writes straight through to the wrapped object, which stays reachable inside the
 * assembly through an internal field. The wrapper holds no state of its own, so changes made
 * directly on the DbParameter show through it at once.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace CaltaFen.Nep.DA.Impl
{
    internal class DaParameter : IDaParameter
    {
        internal readonly DbParameter DbParameter;

        /// <summary>
        /// Null is rejected here so every property can dereference the wrapped parameter without a
        /// check of its own.
        /// </summary>
        internal DaParameter(DbParameter dbParameter)
        {
            if (dbParameter == null)
            {
                throw new ArgumentNullException("dbParameter");
            }
            this.DbParameter = dbParameter;
        }

        /// <summary>
        /// The DefaultValue attributes on these properties are metadata only and do not set
        /// anything on the wrapped parameter.
        /// </summary>
        [DefaultValue(DbType.String)]
        public virtual DbType DbType
        {
            get
            {
                return this.DbParameter.DbType;
            }
            set
            {
                this.DbParameter.DbType = value;
            }
        }

        [DefaultValue(ParameterDirection.Input)]
        public ParameterDirection Direction
        {
            get
            {
                return this.DbParameter.Direction;
            }
            set
            {
                this.DbParameter.Direction = value;
            }
        }

        /// <summary>
        /// There is no setter, so nullability can only be changed through the wrapped DbParameter
        /// itself.
        /// </summary>
        [DefaultValue(false)]
        public bool IsNullable
        {
            get
            {
                return this.DbParameter.IsNullable;
            }
        }

        [DefaultValue("")]
        public virtual string ParameterName
        {
            get
            {
                return this.DbParameter.ParameterName;
            }
            set
            {
                // A null name is stored as an empty string instead of being passed on to the
                // provider.
                this.DbParameter.ParameterName = value ?? string.Empty;
            }
        }

        [DefaultValue("")]
        public string SourceColumn
        {
            get
            {
                return this.DbParameter.SourceColumn;
            }
            set
            {
                this.DbParameter.SourceColumn = value ?? string.Empty;
            }
        }

        [DefaultValue(DataRowVersion.Current)]
        public DataRowVersion SourceVersion
        {
            get
            {
                return this.DbParameter.SourceVersion;
            }
            set
            {
                this.DbParameter.SourceVersion = value;
            }
        }

        [DefaultValue(null)]
        public virtual object Value
        {
            get
            {
                return this.DbParameter.Value;
            }
            set
            {
                this.DbParameter.Value = value;
            }
        }

        /// <summary>
        /// Precision and Scale are reached through the IDbDataParameter interface that DbParameter
        /// implements, with a cast on each access.
        /// </summary>
        [DefaultValue((byte) 0)]
        public byte Precision
        {
            get
            {
                return  ((IDbDataParameter) this.DbParameter).Precision;
            }
            set
            {
                 ((IDbDataParameter) this.DbParameter).Precision = value;
            }
        }

        [DefaultValue((byte) 0)]
        public byte Scale
        {
            get
            {
                return  ((IDbDataParameter) this.DbParameter).Scale;
            }
            set
            {
                 ((IDbDataParameter) this.DbParameter).Scale = value;
            }
        }

        public int Size
        {
            get
            {
                return this.DbParameter.Size;
            }
            set
            {
                this.DbParameter.Size = value;
            }
        }
    }
}
