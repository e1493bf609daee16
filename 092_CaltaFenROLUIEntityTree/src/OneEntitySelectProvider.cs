/*
 * Settable store for a single-entity selection: view id, entity, title and operation name.
 * MSGOneEntitySelect reads these values through the interface when a selection is submitted.
 */
using System.Xml.Serialization;
using com.miletra.dna.core.datadict;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class OneEntitySelectProvider : IOneEntitySelectProvider
    {
        public int EntityViewId
        {
            get;
            set;
        }

        public EntityData CurrentEntityData
        {
            get;
            set;
        }

        public string CurrentTitle
        {
        	get;
        	set;
        }

        public string OperateName
        {
        	get;
        	set;
        }
    }
}
