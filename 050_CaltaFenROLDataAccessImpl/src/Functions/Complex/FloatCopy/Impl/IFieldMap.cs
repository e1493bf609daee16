/*
 * Pairs a source field name with the destination field name it maps to.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl
{
	internal interface IFieldMap
	{
		string SrcFieldName
		{
			get;
		}

		string DestFieldName
		{
			get;
		}

	}
}
