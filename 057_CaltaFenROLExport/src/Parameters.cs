/*
 * Plain holders for export parameters. ExportExcelParameter bundles the output file name with the
 * domain, application path, zip flag and Excel type. Each of its constructors cleans the file name
 * with FileUtil.ReplaceInvalidCharsInFilename. EntityInfo pairs entity keys in a NameValueSet with
 * a title, and FormInfo pairs a form id with a title.
 */
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Util;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;
using com.miletra.expression.common;

namespace CaltaFen.ROL.Export
{
    public class ExportExcelParameter
    {
        public ExportExcelParameter(string fileName, ModelDomain domain, string applicationPath)
        {
            FileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
            Domain = domain;
            ApplicationPath = applicationPath;
            IsZip = false;
        }

        /// <summary>
        /// This is the only constructor that sets ExcelType. The others leave it at the default
        /// value of the type.
        /// </summary>
        public ExportExcelParameter(string fileName, ExcelType excelType, ModelDomain domain = null, string applicationPath = null)
        {
            this.FileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
            this.Domain = domain;
            this.ApplicationPath = applicationPath;
            this.IsZip = false;
            this.ExcelType = excelType;
        }

        public ExportExcelParameter(string fileName, ModelDomain domain, string applicationPath, bool isZip)
        {
            this.FileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
            this.Domain = domain;
            this.ApplicationPath = applicationPath;
            this.IsZip = isZip;
        }

        /// <summary>
        /// Only the file name, domain, path and zip flag are stored, so this sets the same fields
        /// as the four-argument constructor.
        /// </summary>
        public ExportExcelParameter(string fileName, ModelDomain domain, string applicationPath, bool isZip, bool isExportBackGroud)
        {
            FileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
            Domain = domain;
            ApplicationPath = applicationPath;
            IsZip = isZip;
        }

        public string FileName { get; set; }

        public ModelDomain Domain { get; set; }

        public string ApplicationPath { get; set; }

        public bool IsZip { get; set; }

        /// <summary>
        /// TaskId, DataAreaCode and Period are not set by any constructor and must be assigned
        /// separately.
        /// </summary>
        public int TaskId { get; set; }

        public string DataAreaCode { get; set; }

        public string Period { get; set; }

        public ExcelType ExcelType { get; set; }
    }
    public class EntityInfo
    {
        public EntityInfo(string entityKeys, string title)
        {
            this.EntityKeys = new NameValueSet();
            // Builds a new set and fills it by parsing the entity key string.
            EntityKeys.ParseString(entityKeys);
            Title = title;
        }

        public EntityInfo(NameValueSet entityKeys, string title)
        {
            // Keeps the caller's set by reference, so later changes to that set show up here.
            EntityKeys = entityKeys;
            Title = title;
        }
        public NameValueSet EntityKeys { get; set; }

        public string Title { get; set; }
    }

    public class FormInfo
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public FormInfo(int id, string title)
        {
            this.Id = id;
            this.Title = title;
        }
    }
}
