/*
 * Form and formula variants of the entity init parameter. The form one passes its key/value list
 * to the base constructor. The formula one passes only the task id to the base and keeps its
 * FormulaMappingData in its own property, which only the constructor sets.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using System.Collections.Generic;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

    public class FormInitParam : EntityInitParam
    {
        public FormInitParam(int taskId, List<KeyValue> mapKeyValues)
            : base(taskId, mapKeyValues)
        {
        }
    }

    public class FormulaInitParam : EntityInitParam
    {
        public FormulaMappingData FormulaValues
        {
            get;
            private set;
        }

        public FormulaInitParam(int taskId, FormulaMappingData mapKeyValues)
            : base(taskId)
        {
            this.FormulaValues = mapKeyValues;
        }
    }
}
