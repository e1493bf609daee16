/*
 * Bundles CttSubItems and CommonCldModel lists into one serializable record; both lists start
 * null.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Entities
{
	[Serializable]
	public class SegmentCttSiRecord
	{
		/// <summary>
		/// 往来抵销记录表
		/// </summary>
		public List<CttSubItems> CttSiItems { get; set; }

		public List<CommonCldModel> CommonCldModels { get; set; }

	}
}
