/*
 * Message FormStep.Init sends to initialise the form chooser with earlier step data, held untyped
 * in Info. The two string properties are optional settable extras.
 */
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class MsgInitFormData
    {
        private object _info;
        public object Info { get { return _info; } }

        public string IsGetFormByOut
        {
            get;
            set;
        }

        public string CallModuleTitle
        {
            get;
            set;
        }
        public MsgInitFormData(object info)
        {
            this._info = info;
        }
    }
}
