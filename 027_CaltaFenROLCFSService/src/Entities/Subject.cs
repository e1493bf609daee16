/*
 * Represents one accounting subject and exposes it to the generic tree control through
 * IRoTreeNode. Tree links come from codes: every subject reports -1 for both node id and parent
 * id. A tree builder must therefore use RoNodeCode and RoNodeParentCode, as UseIdOrCodeToBuildTree
 * being true indicates. ComplexSubject pairs a subject list with its structure text.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 科目实体类
    /// </summary>
	[Serializable]
	public class Subject : IRoTreeNode
	{
		/// <summary>
		/// Static, so one value is shared by every Subject, and an assignment anywhere changes it
		/// for all of them.
		/// </summary>
		public static String LevelCode = "1,3,2,2,2"; //// 从BASE_SUBJECT表复制的同一数据
		private string _subjectCode;
		private string _subjectName;
		private int _subjectLevel;
		private IsCategory _isCategory;
		private CldType _cldType;
		private string _parentCode;
		private bool _enable;
		private DebitCreditDirection _direction;
		private string _finalFiled;
		private string _initialFiled;
		private SubjectType _subjectType;
		private SubjectRule _subjectRule;

		/// <summary>
		/// 科目代码
		/// </summary>
		public string SubjectCode
		{
			get { return _subjectCode; }
			set { _subjectCode = value; }
		}


		/// <summary>
		/// 科目名称
		/// </summary>
		public string SubjectName
		{
			get { return _subjectName; }
			set { _subjectName = value; }
		}


		/// <summary>
		/// 科目级数
		/// </summary>
		public int SubjectLevel
		{
			get { return _subjectLevel; }
			set { _subjectLevel = value; }
		}


		/// <summary>
		/// 是否分类
		/// </summary>
		public IsCategory IsCategory
		{
			get { return _isCategory; }
			set { _isCategory = value; }
		}


		/// <summary>
		/// 科目类型
		/// </summary>
		public CldType CldType
		{
			get { return _cldType; }
			set { _cldType = value; }
		}


		/// <summary>
		/// 父科目编号
		/// </summary>
		public string ParentCode
		{
			get { return _parentCode; }
			set { _parentCode = value; }
		}

		/// <summary>
		/// 是否启用
		/// </summary>
		public bool Enable
		{
			get { return _enable; }
			set { _enable = value; }
		}

		/// <summary>
		/// 方向
		/// </summary>
		public DebitCreditDirection Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}


		/// <summary>
		/// 期末字段
		/// </summary>
		public string FinalFiled
		{
			get { return _finalFiled; }
			set { _finalFiled = value; }
		}


		/// <summary>
		/// 期初字段
		/// </summary>
		public string InitialFiled
		{
			get { return _initialFiled; }
			set { _initialFiled = value; }
		}

		/// <summary>
		/// 代码类型
		/// </summary>
		public SubjectType SubjectType
		{
			get { return _subjectType; }
			set { _subjectType = value; }
		}

		/// <summary>
		/// 编码规则
		/// </summary>
		public SubjectRule SubjectRule
		{
			get { return _subjectRule; }
			set { _subjectRule = value; }
		}

		#region
		/// <summary>
		/// IRoTreeNode
		/// </summary>
		public int RoNodeId
		{
			// Every subject returns -1, so ids cannot tell subjects apart and node identity rests
			// on SubjectCode.
			get { return -1; }
		}

		public int RoNodeParentId
		{
			get { return -1; }
		}

		public string RoNodeCode
		{
			get { return SubjectCode; }
		}

		public string RoNodeTitle
		{
			get { return SubjectName; }
		}

		public string RoNodeParentCode
		{
			get { return ParentCode; }
		}

		public bool RoNodeCanSelected
		{
			get { return true; }
		}

		/// <summary>
		/// Any IsCategory value other than None yields RoGroup: Category (0) and No (2) both make a
		/// group, and only None (1) makes a plain RoNode.
		/// </summary>
		public RoNodeType RoNodeType
		{
			get
			{

				if (IsCategory != IsCategory.None)
					return RoNodeType.RoGroup;
				return RoNodeType.RoNode;
			}
		}

		/// <summary>
		/// Returns true even for subjects with no children, so a tree consumer has to ask for
		/// children to learn that a node is a leaf.
		/// </summary>
		public bool RoNodeHasChild
		{
			get { return true; }
		}

		/// <summary>
		/// Returns the subject itself, so a consumer can cast the tag back to Subject to read its
		/// other fields.
		/// </summary>
		public object RoNodeTag
		{
			get { return this; }
		}

		public bool UseIdOrCodeToBuildTree
		{
			get { return true; }
		}

		#endregion
	}

	/// <summary>
	/// 复合科目
	/// <para>复合科目实体类型是为适应目前的科目编辑界面而加入的此类型。</para>
	/// </summary>
	[Serializable]
	public class ComplexSubject
	{
		/// <summary>
		/// 科目列表
		/// </summary>
		public List<Subject> Subjects { get; set; }

		/// <summary>
		/// 科目结构
		/// </summary>
		public string TreeStruct { get; set; }
	}
}
