/*
 * Declares callbacks for changes to fixed-form data or floating-form records, and for form version
 * increments.
 */
using CaltaFen.Nep;
using com.miletra.authority;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 数据变更事件接口
    /// </summary>
	public interface IHistoryData
	{
		void onFixedDataChanged(FixedFormData data);
		void onFloatDataChanged(FloatFormData record);
        void ProcessVersionIncrement(VersionForm form);
	}
}
