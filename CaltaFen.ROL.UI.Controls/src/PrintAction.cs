using System.Collections.Generic;
using com.miletra.grid;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// One call on the client's printer: Name is the printer's method, Args its arguments in
    /// order; Script (Design only) runs on the page after the call, with its answer in result.
    /// </summary>
    public abstract class PrintAction
    {
        protected PrintAction(string name, params object[] args)
        {
            Name = name;
            Args = args;
        }

        public string Name { get; private set; }

        public object[] Args { get; private set; }

        public string Script { get; protected set; }

        /// <summary>
        /// The action as the providers carry it: Name, Args and, when set, Script.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            var action = new Dictionary<string, object>();
            action["Name"] = Name;
            action["Args"] = Args;
            if (Script != null)
            {
                action["Script"] = Script;
            }
            return action;
        }

        /// <summary>
        /// Loads grid data (a GridData goes as its base64 text) with a template; with the template
        /// alone it is the one argument.
        /// </summary>
        public class Load : PrintAction
        {
            public Load(string template) : base("Load", template) { }

            public Load(string gridData, string template) : base("Load", gridData, template) { }

            public Load(GridData gridData, string template) : base("Load", GridData.gridToBase64(gridData), template) { }
        }

        public class Preview : PrintAction
        {
            public Preview() : base("Preview") { }
        }

        public class Print : PrintAction
        {
            public Print() : base("Print") { }
        }

        /// <summary>
        /// Opens the template designer; script runs after it closes, result being true when the
        /// template was changed.
        /// </summary>
        public class Design : PrintAction
        {
            public Design() : base("Design") { }

            public Design(string script) : base("Design")
            {
                Script = script;
            }
        }

        public class XMLToLables : PrintAction
        {
            public XMLToLables(string xml) : base("XMLToLabels", xml) { }
        }

        public class Add : PrintAction
        {
            public Add(string template, string xml) : base("Add", template, xml) { }
        }

        public class UpdateLabels : PrintAction
        {
            public UpdateLabels(string xml) : base("UpdateLabels", xml) { }
        }

        public class UpdatePageInfo : PrintAction
        {
            public UpdatePageInfo(string xml) : base("UpdatePageInfo", xml) { }
        }

        public class BeginUpdate : PrintAction
        {
            public BeginUpdate() : base("BeginUpdate") { }
        }

        public class CommitUpdate : PrintAction
        {
            public CommitUpdate() : base("CommitUpdate") { }
        }

        public class LoadOriginalFile : PrintAction
        {
            public LoadOriginalFile(string uri, string fileType) : base("LoadOriginalFile", uri, fileType) { }
        }

        public class PrintDoc : PrintAction
        {
            public PrintDoc(int flag) : base("PrintDoc", flag) { }
        }
    }
}
