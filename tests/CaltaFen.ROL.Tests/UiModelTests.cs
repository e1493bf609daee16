using System;
using System.Text;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Model.Types;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// UI.Model.Types.JsonObject as the blob info header of 049's BlobDataWithInfoHeader.
    /// </summary>
    public class UiModelTests
    {
        /// <summary>A blob with a header and a text body, joined the way BlobFile joins it.</summary>
        private class TextBlob : BlobDataWithInfoHeader
        {
            public string Body;

            public JsonObject Info
            {
                get { return _infoData; }
            }

            protected override byte[] EncodeDataBytes()
            {
                var head = EncodeHeadInfo();
                var body = Encoding.UTF8.GetBytes(Body ?? "");
                var data = new byte[head.Length + body.Length];
                head.CopyTo(data, 0);
                body.CopyTo(data, head.Length);
                return data;
            }

            protected override void DecodeDataBytes(byte[] newData)
            {
                var headLength = DecodeHeadInfo(newData);
                Body = Encoding.UTF8.GetString(newData, headLength, newData.Length - headLength);
            }

            public void Change()
            {
                BlobDataChanged(this);
            }
        }

        [Fact]
        public void BlobHeaderRoundTripsThroughJson()
        {
            var blob = new TextBlob { Body = "数据" };
            blob.Info["Name"] = "报表.xls";
            blob.Info["Files"] = JsonArray.Parse("[{\"Size\":12},{\"Size\":7}]");
            blob.Change();
            var bytes = blob.DataBytes;

            var header = Encoding.UTF8.GetString(bytes, 0, 24);
            Assert.StartsWith("HeaderLength:", header);

            var loaded = new TextBlob();
            loaded.LoadData(bytes);
            Assert.Equal("数据", loaded.Body);
            Assert.Equal("报表.xls", loaded.Info["Name"]);
            var files = Assert.IsType<JsonArray>(loaded.Info["Files"]);
            Assert.Equal(7L, ((JsonObject)files[1])["Size"]);
            Assert.Null(loaded.Info["Missing"]);
        }

        [Fact]
        public void DataWithoutHeaderIsRejected()
        {
            var blob = new TextBlob();
            Assert.Throws<ArgumentException>(() => blob.LoadData(Encoding.UTF8.GetBytes("no header here at all, none")));
        }
    }
}
