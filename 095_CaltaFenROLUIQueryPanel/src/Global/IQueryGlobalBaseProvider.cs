/*
 * Declares the state that the query global model keeps and binds it to its provider
 * implementation. That state covers the template id, entity, period, condition, task ids, selected
 * units and data area, plus flags for editing, digging and modification. Properties tagged with
 * script attributes move through client functions, and some of them only move one way.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    [ModelProvider(typeof(QueryGlobalBaseProvider))]
    public interface IQueryGlobalBaseProvider : IStudioProvider
    {
        int ModalId { get; set; }

        string EntityKey { get; set; }

        string EntityTitle { get; set; }

        string Period { get; set; }

        string Condition { get; set; }

        int[] TaskIds { get; set; }

        MSGSelectEntitys SelectUnits { get; set; }

        string DataArea { get; set; }

        bool Setting { get; set; }

        bool CanChangerange { get; set; }

        bool IsQueryMode { get; set; }

        bool IsShowConditionDialog { get; set; }

        [ModelScriptSetter("this.__setCanEdit(value)")]
        bool CanEdit { get; set; }

        bool CanDig { get; set; }

        bool IsModifyed { get; set; }

        bool IsDataModifyed { get; set; }

        [ModelScriptGetter("return this.__getConditionDrags()")]
        [ModelScriptSetter("this.__setConditionDrags(value)")]
        QueryDragDefine[] ConditionDrags { get; set; }

        string ExportHtml { get; set; }

        string OwnblockId { get; set; }

        string TransBlockId { get; set; }

        /// <summary>
        /// The ranking setters call the client only for a truthy value, so null or empty strings
        /// never reach it.
        /// </summary>
        [ModelScriptSetter("if(value){this.__SetMingCiClient(value);}")]
        string SetMingCiClient { get; set; }

        [ModelScriptSetter("if(value){this.__SetMingCiValue(value);}")]
        string SetMingCiValue { get; set; }

        /// <summary>
        /// GetMingCiValue declares a setter, but only its getter is bound to client script.
        /// </summary>
        [ModelScriptGetter("return this.__GetMingCiValue();")]
        string GetMingCiValue { get; set; }

        /// <summary>
        /// The condition crosses in two halves: GetClientCondition only reads the client's value,
        /// and SetServerCondition only writes one, which is skipped when falsy.
        /// </summary>
        [ModelScriptGetter("return this.__GetCondition();")]
        string GetClientCondition { get; }

        [ModelScriptSetter("if(value){this.__SetCondition(value);}")]
        string SetServerCondition { set; }

        [ModelScriptSetter("if(value){this.__SetConditionValidation(value);}")]
        string IsConditionValidate { get; set; }
    }
}
