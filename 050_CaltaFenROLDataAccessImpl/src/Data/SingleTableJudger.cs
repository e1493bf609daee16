/*
 * Sorts the tables a query touches into full-join, left-join and empty-join groups, then decides
 * from that whether one table alias can serve the query. JudgeSingleTableAlias narrows the master
 * dimensions to the query's execution region, groups the query's fields by table in
 * QueryTableFields, and classifies each table. It writes the outcome back to the QueryFields as
 * SingleTableAlias.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Library.Collection;
using com.miletra.expression.engine;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.util;
using CaltaFen.ROL.ScriptBase;
using com.miletra.expression.runtime;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Script;

namespace CaltaFen.ROL.DataAccess.Impl.Data {    
public class SingleTableJudger {
    public SingleTableJudger(DataDefinitionsCache dataDefinitions, DimensionSet masterDimensions) {
        DataDefinitions = dataDefinitions;
        _fullJoinTables = new List<QueryTable>();
        _leftJoinTables = new List<QueryTable>();
        _emptyJoinTables = new List<QueryTable>();
        MasterDimensions = masterDimensions;
    }

    /// <summary>
    /// Instance state shared by every call: each call clears all three lists first, and each table
    /// ends up in exactly one of them.
    /// </summary>
    protected List<QueryTable> _fullJoinTables;
    protected List<QueryTable> _leftJoinTables;
    protected List<QueryTable> _emptyJoinTables;

    public DataDefinitionsCache DataDefinitions { get; private set; }
    public DimensionSet MasterDimensions { get; private set; }
    public QueryRegion QueryTableFields { get; private set; }

    public void JudgeSingleTableAlias(QueryFields queryFields, bool ignoreFmdmWithData) {
        _fullJoinTables.Clear();
        _leftJoinTables.Clear();
        _emptyJoinTables.Clear();

        DataRegion execRegion = queryFields.GetExecRegion(MasterDimensions);
        DimensionSet execDimensions = execRegion.Dimensions;
        QueryTableFields = new QueryRegion(execDimensions);
        QueryTableFields.AddQueryFields(queryFields);

        DimensionCollection masterDimensionsWithFixed = null;
        foreach (var kvp in QueryTableFields) {
            var tableName = kvp.Key;
            // With no execution dimensions this test is skipped, so every table reaches the
            // full/left decision. Otherwise a table whose open dimensions share none of the
            // execution dimensions goes to the empty-join group.
            if (execDimensions.Count > 0 && !tableName.OpenDimensions.ContainsAny(execDimensions)) {
                _emptyJoinTables.Add(tableName);
                continue;
            }
            // masterDimensionsWithFixed starts null and is passed by ref, so IsFullJoinTable can
            // carry a value from one table to the next within this loop.
            bool isFullJoinTable = QuerySqlBuilder.IsFullJoinTable(tableName, MasterDimensions, execDimensions, ref masterDimensionsWithFixed);
            if (isFullJoinTable) {
                _fullJoinTables.Add(tableName);
            } else {
                _leftJoinTables.Add(tableName);
            }
        }

        // With ignoreFmdmWithData set, if the full-join group holds both ORG_DICTIONARY tables and
        // DICTIONARY or FIXED_DICTIONARY tables, the latter are demoted. Example: full joins [T1
        // org dictionary, T2 dictionary] leave only T1, giving alias T1.
        if (_fullJoinTables.Count > 1) {
            if (ignoreFmdmWithData) {
                bool hasOrgNoData = false; bool hasOrgWithData = false;
                foreach (var tableName in _fullJoinTables) {
                    var table = DataDefinitions.GetTableByCode(tableName.TableName);
                    switch (table.Kind) {
                        case TableKind.ORG_DICTIONARY:
                            hasOrgNoData = true;
                            break;
                        case TableKind.FIXED_DICTIONARY:
                        case TableKind.DICTIONARY:
                            hasOrgWithData = true;
                            break;
                    }
                }
                if (hasOrgNoData) {
                    if (hasOrgWithData) {
                        // Walking backwards keeps RemoveAt from shifting an unvisited entry.
                        // Without execution dimensions, a demoted table goes to the empty-join
                        // list instead.
                        for (int i_table = _fullJoinTables.Count - 1; i_table >= 0; i_table-- ) {
                            var table = _fullJoinTables[i_table];
                            var td = DataDefinitions.GetTableByCode(table.TableName);
                            if (td.Kind == TableKind.DICTIONARY || td.Kind == TableKind.FIXED_DICTIONARY) {
                                _fullJoinTables.RemoveAt(i_table);
                                if (execDimensions.Count > 0) {
                                    _leftJoinTables.Add(table);
                                } else {
                                    _emptyJoinTables.Add(table);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Zero full-join tables gives the marker "(none)", exactly one gives its alias, and two or
        // more leave null.
        if (_fullJoinTables.Count == 0) {
            queryFields.SingleTableAlias = "(none)";
            return; 
        }
        if (_fullJoinTables.Count == 1) {
            queryFields.SingleTableAlias = _fullJoinTables[0].Alias;
            return;
        }
        queryFields.SingleTableAlias = null;
    }
}
}
