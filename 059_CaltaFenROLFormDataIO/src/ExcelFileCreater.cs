/*
 * Declares a class whose only member is an empty parameterless constructor, so creating one does
 * nothing.
 */
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.Converter;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormDataIO
{
    public class ExcelFileCreater
    {
        public ExcelFileCreater() 
       {
       }
    }
}
