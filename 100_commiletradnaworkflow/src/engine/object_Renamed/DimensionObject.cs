/*
 * Holds one dimension entry: a name, a value, its ParameterType and the GUID of the owning work
 * item, each exposed through a plain get/set property with no checks.
 */
using com.miletra.dna.workflow.define;
using System;
namespace com.miletra.dna.workflow.engine.object_Renamed
{
    public class DimensionObject
    {
        private String name;
        private String value_Renamed;
        private ParameterType dataType;
        private String workitemGuid;

        public virtual string Name
        {
            get { return name; }
            set
            {
                this.name = value;

            }
        }
        /// <summary>
        /// Value is kept as a string whatever DataType is; nothing here converts it or validates it
        /// against that type.
        /// </summary>
        public virtual string Value
        {
            get { return this.value_Renamed; }
            set
            {
                this.value_Renamed = value;

            }
        }
        public virtual ParameterType DataType
        {
            get { return this.dataType; }
            set
            {
                this.dataType = value;

            }
        }
        public virtual string WorkitemGuid
        {
            get { return this.workitemGuid; }
            set
            {
                this.workitemGuid = value;

            }
        }


    }
}
