/*
 * Read-only summary of a workflow definition: engine ID, name, ID, numeric version, condition,
 * description and a non-generic list of parameter infos.
 */
namespace com.miletra.dna.workflow.engine
{
	using System;

	public interface IWorkflowInfo
	{
		[CLSCompliant(false)]
        string EngineID { get; }

		string Name { get; }

		string ID { get; }

		long Version { get; }

		string Condition { get; }

		string Description { get; }

		[CLSCompliant(false)]
        System.Collections.IList ParameterInfos { get; }
	}
}
