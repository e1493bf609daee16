/*
 * Maps a value expression to a target name, with integer mapping and parameter type codes.
 */
namespace com.miletra.dna.workflow.engine
{

	public interface IParameterMapping
	{

		int MappingType { get; }

		int ParameterType { get; }

		string ValueExpression { get; }

		string TargetName { get; }
	}
}
