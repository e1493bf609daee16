/*
 * Base type and serializable snapshot for the relations found from one master object. A subclass
 * gets the master object, its MasterEntityType and a SearchConfig through
 * CreateRelationShipInstance, and SearchRelation is its abstract search step. Related objects are
 * held in the Relation* dictionaries, keyed by Int32 except the String-keyed form group links, and
 * ErrMessage holds CheckLogs. InitParameter gives every dictionary an empty instance and
 * ClearRelation sets them all to null, so InitParameter has to run before anything is added to
 * them. RelationShipData.CoppyFrom takes a subset of these results into a serializable object.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Enum;

namespace CaltaFen.ROL.ParamCheck.Relation {
    public abstract class RelationShipBase {
        #region Properties
        /// <summary>
        /// Typed as object, so any definition type fits; its kind is kept separately in
        /// MasterEntityType.
        /// </summary>
        public object MasterEntity { get; set; }

        public MasterEntityType MasterEntityType { get; set; }

        public SearchConfig Config { get; set; }

        public Dictionary<Int32, TableDefine> RelationTables { get; set; }

        public Dictionary<Int32, FieldDefine> RelationFields { get; set; }

        public Dictionary<Int32, FormulaDefine> RelationFormulas { get; set; }

        public Dictionary<Int32, FormulaSchemeDefine> RelationFormulaScheme { get; set; }

        public Dictionary<Int32, PrintTemplet> RelationPrints { get; set; }

        public Dictionary<Int32, TaskDefine> RelationTasks { get; set; }

        public Dictionary<Int32, EntityViewDefine> RelationEntityViews { get; set; }

        public Dictionary<Int32, FormDefine> RelationForms { get; set; }

        public Dictionary<Int32, DataRegionDefine> RelationRegions { get; set; }

        public Dictionary<Int32, DataLinkDefine> RelationDataLinks { get; set; }

        public Dictionary<Int32, FormGroup> RelationFormGroup { get; set; }

        public Dictionary<Int32, TableAuthorityDefine> RelationTableAuth { get; set; }

        public Dictionary<Int32, PrintTempletGroup> RelationPrintGroups { get; set; }

        public Dictionary<Int32, FieldGroup> RelationFieldGroups { get; set; }

        public Dictionary<Int32, TaskLinkDefine> RelationTaskLink { get; set; }
        public Dictionary<String, GroupDefine> RelationFormGroupLink { get; set; }

        /// <summary>
        /// Nested map: the outer Int32 key leads to a String-keyed map of TaskPeriodDurDefine.
        /// </summary>
        public Dictionary<Int32, Dictionary<String, TaskPeriodDurDefine>> RelationTaskPerionDurs { get; set; }
        public Dictionary<Int32, FormulaScriptDefine> RelationFormulaScript { get; set; }
        #endregion
        /// <summary>
        /// Neither ClearRelation nor InitParameter touches this list, so collected CheckLogs
        /// survive a reset of the relation dictionaries.
        /// </summary>
        public List<CheckLog> ErrMessage { get; set; }
         
        #region Method

        /// <summary>
        /// Sets all eighteen Relation* dictionaries to null; any Add or lookup on them then throws
        /// NullReferenceException until InitParameter runs again.
        /// </summary>
        public virtual void ClearRelation() {
            RelationTables = null;
            RelationTableAuth = null;
            RelationFields = null;
            RelationFormulas = null;
            RelationFormulaScheme = null;
            RelationPrints = null;
            RelationPrintGroups = null;
            RelationTasks = null;
            RelationEntityViews = null;
            RelationForms = null;
            RelationRegions = null;
            RelationDataLinks = null;
            RelationFormGroup = null;
            RelationFieldGroups = null;
            RelationTaskLink = null;
            RelationFormGroupLink = null;
            RelationTaskPerionDurs = null;
            RelationFormulaScript = null;
        }

        /// <summary>
        /// Replaces all eighteen dictionaries with new empty ones, dropping earlier results; an
        /// override that skips this base call leaves them null or holding old entries.
        /// </summary>
        public virtual void InitParameter() {
            RelationTables = new Dictionary<int, TableDefine>();
            RelationTableAuth = new Dictionary<int, TableAuthorityDefine>();
            RelationFields = new Dictionary<int, FieldDefine>();
            RelationFormulas = new Dictionary<int, FormulaDefine>();
            RelationFormulaScheme = new Dictionary<int, FormulaSchemeDefine>();
            RelationPrints = new Dictionary<int, PrintTemplet>();
            RelationPrintGroups = new Dictionary<int, PrintTempletGroup>();
            RelationTasks = new Dictionary<int, TaskDefine>();
            RelationEntityViews = new Dictionary<int, EntityViewDefine>();
            RelationForms = new Dictionary<int, FormDefine>();
            RelationRegions = new Dictionary<int, DataRegionDefine>();
            RelationDataLinks = new Dictionary<int, DataLinkDefine>();
            RelationFormGroup = new Dictionary<int, FormGroup>();
            RelationFieldGroups = new Dictionary<int, FieldGroup>();
            RelationTaskLink = new Dictionary<int, TaskLinkDefine>();
            RelationFormGroupLink = new Dictionary<string, GroupDefine>();
            RelationTaskPerionDurs = new Dictionary<Int32, Dictionary<String, TaskPeriodDurDefine>>();
            RelationFormulaScript = new Dictionary<int, FormulaScriptDefine>();
        }


        /// <summary>
        /// Subclasses receive the master object, its kind and the search config here; how they keep
        /// them is up to the override.
        /// </summary>
        public abstract void CreateRelationShipInstance(
            Object masterEntity,
            MasterEntityType entityType, 
            SearchConfig config
        );

        public abstract void SearchRelation();
        /// <summary>
        /// The base version always returns true and changes nothing; being virtual, a subclass can
        /// return false instead.
        /// </summary>
        public virtual Boolean SetRelationShipConfig() {
            return true;
        }
        #endregion
    }
    /// <summary>
    /// Holds a subset of RelationShipBase: it has no MasterEntity and no table authority, print
    /// group, field group, task link or form group link members.
    /// </summary>
    [Serializable]
    public class RelationShipData {
        public MasterEntityType MasterEntityType { get; set; }

        public SearchConfig Config { get; set; }       

        public List<CheckLog> ErrMessage { get; set; }

        public Dictionary<Int32, TableDefine> RelationTables { get; set; }

        public Dictionary<Int32, FieldDefine> RelationFields { get; set; }

        public Dictionary<Int32, FormulaDefine> RelationFormulas { get; set; }

        public Dictionary<Int32, FormulaSchemeDefine> RelationFormulaScheme { get; set; }

        public Dictionary<Int32, PrintTemplet> RelationPrints { get; set; }

        public Dictionary<Int32, TaskDefine> RelationTasks { get; set; }

        public Dictionary<Int32, EntityViewDefine> RelationEntityViews { get; set; }

        public Dictionary<Int32, FormDefine> RelationForms { get; set; }

        public Dictionary<Int32, DataRegionDefine> RelationRegions { get; set; }

        public Dictionary<Int32, DataLinkDefine> RelationDataLinks { get; set; }

        public Dictionary<Int32, FormGroup> RelationFormGroup { get; set; }

        public Dictionary<int, Dictionary<string, TaskPeriodDurDefine>> RelationTaskPerionDurs { get; set; }
        public Dictionary<Int32, FormulaScriptDefine> RelationFormulaScript { get; set; }

        /// <summary>
        /// Copies references only, so the snapshot shares the same dictionaries and ErrMessage list
        /// with the source, and later adds to them show in both. ClearRelation or InitParameter on
        /// the source replaces its references but leaves the snapshot holding the old ones. A null
        /// rsp throws NullReferenceException.
        /// </summary>
        public void CoppyFrom(RelationShipBase rsp) {
            Config = rsp.Config ;
            ErrMessage = rsp.ErrMessage ;
            MasterEntityType = rsp.MasterEntityType ;
            RelationDataLinks = rsp.RelationDataLinks;
            RelationEntityViews = rsp.RelationEntityViews ;
            RelationFields = rsp.RelationFields ;
            RelationFormGroup = rsp.RelationFormGroup ;
            RelationForms = rsp.RelationForms ;
            RelationFormulas = rsp.RelationFormulas ;
            RelationFormulaScheme = rsp.RelationFormulaScheme ;
            RelationPrints = rsp.RelationPrints ;
            RelationRegions = rsp.RelationRegions ;
            RelationTables = rsp.RelationTables ;
            RelationTasks = rsp.RelationTasks ;
            RelationTaskPerionDurs = rsp.RelationTaskPerionDurs;
            RelationFormulaScript = rsp.RelationFormulaScript;
        }
    }
}
