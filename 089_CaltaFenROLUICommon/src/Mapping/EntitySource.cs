/*
 * Fits BaseSource to entity mappings by returning the entity mapping constants and their type.
 * Also defines the parameter object that BaseSource.Init requires.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using System;
    using System.Collections.Generic;

    public class EntitySource : BaseSource
    {
        public EntitySource(int pageCount, int currentPage)
            : base(pageCount, currentPage)
        {

        }

        protected override string Type
        {
            get
            {
                return BaseMappingConst.EntityMappingConst.Type;
            }
        }

        /// <summary>
        /// Overriding this lets BaseSource.Init run, since the base property throws.
        /// </summary>
        protected override CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst BaseMappingConst
        {
            get { return BaseMappingConst.EntityMappingConst; }
        }
    }

    public class EntityInitParam
    {
        public int TaskId
        { get; private set; }
        /// <summary>
        /// This is null when the protected constructor is used; BaseSource then starts with an
        /// empty mapping list.
        /// </summary>
        public List<MappingSource.KeyValue> MapKeyValues
        { get; private set; }

        public EntityInitParam(int taskId, List<KeyValue> mapKeyValues)
        {
            TaskId = taskId;
            MapKeyValues = mapKeyValues;
        }

        protected EntityInitParam(int taskId)
        {
            this.TaskId = taskId;
        }
    }
}
