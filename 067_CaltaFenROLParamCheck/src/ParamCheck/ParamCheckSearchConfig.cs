/*
 * A serializable search configuration that hands its field, table and form search strategies to
 * the base class unchanged. Its three adjustment overrides have empty bodies, so they add no
 * changes of their own.
 */
using System;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.Relation;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    [Serializable]
    public class ParamCheckSearchConfig : SearchConfig
    {
        public ParamCheckSearchConfig(FieldSearchStrategy fieldSearchStrategy, TableSearchStrategy tableSearchStrategy, FormSearchStrategy formSearchStrategy)
            : base(fieldSearchStrategy, tableSearchStrategy, formSearchStrategy)
        {

        }

        /// <summary>
        /// Empty body: calling this leaves the field strategy as passed in.
        /// </summary>
        public override void AdjustFieldStrategy()
        {

        }

        public override void AdjustTableStrategy()
        {
        }

        public override void AdjustFormStrategy()
        {

        }
    }
}
