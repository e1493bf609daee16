/*
 * Entity selector that can push and pop entity key strings and exposes the current entity keys.
 */
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.New.EntitySelector
{
	public interface IEntitySelector
	{

	    //录入切换填报人时保存选中的上一个的UnitKey
	    void PushEntity(string entityKeys);

	    string PopEntity();

	    NameValueSet EntityKeys { get; }
    }


}
