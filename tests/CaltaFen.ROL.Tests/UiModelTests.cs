/*
 * Covers the in-process model engine and the blob info header. A small sum model and its provider
 * define run through a UIControl under a UIEngine. The first request loads as new and later ones
 * as postbacks, commands reach Action, and a model's exception comes back to the caller, while an
 * unknown model type only marks its define. A text blob writes a JSON header before a UTF-8 body
 * and reads both back. A web log control's init and load events are driven by reflection under a
 * fake HttpContext, which is put back afterwards together with the client configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

// A web control's request (HttpContext) makes Mono's System.Web take over the configuration system
// (see TestConfig): the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>An engine model as the modules write them: Load, then the commands of the request.</summary>
public class UiModelTestSumModel : CaltaFen.ROL.UI.Core.Model
{
    /// <summary>
    /// Load runs before the command of each request and records whether the engine treated the
    /// request as a postback, so the test can tell the first Action from later ones.
    /// </summary>
    public override void Load()
    {
        Provider["Loaded"] = IsPostBack ? "again" : "first";
    }

    public override void Action(string name)
    {
        // A and B are unboxed straight to int, so the provider must hold ints for both or the cast
        // throws.
        if (name == "Add") Provider["Sum"] = (int)Provider["A"] + (int)Provider["B"];
        // The test expects this exception to reach the caller of the control with its message
        // unchanged.
        if (name == "Fail") throw new InvalidOperationException("sum failed");
    }
}

/// <summary>The provider define of the sum model: its public properties.</summary>
public class UiModelTestSumProvider
{
    /// <summary>
    /// The engine is given this type by its full name; its property names match the keys the model
    /// reads and writes.
    /// </summary>
    public int A { get; set; }
    public int B { get; set; }
    public int Sum { get; set; }
    public string Loaded { get; set; }
}

namespace CaltaFen.ROL.Tests
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// UI.Model.Types.JsonObject as the blob info header of 049's BlobDataWithInfoHeader.
    /// </summary>
    public class UiModelTests
    {
        /// <summary>A blob with a header and a text body, joined the way BlobFile joins it.</summary>
        private class TextBlob : BlobDataWithInfoHeader
        {
            public string Body;

            /// <summary>
            /// Exposes the header object so the test can fill it before encoding and read it after
            /// loading.
            /// </summary>
            public JsonObject Info
            {
                get { return _infoData; }
            }

            protected override byte[] EncodeDataBytes()
            {
                // The header goes first because decoding learns where the body starts from the
                // length DecodeHeadInfo returns. For example, a 40-byte header and the 6-byte body
                // of the two characters used below give 46 bytes, with the body at offset 40.
                var head = EncodeHeadInfo();
                // A null body is written as no bytes and loads back as an empty string.
                var body = Encoding.UTF8.GetBytes(Body ?? "");
                var data = new byte[head.Length + body.Length];
                head.CopyTo(data, 0);
                body.CopyTo(data, head.Length);
                return data;
            }

            protected override void DecodeDataBytes(byte[] newData)
            {
                var headLength = DecodeHeadInfo(newData);
                // Everything after the header is the body: the byte count is the total length
                // minus the header length.
                Body = Encoding.UTF8.GetString(newData, headLength, newData.Length - headLength);
            }

            public void Change()
            {
                // Raises the base class's change notice; the round-trip test calls it after
                // editing Info and before reading DataBytes.
                BlobDataChanged(this);
            }
        }

        /// <summary>
        /// Values are held in a plain dictionary. The Getting and Setted hooks do nothing, so
        /// values pass only through the indexer.
        /// </summary>
        internal class ValuesProvider : IProvider
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

            public void Getting(ModelDefine modelDefine, CaltaFen.ROL.UI.Core.Defines.ProviderDefine providerDefine)
            {
            }

            public object this[string key]
            {
                // A missing key reads as null instead of throwing, which the unknown-type test
                // relies on when it checks Sum.
                get { object value; Values.TryGetValue(key, out value); return value; }
                set { Values[key] = value; }
            }

            public void Setted(ModelDefine modelDefine, CaltaFen.ROL.UI.Core.Defines.ProviderDefine providerDefine)
            {
            }
        }

        /// <summary>
        /// Builds a control in the Sum domain with a single model define named ModelNSum; actions
        /// address it as that name, a dot and the command.
        /// </summary>
        private static UIControl NewControl(ValuesProvider provider, string modelType)
        {
            var control = new UIControl { DomainName = "Sum" };
            control.Models.Add(new ModelDefine
            {
                Name = "ModelNSum",
                ModelType = modelType,
                ProviderType = typeof(UiModelTestSumProvider).FullName,
                Provider = provider
            });
            return control;
        }

        [Fact]
        public void ControlActionRunsTheModelInProcess()
        {
            // The control's actions run while this engine is in place; it is disposed when the
            // block ends.
            using (new UIEngine(null, false))
            {
                var provider = new ValuesProvider();
                provider.Values["A"] = 2;
                provider.Values["B"] = 3;
                var control = NewControl(provider, "UiModelTestSumModel");

                control.Action("ModelNSum.Add");
                Assert.Equal(5, provider.Values["Sum"]);
                Assert.Equal("first", provider.Values["Loaded"]);

                // An empty action still loads the model, and the model now reports a postback.
                control.Action("");
                Assert.Equal("again", provider.Values["Loaded"]);

                // ThrowsAny accepts a wrapping exception type, but the message must still be the
                // model's own.
                var error = Assert.ThrowsAny<Exception>(() => control.Action("ModelNSum.Fail"));
                Assert.Equal("sum failed", error.Message);
            }
        }

        [Fact]
        public void UnknownModelTypeIsReportedOnTheDefine()
        {
            using (new UIEngine(null, false))
            {
                var provider = new ValuesProvider();
                var control = NewControl(provider, "NoSuchModelType");
                // An unknown model type does not throw: the failure shows only in the define's
                // State and in Sum never being written.
                control.Action("ModelNSum.Add");
                Assert.Equal(ModelStateCode.NotFound, control.Models[0].State);
                Assert.Null(provider.Values["Sum"]);
            }
        }

        [Fact]
        public void BlobHeaderRoundTripsThroughJson()
        {
            var blob = new TextBlob { Body = "数据" };
            blob.Info["Name"] = "报表.xls";
            // A nested array of objects checks that parsed JSON values also survive the header
            // encoding.
            blob.Info["Files"] = JsonArray.Parse("[{\"Size\":12},{\"Size\":7}]");
            blob.Change();
            var bytes = blob.DataBytes;

            // Only the first 24 bytes are decoded, enough to check the header's text prefix.
            var header = Encoding.UTF8.GetString(bytes, 0, 24);
            Assert.StartsWith("HeaderLength:", header);

            var loaded = new TextBlob();
            loaded.LoadData(bytes);
            Assert.Equal("数据", loaded.Body);
            Assert.Equal("报表.xls", loaded.Info["Name"]);
            // Arrays come back as ArrayList, their elements as JsonObject, and numbers as int.
            var files = Assert.IsType<System.Collections.ArrayList>(loaded.Info["Files"]);
            Assert.Equal(7, ((JsonObject)files[1])["Size"]);
            Assert.Null(loaded.Info["Missing"]);
        }

        [Fact]
        public void DataWithoutHeaderIsRejected()
        {
            var blob = new TextBlob();
            // Bytes without the header prefix are refused with ArgumentException rather than read
            // as a body.
            Assert.Throws<ArgumentException>(() => blob.LoadData(Encoding.UTF8.GetBytes("no header here at all, none")));
        }
        /// <summary>
        /// OnInit and OnLoad are protected on Control, so they are invoked by reflection with empty
        /// event args, in the order a page runs them.
        /// </summary>
        private static void RunPageEvent(System.Web.UI.Control control, string method)
        {
            typeof(System.Web.UI.Control)
                .GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void ImportLogControlShowsTheResultLeftInTheDomain()
        {
            // The current context is saved here and restored in finally, because
            // HttpContext.Current is shared state that later tests also see.
            var previous = System.Web.HttpContext.Current;
            System.Web.HttpContext.Current = new System.Web.HttpContext(
                new System.Web.HttpRequest("LogInfo.ascx", "http://localhost/LogInfo.ascx", ""),
                new System.Web.HttpResponse(new System.IO.StringWriter()));
            try
            {
                var domain = new CaltaFen.ROL.UI.Model.ModelDomain("DataImport");
                // The result is placed in the domain's user state before the control loads, and
                // the control must read it from there.
                domain.UserState["DataImportResult"] = "12 rows imported";
                var control = new CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo { Domain = domain };

                RunPageEvent(control, "OnInit");
                RunPageEvent(control, "OnLoad");

                // The control registers its model in the domain under WebFormModel, and that same
                // instance is its only model.
                var model = domain["WebFormModel"];
                Assert.Same(model, Assert.Single(control.Models));
                var provider = Assert.IsType<CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo.WebFormProvider>(model.Provider);
                Assert.Equal("12 rows imported", provider.LogContent);

                // two controls of one request, given no domain, share one and its models
                var first = new CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo();
                var second = new CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo();
                // Neither control has a domain set, so OnInit must obtain one for the request, and
                // the second control must reuse the first one's domain and models.
                RunPageEvent(first, "OnInit");
                RunPageEvent(second, "OnInit");
                Assert.Same(first.Domain, second.Domain);
                Assert.Same(first.Models[0], second.Models[0]);
            }
            finally
            {
                System.Web.HttpContext.Current = previous;
                // A web request changes the configuration system, so the client configuration is
                // put back for the tests that follow.
                TestConfig.UseClientConfig();
            }
        }
    }
}
