/*
 * Supplies the analysis parser base class with what it needs from a DefinitionsCache. Table,
 * field, task and data-link lookups, the query allocator and the compatible parser all delegate to
 * the cache. The data finders and the form-cache getter are built from the cache on first use and
 * reused after that. The cache given to the constructor is only checked when a member first reads
 * Cache, so a cache of the wrong type surfaces there rather than at construction.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Definitions;
using com.miletra.expression.parsing;
using com.miletra.expression.data;
using com.miletra.expression.data.objects;
using com.miletra.expression.nodes;
using com.miletra.expression.exprobj;
using CaltaFen.ROL.DataAccess.Impl.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    public class AnalParser : AnalBaseParser
    {
        /// <summary>
        /// Typed copy of the base class's _cache, filled by Cache on first read.
        /// </summary>
        DefinitionsCache _definitionsCache;

        /// <summary>
        /// Finder bound to the analysis task id, created once by AnalParserDataFinder.
        /// </summary>
        DynamicDataFinder _analParserDataFinder;
        /// <summary>
        /// Finder bound to the base task id, created once by DataFinder.
        /// </summary>
        DynamicDataFinder _dataFinder;
        IFormCacheGetter _formCacheGetter;

        public AnalParser(int analTaskId, int baseTaskId, DefinitionsCache cache)
            : base(analTaskId, baseTaskId, cache)
        {
        }


        #region Properties

        /// <summary>
        /// Casts the base _cache to DefinitionsCache on first use and keeps the result. If the cast
        /// fails the field stays null, so the ArgumentException is thrown again on every read.
        /// </summary>
        DefinitionsCache Cache
        {
            get
            {
                if (_definitionsCache == null)
                {
                    _definitionsCache = _cache as DefinitionsCache;
                    if (_definitionsCache == null)
                    {
                        throw new ArgumentException("构造函数cache参数有误");
                    }
                }
                return _definitionsCache;
            }
        }

        protected override LocalParser NbCompatibleParser
        {
            get { return Cache.CompatibleParser; }
        }


        /// <summary>
        /// Looks up items in the analysis task (_analTaskId), unlike DataFinder, which searches the
        /// base task.
        /// </summary>
        protected override DynamicDataFinder AnalParserDataFinder
        {
            get
            {
                if (_analParserDataFinder == null)
                {
                    _analParserDataFinder = new AnalParserDataFinder(Cache, _analTaskId);
                }
                return _analParserDataFinder;
            }
        }

        protected override DynamicDataFinder DataFinder
        {
            get
            {
                if (_dataFinder == null)
                {
                    _dataFinder = new ParserDataFinder(Cache, _baseTaskId);
                }
                return _dataFinder;
            }
        }

        protected override IFormCacheGetter FormCacheGetter
        {
            get
            {
                if (_formCacheGetter == null)
                {
                    _formCacheGetter = new RunTimeFormCacheGetter(Cache);
                }
                return _formCacheGetter;
            }
        }

        protected override DataLinkDefine ExtractDataLink(Node node)
        {
            return Cache.ExtractDataLink(node);
        }

        protected override com.miletra.expression.query.QueryAllocator QueryAllocator
        {
            get { return Cache.QueryAllocator; }
        }

        #endregion

        #region Find Define

        protected override TableDefine GetTableByTableName(string tableName)
        {
            return Cache.DataDefinitions.GetTableByTableName(tableName);
        }

        protected override FieldDefine FindField(int fieldId)
        {
            return Cache.DataDefinitions.FindField(fieldId);
        }

        protected override TaskDefine GetTask(int taskId)
        {
            return Cache.ViewDefinitions.GetTask(taskId);
        }

        protected override TableDefine GetTableDefine(int tableId)
        {
            return Cache.DataDefinitions.GetTable(tableId);
        }

        protected override bool DataLinkIsInTask(DataLinkDefine dataLink, int taskId) 
        {
            return Util.DataLinkIsInTask(dataLink, taskId);
        }

        #endregion

        /// <summary>
        /// Goes through a new manager from the factory on each call instead of through Cache, so
        /// entity views come from the runtime controller and not from the cached definitions.
        /// </summary>
        protected override EntityViewDefine QueryEntityView(int entityViewId)
        {
            return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
        }
    }
}
