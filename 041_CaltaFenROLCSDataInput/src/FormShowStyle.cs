/*
 * Holds four public flags for which parts of a form entry to show: code, title, subtitle and
 * number.
 */
namespace CaltaFen.ROL.CS.DataInput {
	public class FormShowStyle {
	    public bool ShowCode;
	    public bool ShowTitle;
	    public bool ShowSubTitle;
	    public bool ShowNumber;
	}
}
