using System.Collections.Generic;
using System.IO;
using System.Text;
using CaltaFen.ROL.Client.WinMain.DllFileLoad.Update;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class UpdateIniAndTaskExtensionTests
    {
        private static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "updateini-" + Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        // The client's update fingerprint: every file of the program folder goes into the ini with
        // its MD5 (it has no file version), and reads back from it.
        [Fact]
        public void UpdateIniHoldsEachFileOfTheFolder()
        {
            string app = NewFolder();
            string ini = Path.Combine(NewFolder(), "update.ini");
            File.WriteAllText(Path.Combine(app, "a.txt"), "hello");
            File.WriteAllText(Path.Combine(app, "b.dat"), "world");

            Assert.True(ClientIniFactory.CreateUpdateIni(ini, app));
            List<ClientFileInfo> infos = ClientIniFactory.GetFileInfos(ini);

            // Directory.GetFiles gives the file system's order.
            infos.Sort((x, y) => string.CompareOrdinal(x.FileName, y.FileName));
            Assert.Equal(new[] { "a.txt", "b.dat" }, infos.ConvertAll(i => i.FileName).ToArray());
            string md5 = ClientIniFactory.NewFileAttrInstance().GetFileMd5(Path.Combine(app, "a.txt"));
            Assert.False(string.IsNullOrEmpty(md5));
            Assert.Equal(md5, infos[0].FileMd5);
            Assert.False(infos[0].IsReg);
            Assert.Contains("[a.txt]", File.ReadAllText(ini));
        }

        // An ini written by hand: comments, blank lines, spaces around '=', and idents in other case.
        [Fact]
        public void HandWrittenIniIsRead()
        {
            string ini = Path.Combine(NewFolder(), "update.ini");
            File.WriteAllText(ini, "; files\r\n\r\n[x.dll]\r\nregfile = 1\r\nFileMD5=abc\r\n[y.dll]\r\nFileVersion=1.2.0.0\r\n", Encoding.Default);

            List<ClientFileInfo> infos = ClientIniFactory.GetFileInfos(ini);

            Assert.Equal(2, infos.Count);
            Assert.True(infos[0].IsReg);
            Assert.Equal("abc", infos[0].FileMd5);
            Assert.False(infos[1].IsReg);
            Assert.Equal("1.2.0.0", infos[1].FileVersion);
        }

        // Task extension settings go through the JavaScriptSerializer of JsonManager.
        [Fact]
        public void TaskExtensionRoundTrip()
        {
            var settings = new Dictionary<string, string> { { "mode", "auto" }, { "limit", "3" } };

            string json = TaskExtensionSerializer.Serialize(settings);
            var back = TaskExtensionSerializer.Deserialize<Dictionary<string, string>>(json);

            Assert.Equal("{\"mode\":\"auto\",\"limit\":\"3\"}", json);
            Assert.Equal("3", back["limit"]);
        }
    }
}
