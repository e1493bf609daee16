/*
 * Form selector contract with a single Select operation for choosing a form.
 */
namespace CaltaFen.ROL.UI.DataInput.New.FormSelector
{
	public interface IFormSelector
	{

	    /// <summary>
	    /// 表单选择
	    ///  </summary>
	    void Select();

	}

}
