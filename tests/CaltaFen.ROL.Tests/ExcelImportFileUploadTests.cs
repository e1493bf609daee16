/*
 * Tests put a file's bytes in CacheMgr under a fresh GUID and the file name and GUID in the
 * model's provider. They then run FileUploadModel's FileUpload action and open the resulting
 * folder through FileManage. A .xls file is copied unchanged, a .zip is extracted with its entries
 * flattened to their file names, and any other extension gives an alert and no folder. The last
 * test writes a mapping workbook with NPOI into a FileManage folder. It then calls
 * UpConfigFileFormModel's private FillDictionaryByUpFile on that folder by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CaltaFen.Framework.Cache;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The Excel import's file upload (076 FileUploadModel, into 059's FileManage folders): an
    /// uploaded .xls lands in a new import folder whose name goes back to the page, a .zip is
    /// unpacked there without its directories, and other file types are refused.
    /// </summary>
    public class ExcelImportFileUploadTests
    {
        private static FileUploadModel Upload(string fileName, byte[] content)
        {
            // The "N" format gives 32 hex digits without hyphens; the key ties the cached bytes to
            // this one upload.
            string guid = Guid.NewGuid().ToString("N");
            // The bytes are cached as a List<byte> before the action runs, so FileUpload can find
            // them through FileGuid.
            CacheMgr.Add(guid, new List<byte>(content));
            var model = new FileUploadModel();
            model.Provider["FileName"] = fileName;
            model.Provider["FileGuid"] = guid;
            model.Action("FileUpload");
            return model;
        }

        [Fact]
        public void UploadedXlsLandsInANewImportFolderNamedBackToThePage()
        {
            byte[] xls = Encoding.ASCII.GetBytes("xls bytes");
            var model = Upload("Report.xls", xls);

            // FolderName is what goes back to the page; FileManage opens the same folder by that
            // name.
            var folder = new FileManage((string)model.Provider["FolderName"]);
            Assert.Equal(new[] { "Report.xls" }, folder.GetFiles());
            Assert.Equal(xls, File.ReadAllBytes(Path.Combine(folder.FullFolderPath, "Report.xls")));
            Assert.Null(model.Provider["AlertMessage"]);
            folder.DeleteAll();
            // every upload gets its own folder
            Assert.NotEqual(model.Provider["FolderName"], Upload("Report.xls", xls).Provider["FolderName"]);
        }

        [Fact]
        public void UploadedZipIsUnpackedWithoutItsDirectoriesAndOtherTypesAreRefused()
        {
            var ms = new MemoryStream();
            using (var zip = new ZipOutputStream(ms))
            {
                // With IsStreamOwner false, disposing the zip stream leaves ms open, so ToArray
                // still works after the using block.
                zip.IsStreamOwner = false;
                foreach (var name in new[] { "a.xls", "sub/b.xls" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] data = Encoding.ASCII.GetBytes(name);
                    zip.Write(data, 0, data.Length);
                }
            }
            // The upper-case .ZIP extension is still taken as an archive, so the extension check
            // ignores case.
            var model = Upload("Data.ZIP", ms.ToArray());
            var folder = new FileManage((string)model.Provider["FolderName"]);
            var files = folder.GetFiles();
            Array.Sort(files);
            Assert.Equal(new[] { "a.xls", "b.xls" }, files);
            // Each entry's content is its own path, so b.xls holding "sub/b.xls" proves it was
            // extracted from the subdirectory entry.
            Assert.Equal("sub/b.xls", File.ReadAllText(Path.Combine(folder.FullFolderPath, "b.xls")));
            folder.DeleteAll();

            var refused = Upload("Data.txt", new byte[1]);
            Assert.Equal("文件格式不正确。", refused.Provider["AlertMessage"]);
            Assert.Null(refused.Provider["FolderName"]);
        }

        /// <summary>
        /// The uploaded mapping sheet (076 UpConfigFile: 文件名, 单位名, 单位主代码) is read into the
        /// file-to-unit mapping; a row whose unit name is left empty is read with an empty name.
        /// </summary>
        [Fact]
        public void UploadedMappingSheetWithAnEmptyUnitNameIsRead()
        {
            var workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = workbook.CreateSheet("配置");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("文件名");
            header.CreateCell(1).SetCellValue("单位名");
            header.CreateCell(2).SetCellValue("单位主代码");
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("a.xls");
            // No cell is created in column 1 (the unit name), so the row has a gap there.
            row.CreateCell(2).SetCellValue("U1");
            var folder = new FileManage();
            var content = new MemoryStream();
            workbook.Write(content);
            // The stream is rewound after writing, so AddFile reads the workbook from its start.
            content.Position = 0;
            folder.AddFile("Config.xls", content);

            var dic = new Dictionary<string, string[]>();
            typeof(CaltaFen.ROL.Portal.Modules.ImportFromExcel.UpConfigFileFormModel)
                .GetMethod("FillDictionaryByUpFile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(new CaltaFen.ROL.Portal.Modules.ImportFromExcel.UpConfigFileFormModel(), new object[] { folder, dic });
            folder.DeleteAll();
            // Each value holds the unit name and then the main code; the missing name cell is read
            // as "" rather than null.
            Assert.Equal(new[] { "", "U1" }, dic["a.xls"]);
        }
    }
}
