/*
 * Builds the list of choices that a field picker shows for one survey form. The manager's factory
 * methods create the tree. FieldSurveyTree loads the survey in its constructor and throws if it is
 * missing. GetRootTreeItems then combines the survey's associated data region with its topics into
 * one flat list. GetChildren returns nothing, so the tree has a single level.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.Survey;
using CaltaFen.Nep;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Survey.Paras;

namespace CaltaFen.ROL.FormulaBuild.DataSet
{
    /// <summary>
    /// 字段选择框调查问卷树管理类
    /// </summary>
    public class FieldSurveyTreeManager
    {
        /// <summary>
        /// Field pickers use this factory. Both factory methods pass their three arguments straight
        /// to the constructor.
        /// </summary>
        public static ISurveyTree NewFieldSurveyTreeInstance(bool isRunTime, int formId, IContext context)
        {
            return new FieldSurveyTree(isRunTime, formId, context);
        }

        public static ISurveyTree NewFormulaSurveyTreeInstance(bool isRunTime, int formId, IContext context)
        {
            return new FormulaSurveyTree(isRunTime, formId, context);
        }
    }

    /// <summary>
    /// 字段选择框使用调查问卷树
    /// </summary>
    public class FieldSurveyTree : ISurveyTree
    {
        protected readonly SurveyBase _surveyBase;
        protected readonly bool _isRunTime;
        protected readonly IContext _context;

        public FieldSurveyTree(bool isRunTime, int surveyFormId, IContext context)
        {
            _isRunTime = isRunTime;
            _context = context;
            // Run-time and design-time surveys come from different controllers, so the flag
            // decides which definition the id resolves to.
            if (_isRunTime)
                _surveyBase = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyFormId);
            else
                _surveyBase = SurveyService.GetDesignTimeCtrl().QuerySurvey(surveyFormId);
            if (_surveyBase == null)
            {
                throw new ROLDataException(string.Format("调查问卷{0}不存在", surveyFormId));
            }
        }

        /// <summary>
        /// 得到根目录列表
        /// </summary>
        public virtual List<IChooseItem> GetRootTreeItems()
        {
            List<ITopicBase> topics = _surveyBase.Topics.QueryAllTopic();

            List<IChooseItem> chooseItems = new List<IChooseItem>();

            // The data operation gets the same run-time flag as the survey lookup, so the region
            // and table definitions come from the matching side.
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(_isRunTime, _context);
            DataRegionDefine singleRegion = dataOperation.QueryDataRegionDefine(_surveyBase.AssRegionId);
            // When the survey has an associated region, a synthetic sample-count entry goes first.
            // It points at the count field of the region's single table, and its parent code is
            // that table's code.
            if (singleRegion != null)
            {
                FieldDefine fd = dataOperation.QueryFieldByCodeInTable(SurveyParasConst.FdStrCount,
                    singleRegion.SingleTableID);
                TableDefine td = dataOperation.QueryTableDefine(singleRegion.SingleTableID);
                var item = new SurveyTopicChooseItem();
                item.Title = "样本数";
                item.IsField = true;
                item.Id = fd.ID.ToString();
                item.ParentCode = td.Code;
                item.CanChoose = true;
                item.FormId = _surveyBase.Id;
                chooseItems.Add(item);
            }

            if (topics != null && topics.Count > 0)
            {
                // topics.Count is at least 1 here, so the capacity never drops below the one
                // sample-count item that may already be in the list.
                chooseItems.Capacity = topics.Count;
                foreach (var t in topics)
                {
                    chooseItems.Add(new SurveyTopicChooseItem(t, _surveyBase.Code, _surveyBase.Id));
                }
            }
            return chooseItems;
        }

        /// <summary>
        /// 得到选中ID下的列表
        /// </summary>
        public virtual List<IChooseItem> GetChildren(string id)
        {
            // Every root item is a leaf in this tree, so any id yields an empty list.
            return new List<IChooseItem>(0);
        }
    }
}
