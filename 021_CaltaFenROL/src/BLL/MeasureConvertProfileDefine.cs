/*
 * A serializable bundle of amount conversion settings: divisor, fraction digits, target unit
 * title, rounding manner, balance range, whether to keep the original amount, and whether
 * conversion uses the divisor or the target unit. GetDefaultObject gives the starting values,
 * which AmountUnitManager.GetAmountUnitProfile adjusts and MeasureConvertProfileManager stores for
 * each user.
 */
using System;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL
{
	/// <summary>
	/// 转换单位配置信息
	/// </summary>
	[Serializable]
	public class MeasureConvertProfileDefine
	{
		/// <summary>
		/// These are the starting values GetDefaultObject passes in: divisor 1, one fraction digit,
		/// unit 万元 and balance 0.
		/// </summary>
		private const double DefaultDivisor = 1;
		private const byte DefaultFractionDigits = 1;
		private const string DefaultUnit = "万元";
		private const double DefaultBalance = 0d;
		/// <summary>
		/// 除数
		/// </summary>
		public double Divisor{get;set;}
		/// <summary>
		/// 小数位
		/// </summary>
		public byte FractionDigits{get;set;}
		/// <summary>
		/// 数值单位
		/// </summary>
		public string UnitTitle{get;set;}
		/// <summary>
		/// 余数折算方式
		/// </summary>
		public AmountConversionInfo.ConversionManner Manner{get;set;}
		/// <summary>
		/// 是否保留原始金额
		/// </summary>
		public bool Keep { get; set; }

		public double BalanceRange { get; set; }

        /// <summary>
        /// 金额是根据除数变换的，还是变换到指定的计量单位
        /// </summary>
        public bool ConvertByDivisor { get; set; }

        /// <summary>
        /// ConvertByDivisor is always reset to false here. Callers that need it true must set it
        /// after construction.
        /// </summary>
        public MeasureConvertProfileDefine(double divisor, byte fractionDigits, string unitName, AmountConversionInfo.ConversionManner manner, double balanceRange,bool keep)
		{
			Divisor = divisor;
			FractionDigits = fractionDigits;
			UnitTitle = unitName;
			Manner = manner;
			BalanceRange = balanceRange;
			Keep = keep;
            ConvertByDivisor = false;
		}

		/// <summary>
		/// Leaves every property at its type default: 0 for the numbers, null for the title and
		/// false for the flags.
		/// </summary>
		public MeasureConvertProfileDefine()
		{
		}

		/// <summary>
		/// 首次打开设置界面的默认对象
		/// </summary>
		/// <returns></returns>
        public static MeasureConvertProfileDefine GetDefaultObject()
        {
            // Uses the Round manner and Keep false along with the default constants.
            return new MeasureConvertProfileDefine(DefaultDivisor, DefaultFractionDigits,
                DefaultUnit, AmountConversionInfo.ConversionManner.Round, DefaultBalance,
                false);
        }
	}
}
