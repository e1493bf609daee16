using System;
using System.IO;
using CaltaFen.ROL.BLL;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Changing the permillage option (021): the callback empties the folder of static form pages
    /// (Data\FormStyle under the application base) through FormHtmlGenerator.DeleteAllFiles, which
    /// deletes only the files directly inside it and leaves subfolders.
    /// </summary>
    public class GridHtmlTests
    {
        [Fact]
        public void PermillageChangeDeletesStaticFormPages()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\FormStyle");
            Directory.CreateDirectory(Path.Combine(folder, "keep"));
            string page = Path.Combine(folder, "Default_12.html");
            File.WriteAllText(page, "<table></table>");

            new SetSystemOptionCallBackPermillage().SetSystemOptionCallBack("UseGroupingForNumber", "Data", true);

            Assert.False(File.Exists(page));
            Assert.True(Directory.Exists(Path.Combine(folder, "keep")));
        }
    }
}
