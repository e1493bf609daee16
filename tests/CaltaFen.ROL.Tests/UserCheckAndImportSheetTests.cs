/*
 * Three separate checks on user handling. A user's mobile phone check rejects wrong lengths and
 * letters. A user import sheet is read into login-to-unit-code links. TripleDES text comes back
 * from its cipher, with equal plaintext blocks giving different cipher blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Authority.ImportExport;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UserService;
using NPOI.HSSF.UserModel;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Authority (part 019): a user's data check; the user import sheet; the TripleDES helper.
    /// </summary>
    public class UserCheckAndImportSheetTests
    {
        [Fact]
        public void UserCheckRejectsAMobilePhoneOfWrongLengthOrWithLetters()
        {
            IUser user = new RolUser(5, "zhang", "张三");
            user.MobilePhone = "1381234567";
            // Ten digits fail. Assert.Throws wants exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => user.check());

            user.MobilePhone = "1381234567a";
            Assert.Throws<Exception>(() => user.check());

            user.MobilePhone = "13812345678";
            // Eleven digits pass without throwing.
            user.check();
        }

        [Fact]
        public void UserImportSheetTakesTheUnitCodesOfACellTypedWithSpacesAndATrailingSeparator()
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("users");
            var head = sheet.CreateRow(0);
            head.CreateCell(0).SetCellValue("登录名");
            head.CreateCell(1).SetCellValue("姓名");
            head.CreateCell(2).SetCellValue("所属单位");
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("zhang");
            row.CreateCell(1).SetCellValue("张三");
            // The spaces are trimmed and the empty piece after the final ';' is dropped, giving
            // "A01" and "B02".
            row.CreateCell(2).SetCellValue("A01; B02;");
            var bytes = new MemoryStream();
            workbook.Write(bytes);

            // The sheet is read in the constructor, since the result is taken from the private
            // _data field right after it, with no other call.
            var util = new ImportUserUtil(1, new UploadFileStream.Section("users.xls", new MemoryStream(bytes.ToArray())));

            object data = typeof(ImportUserUtil).GetField("_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(util);
            var links = (Dictionary<string, List<string>>)data.GetType().GetProperty("UserEntityLink").GetValue(data);
            Assert.Equal(new[] { "A01", "B02" }, links["zhang"]);
        }

        [Fact]
        public void TripleDesHelperChainsTheBlocksWithTheGivenIv_AndDecryptsTheTextBack()
        {
            // two equal 8-byte blocks give two different cipher blocks
            byte[] cipher = Convert.FromBase64String(CommonHelper.TripleDESHelper.Encrypt("ABCDEFGHABCDEFGH", "key", "iv", true));
            // Bytes 0–7 and 8–15 hold the cipher blocks of the two equal plaintext blocks
            // "ABCDEFGH", and they must differ.
            Assert.NotEqual(BitConverter.ToString(cipher, 0, 8), BitConverter.ToString(cipher, 8, 8));
            Assert.Equal("ABCDEFGHABCDEFGH", CommonHelper.TripleDESHelper.Decrypt(Convert.ToBase64String(cipher), "key", "iv", true));
        }
    }
}
