/*
 * Pairs a business-configuration I/O proxy with a ParamKind value held in IsDesParam;
 * [Serializable] lets runtime serialization copy instances only if both field types are
 * serializable too.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
    [Serializable]
    public class BusinessConfigForImport
    {
        private CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy _config;
        public CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy Config
        {
            get { return _config; }
            set { _config = value; }
        }

        private ParamKind _isDesParam;
        public ParamKind IsDesParam
        {
            get { return _isDesParam; }
            set { _isDesParam = value; }
        }
    }
}
