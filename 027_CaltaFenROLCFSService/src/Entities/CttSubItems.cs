using System;
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
	/// <summary>
	/// 往来类信息实体类
	/// </summary>
	[Serializable]
	public class CttSubItems : ICloneable
	{
		/// <summary>
		/// 编号
		/// </summary>
		public int Ccss_Id { get; set; }
		/// <summary>
		/// 往来金额编号
		/// </summary>
		public int Ccsi_Id { get; set; }
		/// <summary>
		/// 基础数据编号
		/// </summary>
		public int Ccr_Id { get; set; }
		/// <summary>
		/// 任务生成类型，0 手工生成，1 自动生成
		/// </summary>
		public ProduceType Ccss_Mode { get; set; }
		/// <summary>
		/// 抵彀类型，0 单对单抵销，1 多对多抵销
		/// </summary>
		public CldCttModeType Ccss_Type { get; set; }
		/// <summary>
		/// 是否计算完成，0 未计算完成，1 已计算完成
		/// </summary>
		public bool Ccss_Clded { get; set; }
		/// <summary>
		/// 当前抵销年月，大于本期则不系统不抵销
		/// </summary>
		public string Ccss_Curperiod { get; set; }
		/// <summary>
		/// 往来发生日期，yyyy-mm-dd
		/// </summary>
		public DateTime Ccss_Ctttime { get; set; }
		/// <summary>
		/// 往来金额
		/// </summary>
		public decimal Ccss_Cttmoney { get; set; }
		/// <summary>
		/// 是否被修改，0未修改，1已修改
		/// </summary>
		public bool Ccss_Modified { get; set; }
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime Ccss_Modifytime { get; set; }
		/// <summary>
		/// 是否被源文件同步，0否，1是
		/// </summary>
		public bool Ccss_Synced { get; set; }
		/// <summary>
		/// 最后同步时间
		/// </summary>
		public DateTime Ccss_Synctime { get; set; }
		/// <summary>
		/// 数据生成状态,false误差,true已下账
		/// </summary>
		public bool Ccss_Status { get; set; }
		/// <summary>
		/// 自定义排序
		/// </summary>
		public string Ccss_Order { get; set; }
		/// <summary>
		/// 错误标识
		/// </summary>
		public bool IsError { get; set; }

		/// <summary>
		/// 抵销明细信息列表
		/// </summary>
		public List<CommonCldModel> SIInfo { get; set; }

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Every scalar field is copied by value; a new field added to the class must also be
			// added here or clones will silently lose it.
			CttSubItems cl = new CttSubItems();
			cl.Ccr_Id = Ccr_Id;
			cl.Ccsi_Id = Ccsi_Id;
			cl.Ccss_Clded = Ccss_Clded;
			cl.Ccss_Cttmoney = Ccss_Cttmoney;
			cl.Ccss_Ctttime = Ccss_Ctttime;
			cl.Ccss_Curperiod = Ccss_Curperiod;
			cl.Ccss_Id = Ccss_Id;
			cl.Ccss_Mode = Ccss_Mode;
			cl.Ccss_Modified = Ccss_Modified;
			cl.Ccss_Modifytime = Ccss_Modifytime;
			cl.Ccss_Order = Ccss_Order;
			cl.Ccss_Status = Ccss_Status;
			cl.Ccss_Synced = Ccss_Synced;
			cl.Ccss_Synctime = Ccss_Synctime;
			cl.Ccss_Type = Ccss_Type;
			cl.IsError = IsError;
			// SIInfo is deep-copied item by item through each model's Clone; a null SIInfo throws
			// here, so the list must be assigned before cloning.
			List<CommonCldModel> e = new List<CommonCldModel>();
			foreach (CommonCldModel m in SIInfo)
				e.Add((CommonCldModel)m.Clone());
			cl.SIInfo = e;
			return cl;
		}
	}
}
