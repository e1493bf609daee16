/*
 * Returns one cached import manager and one cached export manager; each is made on its first
 * request by LateBindingManager.NewBindingInstance for its interface and kept in a static field,
 * so every later call gets that same object.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.ParamIO.Common;

namespace CaltaFen.ROL.ParamIO
{
    public class ParamImportExportFactory
    {
        private static IParamImportManager _paramImportInstance;
        public static IParamImportManager NewImport()
        {
            if (_paramImportInstance == null)
            {
                _paramImportInstance = LateBindingManager.NewBindingInstance<IParamImportManager>();
            }
            return _paramImportInstance;
        }

        private static IParamExportManager _paramExportInstance;
        public static IParamExportManager NewExport()
        {
            if (_paramExportInstance == null)
            {
                _paramExportInstance = LateBindingManager.NewBindingInstance<IParamExportManager>();
            }
            return _paramExportInstance;
        }
    }
}
