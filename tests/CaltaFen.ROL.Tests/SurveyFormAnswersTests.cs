/*
 * Tests that survey answers are saved and loaded by region and data link, and that the form
 * editor's sort items are ordered by priority. The first test puts one Fake proxy in place of each
 * of two static defaults: the view definitions manager and the data access provider. The Fake
 * answers calls by method name over static dictionaries. It then saves a page, loads it back and
 * checks that answers stay per unit and data area. The second test calls a private helper method
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using com.miletra.expression.common;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The answers of a survey form in data entry (091 SurveyFormEditorBase.SaveFormData and
    /// LoadData, through SurveyFormHelper.SaveFormData / GetFormData): the page's answers, region
    /// id to data link id (the reg/lid of the published survey's inputs), are written through the
    /// survey regions' data links for the unit, task and data area, and read back the same way.
    /// </summary>
    public class SurveyFormAnswersTests
    {
        /// <summary>
        /// Answers the view definitions (the form's regions and their links) and the data access
        /// (queries over a store of values by task, data area, unit and data link) by method name.
        /// </summary>
        private class Fake : RealProxy
        {
            /// <summary>
            /// Shared by every Fake instance and every run in the process, keyed
            /// "task|area|DWDM|linkId". For example, link 11 of unit 1001 under task 7 is found at
            /// "7|&lt;area&gt;|1001|11".
            /// </summary>
            public static readonly Dictionary<string, string> Store = new Dictionary<string, string>();
            /// <summary>
            /// Form id to its regions, and region id to its links. The test fills these before the
            /// helper asks GetAllRegionsInForm and GetAllLinksInRegion.
            /// </summary>
            public static readonly Dictionary<int, List<DataRegionDefine>> Regions = new Dictionary<int, List<DataRegionDefine>>();
            public static readonly Dictionary<int, List<DataLinkDefine>> Links = new Dictionary<int, List<DataLinkDefine>>();

            private readonly Type _type;
            /// <summary>
            /// Set only on a table: the query that made it. Key and CommitChanges read the query's
            /// task, area, master keys and columns through it.
            /// </summary>
            private readonly Fake _query;
            private readonly List<DataLinkDefine> _columns = new List<DataLinkDefine>();
            /// <summary>
            /// The single row's values by link ID. It holds both the stored values copied in by
            /// ExecuteQuery and the values set later through SetAsString.
            /// </summary>
            private readonly Dictionary<int, string> _row = new Dictionary<int, string>();
            private int _taskId;
            private string _area;
            private NameValueSet _keys;
            private bool _hasRow;

            public Fake(Type type, Fake query = null) : base(type)
            {
                _type = type;
                _query = query;
            }

            private string Key(DataLinkDefine link)
            {
                // A table has no task, area or keys of its own, so it borrows those of its query.
                // The query itself uses its own.
                Fake q = _query ?? this;
                return q._taskId + "|" + q._area + "|" + q._keys["DWDM"] + "|" + link.ID;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    // A fresh Fake per interface, so the view controller, each query and each
                    // table keep separate state.
                    case "GetRuntimeViewController": result = new Fake(typeof(IRunTimeViewController)).GetTransparentProxy(); break;
                    case "GetAllRegionsInForm": result = Regions[(int)call.Args[0]]; break;
                    case "GetAllLinksInRegion": result = Links[(int)call.Args[0]]; break;
                    case "NewDataQuery": result = new Fake(typeof(IDataQuery)).GetTransparentProxy(); break;
                    case "set_DefaultTaskId": _taskId = (int)call.Args[0]; break;
                    case "set_DataAreaCode": _area = (string)call.Args[0]; break;
                    case "set_MasterKeys": _keys = (NameValueSet)call.Args[0]; break;
                    // The column index is returned, so the first column is 0, the second 1, and so
                    // on.
                    case "AddColumn": _columns.Add((DataLinkDefine)call.Args[0]); result = _columns.Count - 1; break;
                    case "ExecuteQuery":
                        var table = new Fake(typeof(IDataTable), this);
                        foreach (DataLinkDefine link in _columns)
                        {
                            string value;
                            // The table has a row only if at least one column had a stored value.
                            // Otherwise get_Count reports 0.
                            if (Store.TryGetValue(Key(link), out value)) { table._row[link.ID] = value; table._hasRow = true; }
                        }
                        result = table.GetTransparentProxy();
                        break;
                    case "get_Count": result = _hasRow ? 1 : 0; break;
                    // After an empty row is made, Count becomes 1. The row proxy shares _row with
                    // this table, so values set on the row are what CommitChanges later writes.
                    case "NewEmptyRow": _hasRow = true; result = this.GetTransparentProxyAs(typeof(IDataRow)); break;
                    // Every index gives the same single row.
                    case "get_Item": result = this.GetTransparentProxyAs(typeof(IDataRow)); break;
                    case "GetAsString":
                        string stored;
                        // A link with no value gives null.
                        result = _row.TryGetValue(((DataLinkDefine)call.Args[0]).ID, out stored) ? stored : null;
                        break;
                    case "SetAsString": _row[((DataLinkDefine)call.Args[0]).ID] = (string)call.Args[1]; break;
                    case "ValidateAll": break;
                    case "CommitChanges":
                        // Only columns present in _row are written. Values loaded by ExecuteQuery
                        // are in _row too, so a save that sets only link 13 writes 11 and 12 back
                        // unchanged; this is why the second save keeps the earlier answers.
                        foreach (DataLinkDefine link in _query._columns)
                        {
                            if (_row.ContainsKey(link.ID)) Store[Key(link)] = _row[link.ID];
                        }
                        result = true;
                        break;
                    // Any call not listed fails with the interface and method name. A new call the
                    // helper makes therefore shows up as this exception.
                    default: throw new NotSupportedException(_type.Name + "." + call.MethodName);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }

            /// <summary>The table is also its own (single) row.</summary>
            private object GetTransparentProxyAs(Type type)
            {
                // A RealProxy yields a transparent proxy only for the type it was built with. The
                // table's IDataRow face is therefore a second proxy that forwards to this one.
                return new RowView(type, this).GetTransparentProxy();
            }
        }

        /// <summary>The row of a fake table: hands its calls to the table.</summary>
        private class RowView : RealProxy
        {
            private readonly Fake _table;
            public RowView(Type type, Fake table) : base(type) { _table = table; }
            /// <summary>
            /// Forwarding to the table means reads and writes through the row use the table's own
            /// _row and _query.
            /// </summary>
            public override IMessage Invoke(IMessage msg) { return _table.Invoke(msg); }
        }

        /// <summary>
        /// Only the ID is set, since the Fake keys rows and stored values by ID alone.
        /// </summary>
        private static DataLinkDefine Link(int id)
        {
            var link = new DataLinkDefine();
            link.ID = id;
            return link;
        }

        private static DataRegionDefine Region(int id)
        {
            var region = new DataRegionDefine();
            region.ID = id;
            region.RegionKind = DataRegionKind.TDRK_NORMAL;
            return region;
        }

        private static Dictionary<string, object> Cell(string value)
        {
            // A cell shaped as posted JSON, a dictionary with a "Value" entry.
            return new Dictionary<string, object> { { "Value", value } };
        }

        private static NameValueSet Unit(string code)
        {
            var keys = new NameValueSet();
            // DWDM is the part of the master keys that Fake.Key uses to separate units.
            keys.Add("DWDM", code);
            keys.Add("SJ", "2026");
            return keys;
        }

        [Fact]
        public void SurveyAnswersAreSavedThroughTheRegionsLinksAndLoadedBack()
        {
            // Survey form 500: base region 1 (a radio option, its "other" text, a fill-blank) and
            // the additional region 2 (a dictionary topic's code).
            Fake.Regions[500] = new List<DataRegionDefine> { Region(1), Region(2) };
            // Region 1 has links 11, 12 and 13, and region 2 has link 21. The page below sends no
            // value for 13.
            Fake.Links[1] = new List<DataLinkDefine> { Link(11), Link(12), Link(13) };
            Fake.Links[2] = new List<DataLinkDefine> { Link(21) };

            // Both defaults are private static fields, so they are read and replaced by
            // reflection.
            FieldInfo views = typeof(ViewDefinitionsManagerFactory).GetField("DefaultInstance", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo access = typeof(DefaultDataAccessProvider).GetField("DefaultProvider", BindingFlags.Static | BindingFlags.NonPublic);
            object viewsBefore = views.GetValue(null), accessBefore = access.GetValue(null);
            views.SetValue(null, new Fake(typeof(IViewDefinitionsManager)).GetTransparentProxy());
            access.SetValue(null, new Fake(typeof(IDataAccessProvider)).GetTransparentProxy());
            // The old defaults are restored in finally. Otherwise the Fake proxies would stay in
            // place for every later test in the process.
            try
            {
                // What the page posts: the form data as plain (JSON) dictionaries.
                var page = new Dictionary<string, object>
                {
                    { "Fixed", new Dictionary<string, object>
                        {
                            { "1", new Dictionary<string, object> { { "11", Cell("1") }, { "12", Cell("其他：自填") } } },
                            { "2", new Dictionary<string, object> { { "21", Cell("A01") } } },
                        }
                    },
                };
                string error;
                bool saved = SurveyFormHelper.SaveFormData(7, 500, page, null, "2026", Unit("1001"), out error, false, new int[0]);
                Assert.True(saved, error);

                FormData loaded = SurveyFormHelper.GetFormData(7, 500, null, "2026", Unit("1001"));
                Assert.Equal("1", loaded.Fixed["1"]["11"].Value);
                Assert.Equal("其他：自填", loaded.Fixed["1"]["12"].Value);
                // Link 13 was never saved, and it loads as an empty string.
                Assert.Equal("", loaded.Fixed["1"]["13"].Value);
                Assert.Equal("A01", loaded.Fixed["2"]["21"].Value);

                // A second save that sends only the fill-blank keeps the other answers.
                var again = new FormData();
                again.Fixed["1"]["13"].Value = "42";
                Assert.True(SurveyFormHelper.SaveFormData(7, 500, again, null, "2026", Unit("1001"), out error, false, null), error);
                loaded = SurveyFormHelper.GetFormData(7, 500, null, "2026", Unit("1001"));
                Assert.Equal("1", loaded.Fixed["1"]["11"].Value);
                Assert.Equal("42", loaded.Fixed["1"]["13"].Value);

                // Another unit, or the same unit in another data area, has no answers yet.
                FormData other = SurveyFormHelper.GetFormData(7, 500, null, "2026", Unit("1002"));
                Assert.Equal("", other.Fixed["1"]["11"].Value);
                // Only the fourth argument differs ("2025" instead of "2026"), and the answer for
                // link 21 comes back empty.
                Assert.Equal("", SurveyFormHelper.GetFormData(7, 500, null, "2025", Unit("1001")).Fixed["2"]["21"].Value);
            }
            finally
            {
                views.SetValue(null, viewsBefore);
                access.SetValue(null, accessBefore);
            }
        }

        /// <summary>
        /// The form editor's floating-region sort from a filter template (091 FormEditorBaseHelper):
        /// the sort items are joined by their priority (Sequence), whatever order they were stored in.
        /// </summary>
        [Fact]
        public void TemplateSortItemsAreJoinedByTheirPriority()
        {
            // The helper type is not public, so it is looked up by its full name in the helper's
            // assembly.
            Type helper = typeof(SurveyFormHelper).Assembly.GetType("CaltaFen.ROL.UI.DataInput.FormEditor.FormEditorBaseHelper");
            // No constructor runs. The sort method sees only default field values.
            object instance = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(helper);
            var items = new Dictionary<string, CaltaFen.ROL.BLL.SortItemDef>
            {
                { "21", new CaltaFen.ROL.BLL.SortItemDef("时间[IdTime]+", "21") { Sequence = 2 } },
                { "22", new CaltaFen.ROL.BLL.SortItemDef("地点[IdPlace]-", "22") { Sequence = 1 } },
            };
            object expr = helper.GetMethod("OnGetItemSortExpr", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { items });
            // Sequence 1 ("地点…", key 22) comes before Sequence 2 ("时间…", key 21), even though key
            // 21 was added first. The items are joined with ';'.
            Assert.Equal("地点[IdPlace]-;时间[IdTime]+", expr);
        }
    }
}
