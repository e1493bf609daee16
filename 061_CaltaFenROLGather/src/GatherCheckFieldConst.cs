/*
 * Names the SYS_GATHERERROR table and five of its columns as string constants, so code shares one
 * spelling of them.
 */
using System;

namespace CaltaFen.ROL.Gather
{
	internal class GatherCheckFieldConst
	{
		public const String TableName_GatherCheckError = "SYS_GATHERERROR";
		public const String GC_TaskId ="gc_TaskId";
		public const String GC_ErrorType ="gc_Type";
		public const String GC_Order ="gc_Order";
		public const String GC_Value ="gc_Value";
		public const String GC_ExtInfo ="gc_ExtInfo";
		
	}
}
