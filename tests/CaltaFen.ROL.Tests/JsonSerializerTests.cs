/*
 * Round-trips objects through JsonSerializer and checks each member comes back equal. Serialize
 * turns an object graph into text, and Deserialize reads it back into the requested type or into
 * the type the text names. The model types mix fields and properties, enums, dates, nullables,
 * lists, arrays, jagged arrays and dictionaries, so each assertion covers one kind of member. One
 * serializer instance does both the writing and the reading in each test.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Web.Json;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class JsonSerializerTests
    {
        /// <summary>
        /// High is 5, not 1, so the round trip must return exactly Level.High.
        /// </summary>
        public enum Level { Low = 1, High = 5 }

        public class Unit
        {
            public string Code { get; set; }
            /// <summary>
            /// Count is a field, not a property, so the serializer must write and read fields as
            /// well.
            /// </summary>
            public int Count;
            public Level Level { get; set; }
            public DateTime Time { get; set; }
            public List<int> Values { get; set; }
            public Dictionary<string, double> Sums { get; set; }
            public Unit[] Children { get; set; }
            /// <summary>
            /// Missing is never set and must read back as null.
            /// </summary>
            public int? Missing { get; set; }
        }

        // The JSON serializer of part 099 (its converters write and read every member): an object
        // graph goes to text and comes back the same.
        [Fact]
        public void JsonRoundTripKeepsTheObjectGraph()
        {
            // DateTime equality compares ticks, so the text must carry the full time of day for
            // Assert.Equal to pass.
            var time = new DateTime(2016, 12, 6, 10, 30, 0, DateTimeKind.Local);
            var unit = new Unit
            {
                Code = "A\"01",
                Count = 3,
                Level = Level.High,
                Time = time,
                Values = new List<int> { 1, 2, 3 },
                Sums = new Dictionary<string, double> { { "x", 1.5 }, { "y", -2 } },
                Children = new[] { new Unit { Code = "B", Values = new List<int>() } }
            };
            var serializer = new JsonSerializer();

            string json = serializer.Serialize(unit);
            var back = serializer.Deserialize<Unit>(json);

            Assert.Equal("A\"01", back.Code);
            Assert.Equal(3, back.Count);
            Assert.Equal(Level.High, back.Level);
            Assert.Equal(time, back.Time);
            Assert.Equal(new[] { 1, 2, 3 }, back.Values);
            // Sums holds a whole negative number stored as double, and "y" must read back as -2.
            Assert.Equal(-2, back.Sums["y"]);
            Assert.Equal("B", back.Children[0].Code);
            // An empty list inside a child must come back empty, not null.
            Assert.Empty(back.Children[0].Values);
            Assert.Null(back.Missing);
        }

        /// <summary>
        /// Counts is a class derived from Dictionary&lt;string, int&gt;, not the dictionary type
        /// itself.
        /// </summary>
        public class Counts : Dictionary<string, int> { }

        public class Holder
        {
            public ulong Total { get; set; }
            public List<int>[] Lists { get; set; }
            public int[][] Rows { get; set; }
            public Counts Counts { get; set; }
        }

        // A ulong member, an array of lists, a jagged array with a null row and a dictionary
        // subclass are written and read back.
        [Fact]
        public void JsonRoundTripKeepsULongsListArraysNullRowsAndDictionarySubclasses()
        {
            var serializer = new JsonSerializer();
            var holder = new Holder
            {
                Total = 7,
                Lists = new[] { new List<int> { 1, 2 } },
                Rows = new[] { new[] { 3 }, null },
                Counts = new Counts { { "a", 4 } }
            };

            var back = serializer.Deserialize<Holder>(serializer.Serialize(holder));

            Assert.Equal(7UL, back.Total);
            Assert.Equal(new[] { 1, 2 }, back.Lists[0]);
            Assert.Equal(new[] { 3 }, back.Rows[0]);
            Assert.Null(back.Rows[1]);
            Assert.Equal(4, back.Counts["a"]);
        }

        // An object written with its "__type" reads back as that type where only object is asked for.
        [Fact]
        public void UntypedReadTakesTheTypeTheTextNames()
        {
            var serializer = new JsonSerializer();
            // The array mixes a Unit, a string and an int. It is read back below as object[],
            // where no element type is known.
            string json = serializer.Serialize(new object[] { new Unit { Code = "C" }, "s", 7 });

            var back = (object[])serializer.Deserialize(json, typeof(object[]));

            Assert.Equal("C", Assert.IsType<Unit>(back[0]).Code);
            Assert.Equal("s", back[1]);
            // Assert.Equal here compares boxed values, so the number must come back as an int. A
            // long or double 7 would not be equal.
            Assert.Equal(7, back[2]);
        }
    }
}
