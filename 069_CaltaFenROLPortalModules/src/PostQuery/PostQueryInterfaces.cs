/*
 * Declares the post-query contracts: a global model that builds a QueryBlockItem from default drag
 * definitions, and its provider carrying the task, an enum title link id and string-keyed drag
 * definitions. It also declares a studio exposing query services and the RefType codes.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Global;
using CaltaFen.ROL.UI.QueryPanel.Plugin;

namespace CaltaFen.ROL.Portal.Modules.PostQuery
{
    [Model]
    public interface IPostQueryGlobal
    {
        int TaskId { get; set; }
        QueryBlockItem GetBlockItem(QueryDragDefine[] defaultDrags);
    }

    [ModelProvider(typeof(PostQueryGlobalProvider))]
    public interface IPostQueryGlobalProvider : IQueryGlobalBaseProvider, IStudioProvider
    {
        int TaskId { get; set; }
        string EnumTitleLinkId { get; set; }
        IDictionary<string, PostQueryDragDefine[]> Drags { get; set; }
    }

    public interface IPostQueryStudio : IPluggableQueryStudio, IStudio
    {
        IQueryServices Services { get; }
    }

    /// <summary>
    /// Both values are explicit and none is 0, so default(RefType) matches neither member.
    /// </summary>
    public enum RefType
    {
        HistoryDetail = 1,
        GatherDetail = 2,
    }
}
