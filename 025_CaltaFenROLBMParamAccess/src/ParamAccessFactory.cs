/*
 * Hands out one shared IParamAccessManager and rebuilds it whenever the configured ParamAccessType
 * changes. NewInstance reads CurParamType through LocalFactory on every call, and CreateNew maps
 * that type to a manager class.
 */
using System.Xml.Serialization;
using CaltaFen.ROL.BM.Common;
namespace CaltaFen.ROL.BM.ParamAccess
{
    public class ParamAccessFactory
    {
        /// <summary>
        /// Cached manager shared by every caller. It stays null until the first NewInstance call.
        /// </summary>
        private static IParamAccessManager _paraAccess;


        public static IParamAccessManager NewInstance()
        {
            if (_paraAccess == null)
            {
                _paraAccess = CreateNew();
            }
            else
            {
                // The manager's Accesstype, set when it was built, is compared here.
                if (_paraAccess.Accesstype != LocalFactory.GetInfoVariable().CurParamType)
                {
                    // Replacing the cache does not affect managers already returned, so callers
                    // holding one keep the old mode.
                    _paraAccess = CreateNew();
                }
            }
            return _paraAccess;
        }


        private static IParamAccessManager CreateNew()
        {
            ParamAccessType tempType = LocalFactory.GetInfoVariable().CurParamType;
            switch (tempType)
            {
                case ParamAccessType.WEBSERVICE:
                    {
                        return new WsParamAccessManager { Accesstype = tempType };
                    }
                case ParamAccessType.METADATABASE:
                    {
                        return new MdParamAccessManager { Accesstype = tempType };
                    }
                // Any type other than WEBSERVICE and METADATABASE falls back to the web service
                // manager. It is still tagged with the actual type, so the comparison in
                // NewInstance matches on later calls and does not rebuild each time.
                default:
                    {
                        return new WsParamAccessManager { Accesstype = tempType };
                    }
            }
        }
    }
}
