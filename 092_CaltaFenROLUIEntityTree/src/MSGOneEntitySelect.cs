/*
 * Wraps an IOneEntitySelectProvider as a message. Each property reads through to the provider on
 * every access, so receivers see the provider's current values, not a copy taken when the message
 * was built.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class MSGOneEntitySelect
    {
        private IOneEntitySelectProvider _OneEntitySelectProvider;
        /// <summary>
        /// The provider is stored as given. If it is null, every property throws
        /// NullReferenceException when read.
        /// </summary>
        public MSGOneEntitySelect(IOneEntitySelectProvider oneEntitySelectProvider)
        {
            _OneEntitySelectProvider = oneEntitySelectProvider;
        }

        public EntityData CurrentEntityData
        {
            get { return _OneEntitySelectProvider.CurrentEntityData; }
        }
		
		public string CurrentTitle
        {
            get { return _OneEntitySelectProvider.CurrentTitle; }
        }
		
		public string OperateName
        {
            get { return _OneEntitySelectProvider.OperateName; }
        }
		
        public int EntityViewId
        {
            get { return _OneEntitySelectProvider.EntityViewId; }
        }
    }
}
