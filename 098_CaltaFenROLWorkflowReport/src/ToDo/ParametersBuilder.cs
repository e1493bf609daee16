/*
 * Turns a WorkItemGroup into named string values for to-do text. A static list, filled once in the
 * static constructor, holds five IParameter objects, each reading one piece of the group.
 * GetParameters asks every parameter for its value and keys the result by the parameter's Name,
 * and TemplateStringBuilder substitutes these values into a template.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
	public class ParametersBuilder
	{
		/// <summary>
		/// Shared by all instances. GetParameterDefines returns this same list, so any change made
		/// to it through that method affects every builder.
		/// </summary>
		private static List<IParameter> _parameters;
		private WorkItemGroup _workItemGroup;

		static ParametersBuilder()
		{
			_parameters = new List<IParameter>();
			_parameters.Add(new FormCountParameter());
			_parameters.Add(new NodeParameter());
			_parameters.Add(new PeriodParameter());
			_parameters.Add(new TaskParameter());
			_parameters.Add(new UnitParameter());
        }

        public static List<IParameter> GetParameterDefines()
        {
            return _parameters;
        }

		public ParametersBuilder(WorkItemGroup workItemGroup)
		{
			this._workItemGroup = workItemGroup;
		}

		public Dictionary<string, string> GetParameters()
		{
			Dictionary<string, string> para = new Dictionary<string, string>();
			foreach (var item in _parameters)
			{
				// Add would throw on a repeated Name; the five registered names are all different.
				para.Add(item.Name, item.GetValue(_workItemGroup));
			}
            return para;
		}

	}

	public class FormCountParameter : IParameter
	{
		public string Name
		{
			get { return "FormCount"; }
		}

		public string Title
		{
			get { return "表单个数"; }
		}

		public string GetValue(WorkItemGroup workItemGroup)
		{
			// Count of the group, e.g. a group of 3 yields "3".
			return workItemGroup.Count.ToString();
		}
	}

	public class NodeParameter : IParameter
	{
		public string Name
		{
			get { return "NodeName"; }
		}

		public string Title
		{
			get { return "节点名称"; }
		}

		public string GetValue(WorkItemGroup workItemGroup)
		{
			return workItemGroup.NodeTitle;
		}
	}

	public class PeriodParameter : IParameter
	{
		public string Name
		{
			get { return "Period"; }
		}

		public string Title
		{
			get { return "时期"; }
		}

		public string GetValue(WorkItemGroup workItemGroup)
		{
			// Wraps the group's period in PeriodWrapper and returns its title string.
			return (new com.miletra.period.PeriodWrapper(workItemGroup.Period)).toTitleString();
		}
	}

	public class TaskParameter : IParameter
	{
		public string Name
		{
			get { return "Task"; }
		}

		public string Title
		{
			get { return "任务"; }
		}

		public string GetValue(WorkItemGroup workItemGroup)
		{
			return workItemGroup.Task.Title;
		}
	}

	public class UnitParameter : IParameter
	{
		public string Name
		{
			get { return "Unit"; }
		}

		public string Title
		{
			get { return "单位"; }
		}

		public string GetValue(WorkItemGroup workItemGroup)
		{
			return workItemGroup.UnitTitle;
		}
	}
}
