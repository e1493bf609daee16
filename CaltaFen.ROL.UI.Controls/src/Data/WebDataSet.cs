using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using Newtonsoft.Json;

namespace CaltaFen.ROL.UI.Controls.Data
{
    /// <summary>
    /// Model of a web data set (the data behind a web table, list or tree): GetScriptObjects yields
    /// the items the client shows, ending with ON_SUCCESS; Command handles the command the client
    /// sent. The nested script objects (Reload, Insert, Update) are set as the provider's
    /// EvalScript to have the client reload the data, or add or change one item, after the
    /// request.
    /// </summary>
    public class WebDataSet : Model<IWebDataSetProvider>, IResultScriptModel
    {
        /// <summary>
        /// The last item of the data: all of it has been sent.
        /// </summary>
        public static readonly DataItem ON_SUCCESS = DataItem.ON_SUCCESS;

        public WebDataSet()
        {
        }

        public WebDataSet(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// The items of the data set; the base has none and sends only ON_SUCCESS.
        /// </summary>
        public virtual IEnumerable<ResultData> GetScriptObjects()
        {
            yield return ON_SUCCESS;
        }

        /// <summary>
        /// A script the client runs on the data set after the request: the name of the client
        /// method and its arguments, written as JSON ("reload()", "insert({...})").
        /// </summary>
        public abstract class Script
        {
            private readonly string _method;
            private readonly object[] _args;

            protected Script(string method, params object[] args)
            {
                _method = method;
                _args = args ?? new object[0];
            }

            public override string ToString()
            {
                var args = new string[_args.Length];
                for (int i = 0; i < _args.Length; i++)
                {
                    args[i] = JsonConvert.SerializeObject(_args[i]);
                }
                return _method + "(" + string.Join(",", args) + ")";
            }

            public static implicit operator string(Script script)
            {
                return script == null ? null : script.ToString();
            }
        }

        /// <summary>
        /// Has the client load the data again; with keys, the items of those keys are selected
        /// (a tree unfolds to them) once the data is back.
        /// </summary>
        public class Reload : Script
        {
            public Reload()
                : base("reload")
            {
            }

            public Reload(params string[] selectedKeys)
                : base("reload", new object[] { selectedKeys })
            {
            }
        }

        /// <summary>
        /// Has the client add one item to the data it shows.
        /// </summary>
        public class Insert : Script
        {
            public Insert(DataItem item)
                : base("insert", item)
            {
            }
        }

        /// <summary>
        /// Has the client replace the items that the query finds with the item given.
        /// </summary>
        public class Update : Script
        {
            public Update(Query query, DataItem item)
                : base("update", query.Keys, item)
            {
            }
        }

        /// <summary>
        /// The keys of the items a script applies to.
        /// </summary>
        public class Query
        {
            public Query(string[] keys)
            {
                Keys = keys;
            }

            public string[] Keys { get; private set; }

            public static explicit operator Query(string[] keys)
            {
                return new Query(keys);
            }
        }
    }
}
