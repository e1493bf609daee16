using System;

namespace CaltaFen.Framework
{
    /// <summary>
    /// The caches of one running system, shared by all the contexts that work on it. The data
    /// access layer builds them on first use (CompiledCache null means not built yet) and clears
    /// them to rebuild; a failed build is kept in CacheError. Each cache is held as the object its
    /// builder made, and callers cast it back.
    /// </summary>
    public class ROLInstance
    {
        /// <summary>The compiled definitions.</summary>
        public object CompiledCache { get; set; }

        public object ScriptCache { get; set; }

        public object FormulaCache { get; set; }

        public object EntityCache { get; set; }

        public object DataManager { get; set; }

        public object LayoutSchemeCache { get; set; }

        /// <summary>The cache level handed to the authority resource categories.</summary>
        public int CacheLevel { get; set; }

        /// <summary>The error of the last failed build, or null.</summary>
        public System.Exception CacheError { get; set; }
    }
}
