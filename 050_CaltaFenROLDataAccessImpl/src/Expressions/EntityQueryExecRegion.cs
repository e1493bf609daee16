/*
 * Runs a formula region against an entity table that the caller supplies, rather than one the base
 * class creates. The constructor binds that wrapper to a new execution context and copies the data
 * area code and design-time flag from the global context. Initialization then points the SQL
 * builder at the wrapper once, before handing over to the base.
 */
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions

{
    public class EntityQueryExecRegion : FormulaExecRegion
    {
        public EntityQueryExecRegion(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet loopDimensions,
            DataDefinitionsCache definitionsCache,EntityTableWrapper entityTableWrapper)
            : base(context, masterDimensions, loopDimensions, definitionsCache)
        {
            entityTableWrapper._execContext = new ExprExecContext(context);
            entityTableWrapper._execContext.LocalContext = entityTableWrapper;
            entityTableWrapper.DataAreaCode =((ROLExecContext) context).DataAreaCode;
            entityTableWrapper.DesignTimeData = ((ROLExecContext)context).DesignTimeData;
            this.ExecContext.LocalContext = entityTableWrapper;

        }

        protected override bool doInitialization(object initInfo)
        {
            if (this._sqlBuilder != null&&this._sqlBuilder.ResultTable==null)
            {
                this._sqlBuilder.QueryTableFields = this.QueryRegion;
                this._sqlBuilder.ResultTable = (EntityTableWrapper)this.ExecContext.LocalContext;
                this._sqlBuilder.PrimaryQueryTableName =
                    ((EntityTableWrapper) ExecContext.LocalContext).EntityTable.TableDefine.TableName;
                this._sqlBuilder.BuildSql();
                // Clearing the builder makes later initializations skip both this block and the
                // base class's block, so the SQL is built only once.
                this._sqlBuilder = null;
            }
            return base.doInitialization(initInfo);
        }
    }
}
