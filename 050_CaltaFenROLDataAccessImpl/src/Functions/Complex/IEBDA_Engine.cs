/*
 * Registers data-query and float-copy defining function nodes, and looks up data-query definitions
 * by name and float-copy definitions by id.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
	internal interface IEBDA_Engine
	{
		void Add_DQ_DefiningFunctionNode(DataQuery.EBDQ_DefiningFunctionNode dqDefFuncNode);

		DataQuery.Impl.DataQueryDefine GetDataQueryDefine(string queryName);

		void Add_FC_DefiningFunctionNode(FloatCopy.FC_DefiningFunctionNode fcDefFuncNode);

		FloatCopy.Impl.FloatCopyDefine GetFloatCopyDefine(string fcid);
	}
}
