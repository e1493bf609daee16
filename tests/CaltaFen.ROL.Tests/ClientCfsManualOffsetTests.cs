using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Communicate;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 029's offset-entry handler (the client CttSIHandler), against a listener of its own: a manual
    /// offset adds the server's entry to the entry cache and takes the chosen records out of the
    /// non-offset cache.
    /// </summary>
    public class ClientCfsManualOffsetTests
    {
        private static CommonCldModel Record(int tableId, string rowNum)
        {
            return new CommonCldModel { TableID = tableId, RowNum = rowNum, Ccct_Srccomp = "A01", Ccct_Money = 100m };
        }

        // Manual offset: the server makes the entry from the chosen non-offset records; the handler
        // adds it to the entry cache and takes exactly those records out of the non-offset cache.
        [Fact]
        public async Task AManualOffsetMovesTheChosenRecordsIntoTheServersEntry()
        {
            // the handler's first use (its static constructor) makes its proxy and asks the option: when no other test
            // made that first use, it is made here against a listener of its own
            string firstPrefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/first/";
            HttpListener first = new HttpListener();
            first.Prefixes.Add(firstPrefix);
            first.Start();
            ClientCfsTests.Serve(first,
                "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>",
                "<IsSetPermillageResponse xmlns=\"http://tempuri.org/\"><IsSetPermillageResult>false</IsSetPermillageResult></IsSetPermillageResponse>");
            Assert.True(Proxy.Login("alice", "5EBE2294", firstPrefix).Result);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CttSIHandler).TypeHandle);
            first.Stop();

            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/rol/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                Task<List<string>> served = ClientCfsTests.Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>",
                    "<IsSetPermillageResponse xmlns=\"http://tempuri.org/\"><IsSetPermillageResult>true</IsSetPermillageResult></IsSetPermillageResponse>",
                    "<ManualCttResponse xmlns=\"http://tempuri.org/\"><ManualCttResult><Ccss_Id>42</Ccss_Id><Ccss_Cttmoney>100</Ccss_Cttmoney></ManualCttResult></ManualCttResponse>");
                Assert.True(Proxy.Login("alice", "5EBE2294", prefix).Result);
                // the handler keeps the proxy its first use made: this test's is made against the listener
                typeof(CttSIHandler).GetField("provider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Proxy.GetInstance<ICttSIHandler>());
                CttSIHandler.SetPermillage();

                CttSIHandler.CttSIList = new List<CttSubItems>();
                CttSIHandler.NonCttRecordList = new List<CommonCldModel> { Record(1, "5"), Record(1, "6"), Record(2, "5") };
                CttSubItems chosen = new CttSubItems { SIInfo = new List<CommonCldModel> { Record(1, "5"), Record(2, "5") } };

                CttSubItems entry = CttSIHandler.ManualCtt(chosen, 7, "DA", "A00", "2026-11");

                Assert.Equal(42, entry.Ccss_Id);
                Assert.True(CttSIHandler.IsSetPermillage);
                Assert.Same(entry, CttSIHandler.CttSIList.Single());
                Assert.Equal(new[] { "1:6" }, CttSIHandler.NonCttRecordList.Select(r => r.TableID + ":" + r.RowNum).ToArray());
                List<string> requests = await served;
                Assert.StartsWith("/rol/webservice/CttSIHandler.asmx|\"http://tempuri.org/ManualCtt\"|", requests[2]);
                Assert.Contains("<taskId>7</taskId>", requests[2]);
                Assert.Contains("<dwzdm>A00</dwzdm>", requests[2]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }
    }
}
