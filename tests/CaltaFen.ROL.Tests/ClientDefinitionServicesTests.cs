/*
 * Checks the client's definition web-service callers against an HttpListener that answers SOAP
 * calls on a free loopback port. Each test queues canned answers with ServeOnce before making the
 * blocking client call, and ServeOnce answers exactly one request. The test then checks both the
 * value the caller parsed and the request text captured as path, SOAPAction and body. Calls that
 * make two requests chain two ServeOnce awaits inside one Task.Run, so the answers go out in
 * request order. Every test stops its listener in finally.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CaltaFen.ROL.Client.DefinitionWSImpl;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's definition web-service callers (031 EntityViewDesigntimeCtrlWSImpl,
    /// FormulaVarDefinitionsDesignCtrlWSImpl, DesignTimeViewCtrlWSImpl, PrintTempletDesignCtrlWSImpl)
    /// against a stand-in that answers one SOAP call: the request each sends and how it reads the
    /// answer or the server's error.
    /// </summary>
    public class ClientDefinitionServicesTests
    {
        private static int FreePort()
        {
            // Binding to port 0 lets the operating system pick an unused port, which is read back
            // and released.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // Serves one SOAP call, answering with the given body; returns path|SOAPAction|request.
        private static Task<string> ServeOnce(HttpListener listener, string body)
        {
            // GetContext blocks until a request arrives, so it runs on a pool thread while the
            // test makes the call.
            return Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                string request;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                {
                    // Joining path, SOAPAction header and body with "|" lets tests use StartsWith
                    // on the path and Contains on the action or a body element.
                    request = ctx.Request.Url.AbsolutePath + "|" + ctx.Request.Headers["SOAPAction"] + "|" + reader.ReadToEnd();
                }
                // The given body is wrapped in a SOAP 1.1 envelope and encoded as UTF-8, matching
                // the content type set below.
                byte[] bytes = Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + body + "</soap:Body></soap:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                // The length is set from the encoded bytes before writing; closing the response
                // sends it.
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return request;
            });
        }

        [Fact]
        public async Task AnEntityViewIsReadFromTheServersEntityViewService()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/EntityViewService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                // The answer is queued before the call, because QueryEntityView blocks until a
                // response comes back.
                Task<string> served = ServeOnce(listener,
                    "<QueryEntityViewByIdResponse xmlns=\"http://tempuri.org/\"><QueryEntityViewByIdResult>" +
                    "<ID>7</ID><Title>单位</Title><TableID>3</TableID><IsDefault>true</IsDefault><CaptionFieldsStr>4;9</CaptionFieldsStr>" +
                    "<CacheMode>ec_Complete</CacheMode><ShowCode>false</ShowCode>" +
                    "</QueryEntityViewByIdResult></QueryEntityViewByIdResponse>");

                EntityViewDefine view = new EntityViewDesigntimeCtrlWSImpl(url).QueryEntityView(7);

                Assert.Equal(7, view.ID);
                Assert.Equal("单位", view.Title);
                Assert.Equal(3, view.TableID);
                Assert.True(view.IsDefault);
                // CaptionFieldsStr "4;9" comes back as the id list {4, 9}, split on ';'.
                Assert.Equal(new[] { 4, 9 }, view.CaptionFieldsID);
                // CacheMode arrives as the enum member's name and is read back to that member.
                Assert.Equal(EntityCacheMode.ec_Complete, view.CacheMode);
                Assert.False(view.ShowCode);
                string request = await served;
                Assert.StartsWith("/rol/webservice/EntityViewService.asmx|", request);
                Assert.Contains("http://tempuri.org/QueryEntityViewById", request);
                // The id is sent as the entityViewId element of a QueryEntityViewById call.
                Assert.Contains("<entityViewId>7</entityViewId>", request);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task AnEntityViewTheServerRefusesToInsertRaisesItsMessage()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/EntityViewService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                Task<string> served = ServeOnce(listener,
                    "<InsertEntityViewResponse xmlns=\"http://tempuri.org/\"><InsertEntityViewResult>" +
                    "<HasErr>true</HasErr><ErrMessage>视图标题重复</ErrMessage></InsertEntityViewResult></InsertEntityViewResponse>");
                EntityViewDefine view = new EntityViewDefine { Title = "单位", TableID = 3, CaptionFieldsStr = "4" };

                // An answer with HasErr true surfaces as a plain Exception whose message is
                // ErrMessage.
                Exception ex = Assert.Throws<Exception>(() => new EntityViewDesigntimeCtrlWSImpl(url).InsertEntityView(view));

                Assert.Equal("视图标题重复", ex.Message);
                string request = await served;
                // The request carries the view's fields as elements, so the insert was sent even
                // though it was refused.
                Assert.Contains("<Title>单位</Title>", request);
                Assert.Contains("<CaptionFieldsStr>4</CaptionFieldsStr>", request);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task DeletingATasksFormulaVariablesGivesTheCountTheServerReports()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/FormulaService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                Task<string> served = ServeOnce(listener,
                    "<DeleteFormulaVarsByTaskIdResponse xmlns=\"http://tempuri.org/\"><DeleteFormulaVarsByTaskIdResult>" +
                    "<HasErr>false</HasErr><ErrMessage>5</ErrMessage></DeleteFormulaVarsByTaskIdResult></DeleteFormulaVarsByTaskIdResponse>");

                // With HasErr false, the deleted count is read from the ErrMessage text, so "5"
                // gives 5.
                int deleted = new FormulaVarDefinitionsDesignCtrlWSImpl(url).DeleteByTask(12);

                Assert.Equal(5, deleted);
                string request = await served;
                Assert.Contains("http://tempuri.org/DeleteFormulaVarsByTaskId", request);
                Assert.Contains("<taskId>12</taskId>", request);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task DeletingATasksLinksDeletesTheLinksOfThatTask()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/TaskLinkService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                // The second ServeOnce starts only after the first has answered, which matches
                // DeleteLink's query-then-delete order.
                Task<string[]> served = Task.Run(async () => new[] {
                    await ServeOnce(listener,
                        "<QueryLinksByTaskResponse xmlns=\"http://tempuri.org/\"><QueryLinksByTaskResult>" +
                        "<TaskLinkDefine><Id>31</Id><Code>1</Code><TaskId>4</TaskId><LinkTaskId>9</LinkTaskId></TaskLinkDefine>" +
                        "</QueryLinksByTaskResult></QueryLinksByTaskResponse>"),
                    await ServeOnce(listener,
                        "<DeleteLinkByDefineResponse xmlns=\"http://tempuri.org/\"><DeleteLinkByDefineResult>1</DeleteLinkByDefineResult></DeleteLinkByDefineResponse>") });

                // DeleteLink(4) reads task 4's links and deletes them by their defines. One link
                // (Id 31) is returned, so the count is 1.
                int deleted = new TaskLinkCtrlWSImpl(url).DeleteLink(4);

                Assert.Equal(1, deleted);
                string[] requests = await served;
                Assert.Contains("http://tempuri.org/QueryLinksByTask", requests[0]);
                Assert.Contains("<currentTaskId>4</currentTaskId>", requests[0]);
                Assert.Contains("http://tempuri.org/DeleteLinkByDefine", requests[1]);
                // The delete request carries the define read in the first answer, identified by Id
                // 31.
                Assert.Contains("<Id>31</Id>", requests[1]);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task DeletingAGroupsFormTemplateInDesignDeletesTheDesignTemplate()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/PrintTempletService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                // The template is first looked up by group and form, then deleted by the ID that
                // lookup returns.
                Task<string[]> served = Task.Run(async () => new[] {
                    await ServeOnce(listener,
                        "<QueryPrintTempletByFormIdResponse xmlns=\"http://tempuri.org/\"><QueryPrintTempletByFormIdResult>" +
                        "<ID>41</ID><TempletGroupId>3</TempletGroupId><FormId>5</FormId></QueryPrintTempletByFormIdResult></QueryPrintTempletByFormIdResponse>"),
                    await ServeOnce(listener,
                        "<DeletePrintTempletResponse xmlns=\"http://tempuri.org/\"><DeletePrintTempletResult><HasErr>false</HasErr></DeletePrintTempletResult></DeletePrintTempletResponse>") });

                new PrintTempletDesignCtrlWSImpl(url).DelPrintTempletByFormId(3, 5);

                string[] requests = await served;
                Assert.Contains("http://tempuri.org/QueryPrintTempletByFormId", requests[0]);
                Assert.Contains("<groupId>3</groupId>", requests[0]);
                Assert.Contains("<formId>5</formId>", requests[0]);
                Assert.Contains("http://tempuri.org/DeletePrintTemplet", requests[1]);
                // The printTempletId 41 is the ID from the first answer, not one the test passed
                // in.
                Assert.Contains("<printTempletId>41</printTempletId>", requests[1]);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task AFormsReportDataIsReadFromTheServersFormService()
        {
            string url = "http://localhost:" + FreePort() + "/rol/webservice/FormService.asmx";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
            listener.Start();
            try
            {
                Task<string> served = ServeOnce(listener,
                    "<QueryFormDefineByIdResponse xmlns=\"http://tempuri.org/\"><QueryFormDefineByIdResult>" +
                    "<ID>5</ID><Title>资产负债表</Title><BinaryData>AQID</BinaryData>" +
                    "</QueryFormDefineByIdResult></QueryFormDefineByIdResponse>");

                // Only the URL is given here; the other constructor arguments are null.
                string reportData = new DesignTimeViewCtrlWSImpl(null, url, null).GetReportDataFromForm(5);

                // BinaryData is returned as the same text the server sent, without conversion.
                Assert.Equal("AQID", reportData);
                string request = await served;
                Assert.StartsWith("/rol/webservice/FormService.asmx|", request);
                Assert.Contains("http://tempuri.org/QueryFormDefineById", request);
                Assert.Contains("<formId>5</formId>", request);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
