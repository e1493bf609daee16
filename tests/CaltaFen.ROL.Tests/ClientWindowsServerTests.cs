using System;
using System.Collections.Generic;
using CaltaFen.ROL.Client.DataSource.DefinitionsImpl.Data;
using CaltaFen.ROL.DataModel.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's windows and caches against the engine's models: what the server's engine finds
    /// for the model types and providers the client names.
    /// </summary>
    public class ClientWindowsServerTests
    {
        /// <summary>The members 030's ParamModelCaller sends (Get) and reads back (Set) through "ParamProvider".</summary>
        public class ParamProviderDefine
        {
            public List<object> ParameterList { get; set; }
            public ControllerDesc ControllerDesc { get; set; }
            public string MethodName { get; set; }
            public bool UseROLContext { get; set; }
            public FactoryDesc FactoryDesc { get; set; }
            public object Result { get; set; }
        }

        /// <summary>
        /// 030: the client's definitions manager asks a table definition through ParamModelCaller;
        /// the engine's ParameterModel takes the manager of the described factory, its runtime
        /// controller, and calls the method with the caller's parameters; the answer comes back
        /// as the client controller's result. A server controller's refusal comes back as the error.
        /// </summary>
        [Fact]
        public void DefinitionCallsRunOnTheFactorysControllerThroughParameterModel()
        {
            var table = new TableDefine();
            var asked = new List<string>();
            IDataDefinitionsRuntimeController runtime = Stand.Of<IDataDefinitionsRuntimeController>((n, a) =>
            {
                asked.Add(n + "|" + string.Join(",", a));
                if (n == "QueryAllTableDefineByTask") throw new InvalidOperationException("无授权许可");
                return n == "QueryTableDefineByCodeInTask" ? table : null;
            });
            var defs = CsDataInputRound11Tests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance",
                Stand.Of<IDataDefinitionsManager>((n, a) => n == "GetRuntimeController" ? runtime : null));
            try
            {
                TableDefine found = null;
                Exception refused = null;
                ClientMiscRound6Tests.RunUi(() =>
                {
                    using (var engine = new UIEngine(null, false))
                    {
                        engine.DefineServer.Register("ParamProvider", engine.DefineServer.GetDefine(typeof(ParamProviderDefine).FullName));
                        IDataDefinitionsRuntimeController client = new DataDefinitionManger().GetRuntimeController();
                        found = client.QueryTableDefineByCodeInTask(7, "F01");
                        refused = Record.Exception(() => client.QueryAllTableDefineByTask(7));
                    }
                });

                Assert.Same(table, found);
                Assert.Equal("QueryTableDefineByCodeInTask|7,F01", asked[0]);
                // the client's engine asks again after an error before it gives up
                Assert.All(asked.GetRange(1, asked.Count - 1), a => Assert.Equal("QueryAllTableDefineByTask|7", a));
                Assert.NotNull(refused);
                Assert.Contains("无授权许可", refused.Message);

                // in one assembly the factory may hand out the client's own caller (030): that
                // comes back to ParameterModel, which says so instead of calling itself without end
                CsDataInputRound11Tests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", (IDataDefinitionsManager)new DataDefinitionManger());
                ClientMiscRound6Tests.RunUi(() =>
                {
                    using (var engine = new UIEngine(null, false))
                    {
                        engine.DefineServer.Register("ParamProvider", engine.DefineServer.GetDefine(typeof(ParamProviderDefine).FullName));
                        refused = Record.Exception(() => new DataDefinitionManger().GetRuntimeController().QueryTableDefine(5));
                    }
                });
                Assert.Contains("ParameterModel", refused.Message);
            }
            finally
            {
                CsDataInputRound11Tests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
            }
        }
    }
}
