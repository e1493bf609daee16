/*
 * Keeps a registry of query solutions keyed by code. QuerySolutionDefinition is an extension
 * attribute holding a solution's code, function type, title, main view path and display flags.
 * QuerySolutionService stores definitions in one static Hashtable shared by all instances. Entries
 * come either from the static Register overloads or from the extension framework calling the
 * instance Register/UnRegister overrides with an attribute. Registering an existing code replaces
 * the earlier entry, and looking up an unknown code returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    public class QuerySolutionDefinition : ExtensionAttribute
    {
        public const string DefaultCode = "Query";

        public QuerySolutionDefinition()
            : base()
        {

        }

        /// <summary>
        /// Only these four fields are set; CanNewEmptyTable and ShowZero stay false unless assigned
        /// afterwards.
        /// </summary>
        public QuerySolutionDefinition(string code, int funType, string title, string mainViewPath)
            : base()
        {
            this.Code = code;
            this.FunType = funType;
            this.Title = title;
            this.MainViewPath = mainViewPath;
        }

        public string Code { get; set; }

        public int FunType { get; set; }

        public string Title { get; set; }

        public string MainViewPath { get; set; }

        public bool CanNewEmptyTable { get; set; }

        public bool ShowZero { get; set; }
    }

    public class QuerySolutionService : ExtensionPoint
    {
        /// <summary>
        /// Static, so registrations made through any instance or the static methods land in the
        /// same table.
        /// </summary>
        static readonly Hashtable querySolution = new Hashtable();

        public static void Register(QuerySolutionDefinition solutionDefinision)
        {
            // The indexer adds or overwrites, so the last definition registered under a code wins;
            // a null Code makes Hashtable throw.
            querySolution[solutionDefinision.Code] = solutionDefinision;
        }

        public static void Register(string code, int funType, string title, string mainViewPath)
        {
            Register(new QuerySolutionDefinition(code, funType, title, mainViewPath));
        }

        public static void UnRegister(QuerySolutionDefinition solutionDefinision)
        {
            // Removes by Code alone, so any definition with the same code removes the stored
            // entry; an absent code is ignored.
            querySolution.Remove(solutionDefinision.Code);
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // The attribute is converted with "as", so a non-QuerySolutionDefinition attribute
            // arrives as null.
            Register(attribute as QuerySolutionDefinition);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister((QuerySolutionDefinition)attribute);
        }

        public static int Count()
        {
            return querySolution.Count;
        }

        /// <summary>
        /// Returns null for an unregistered code; a null code makes ContainsKey throw.
        /// </summary>
        public static QuerySolutionDefinition GetSolutionDefinition(string code)
        {
            if (querySolution.ContainsKey(code))
            {
                return querySolution[code] as QuerySolutionDefinition;
            }
            return null;
        }
    }
} 
