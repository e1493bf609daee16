/*
 * Describes one workflow parameter by its name and its type, given as a string.
 */
namespace com.miletra.dna.workflow.engine
{

	public interface IParameterInfo
	{

		string Name { get; }

		string Type { get; }
	}

}
