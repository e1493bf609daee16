/*
 * Covers two web features. The first serves one file out of an attachment form's BLOB, chosen by
 * the file's GUID. The second builds a form pop-up URL whose InitForms value is a session key,
 * then reads the form list back under that key. Both tests drive the real classes through private
 * members set or called by reflection, and put the global state they change back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.ResourceManager;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 060's form pop-up over given forms (TableItemWebTab, FieldTableItemTab): the URL's InitForms
    /// value is the session key under which 069's FormTreeWithSearch page reads the forms.
    /// 091's AttachmentsProvider: the page asks for one template file of an attachment form by
    /// formId and attach (the file's FileGuid); the form's binary data is a BlobFiles container.
    /// </summary>
    public class AttachmentTemplateAndFormPopUpTests
    {
        /// <summary>
        /// Builds a request to res.axd that carries only the given query string and asks the
        /// provider for its source. It reads the private _content field of the ByteResponse,
        /// because the bytes are not exposed in any other way.
        /// </summary>
        private static byte[] Get(AttachmentsProvider provider, string query)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/res.axd", query), new HttpResponse(new StringWriter()));
            var response = (ResourceResponse.ByteResponse)provider.GetSource(context);
            return (byte[])typeof(ResourceResponse.ByteResponse)
                .GetField("_content", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(response);
        }

        [Fact]
        public void AttachmentTemplateFileIsServedByItsGuid()
        {
            // Packs two named files into one BlobFiles container; its DataBytes becomes the
            // attachment form's binary data, in the same layout the provider unpacks.
            var files = new BlobFiles();
            var first = new BlobSection { FileName = "a.txt", DataStream = new MemoryStream(Encoding.UTF8.GetBytes("first file")) };
            var second = new BlobSection { FileName = "b.txt", DataStream = new MemoryStream(Encoding.UTF8.GetBytes("the second")) };
            files.AddFile(first);
            files.AddFile(second);
            var form = new FormDefine();
            form.ID = 12;
            form.FormType = FormType.FORM_TYPE_ATTACHMENT;
            form.BinaryData = files.DataBytes;

            var provider = new AttachmentsProvider();
            // Swaps the provider's private m_SyncDao for a fake that returns the form only for
            // QueryFormById with ID 12, so any other form ID finds nothing.
            typeof(AttachmentsProvider).GetField("m_SyncDao", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(provider, FakeInterface.Of<IRunTimeViewController>((name, args) => name == "QueryFormById" && (int)args[0] == form.ID ? form : null));
            try
            {
                // Each GUID returns its own file's contents whatever the order of the requests,
                // and a GUID that is in no section gives an empty byte array, not an exception.
                Assert.Equal("the second", Encoding.UTF8.GetString(Get(provider, "formId=12&attach=" + second.FileGuid)));
                Assert.Equal("first file", Encoding.UTF8.GetString(Get(provider, "formId=12&attach=" + first.FileGuid)));
                Assert.Empty(Get(provider, "formId=12&attach=" + Guid.NewGuid()));
            }
            finally
            {
                // This sits in finally so that it runs even when an assert throws.
                TestConfig.UseClientConfig();
            }
        }

        [Fact]
        public void FormPopUpOverGivenFormsFindsThemUnderItsInitFormsKey()
        {
            // HttpContext.Current is static, so it is kept here and restored at the end, so later
            // tests do not see this fake context.
            var current = HttpContext.Current;
            try
            {
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                // The URL builder stores the forms in session state, so the fake context needs an
                // in-process session container before the call.
                SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = http;

                string url = CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormTreeWithSearchService
                    .GetFormTreeWithSearchUrl("d1", "formula", new List<int> { 5, 7 });
                // The InitForms value is read from the query part, everything after the first
                // question mark of the URL.
                string key = HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1))["InitForms"];
                // GetInItForms is private and static on the portal's service, so reflection calls
                // it with the key, just as that page would.
                var forms = (List<int>)typeof(CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchService)
                    .GetMethod("GetInItForms", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { key });
                Assert.Equal(new[] { 5, 7 }, forms.ToArray());
            }
            finally
            {
                // The context is restored before the config reset, and both run even if the lookup
                // or the assert fails.
                HttpContext.Current = current;
                TestConfig.UseClientConfig();
            }
        }
    }
}
