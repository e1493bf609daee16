/*
 * Produces a to-do title for a WorkItemGroup. It takes the node's "wf_ToDoItemTemplate" setting,
 * or the default template, and replaces each [Name] placeholder with the value from
 * ParametersBuilder.
 */
using System;
using CaltaFen.ROL.Workflow.Report.Workflow;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
	public class TemplateStringBuilder
	{
		/// <summary>
		/// With node "Approve", 3 forms and unit "U1", this becomes 【Approve】【3】[U1], because only
		/// the inner [Unit] is replaced.
		/// </summary>
		public const string DefaultToDoItemTemplate = "【[NodeName]】【[FormCount]】[[Unit]]";

		WorkItemGroup _workItemGroup;

		public TemplateStringBuilder(WorkItemGroup workItemGroup)
		{
			this._workItemGroup = workItemGroup;
		}

		override public string ToString()
		{
			string template = DefaultToDoItemTemplate;
			// A template that is null, blank or whitespace, or a lookup that throws, leaves the
			// default template in place.
			try
			{
				string tmp = _workItemGroup.Node.getExtendedData("wf_ToDoItemTemplate");
				if (tmp != null)
				{
					tmp = tmp.Trim();
					if (!string.IsNullOrEmpty(tmp))
					{
						template = tmp;
					}
				}
			}
			catch (System.Exception)
			{
			}

			ParametersBuilder pb = new ParametersBuilder(_workItemGroup);
			var paras = pb.GetParameters();
			foreach (var item in paras)
			{
				// The brackets are escaped, so each pattern matches the literal text [Key]. Keys
				// are plain letters and need no further escaping.
				template = Regex.Replace(template, @"\[" + item.Key + @"\]", item.Value);
			}
			return template;
		}
	}
}
