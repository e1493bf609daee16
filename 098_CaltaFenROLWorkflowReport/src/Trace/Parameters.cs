/*
 * Bundles task, period, data area, unit, form and process guid, and converts them to and from a
 * dash-joined string. ToString joins the six values with "-", so 5, "P", "D", "U", 7 and a guid
 * give "5-P-D-U-7-<guid>". FromString splits into at most six parts, so the dashes inside the guid
 * stay in the last part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    public class Parameters
    {
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public string Unit { get; set; }

        public int FormId { get; set; }

        public string Guid { get; set; }

        /// <summary>
        /// Any field before Guid holding '-' shifts the split, e.g. a Period "2020-01" moves every later field;
        /// fewer than six parts throws.
        /// </summary>
        public static Parameters FromString(string data)
        {
            // Int32.Parse throws FormatException when the task or form part is not a number.
            string[] spits = data.Split(new[] { '-' }, 6);
            return new Parameters()
            {
                TaskId = Int32.Parse(spits[0]),
                Period = spits[1],
                DataAreaCode = spits[2],
                Unit = spits[3],
                FormId = Int32.Parse(spits[4]),
                Guid = spits[5]
            };
        }

        public override string ToString()
        {
            List<string> res = new List<string>();
            res.Add(TaskId.ToString());
            res.Add(Period);
            res.Add(DataAreaCode);
            res.Add(Unit);
            res.Add(FormId.ToString());
            res.Add(Guid);
            return string.Join("-", res.ToArray());
        }
    }
}
