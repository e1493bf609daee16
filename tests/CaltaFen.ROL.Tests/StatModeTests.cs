/*
 * Checks StatMode, where each statistics mode is a single shared instance. Parse and TryParse find
 * a mode by its title or its upper-case name, ValueOf finds it from an EStatMode item, and DoVisit
 * calls the visitor method that belongs to the mode. NameVisitor returns a distinct word from each
 * method, so the value of DoVisit shows which method was chosen.
 */
using System;
using CaltaFen.ROL.DataAccess.Functions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The statistics modes of the data-access functions (part 049): a mode read from formula text
    /// by name or title, mapped to its enum item and dispatched to a visitor.
    /// </summary>
    public class StatModeTests
    {
        private sealed class NameVisitor : StatMode.IStatModeVisitor<string>
        {
            public string DoAvg() { return "avg"; }
            public string DoCount() { return "count"; }
            public string DoMax() { return "max"; }
            public string DoMin() { return "min"; }
            public string DoSum() { return "sum"; }
        }

        [Fact]
        public void StatModeReadFromTitleMapsToItsEnumItemAndVisitor()
        {
            // The title finds the same instance as StatMode.Sum, as Assert.Same shows.
            StatMode mode = StatMode.Parse("求和", "统计方式");

            Assert.Same(StatMode.Sum, mode);
            Assert.Equal(EStatMode.Sum, mode.Value);
            Assert.Equal("sum", mode.DoVisit(new NameVisitor()));
            Assert.Same(StatMode.Max, StatMode.Parse("MAX", "统计方式"));
        }

        [Fact]
        public void EveryEnumItemMapsBackToTheModeOfTheSameName()
        {
            // Each enum item's name equals the mode's Name, so the enum and the modes must stay in
            // step.
            foreach (EStatMode item in Enum.GetValues(typeof(EStatMode)))
            {
                StatMode mode = StatMode.ValueOf(item, "统计方式");
                Assert.Equal(item, mode.Value);
                Assert.Equal(item.ToString(), mode.Name);
            }
        }

        [Fact]
        public void LowerCaseNameIsNotRecognised()
        {
            StatMode mode;
            // Name matching is case-sensitive: TryParse returns false and sets the out value to
            // null, while Parse throws ArgumentException.
            Assert.False(StatMode.TryParse("sum", out mode));
            Assert.Null(mode);
            Assert.Throws<ArgumentException>(() => StatMode.Parse("sum", "统计方式"));
        }
    }
}
