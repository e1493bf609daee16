namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// A sequence as it is created: the values are given as SQL number text.
    /// </summary>
    public class SequenceDescribe
    {
        public string Name { get; set; }

        public string Owner { get; set; }

        public string Minvalue { get; set; }

        public string Maxvalue { get; set; }

        public string StartWith { get; set; }

        public string IncrementBy { get; set; }

        /// <summary>How many values the database hands out ahead; 0 for none.</summary>
        public int Cache { get; set; }

        public bool IsCycle { get; set; }

        public bool IsOrder { get; set; }
    }
}
