using System;
using System.Linq;
using System.Text;
#if NEP
using System.NEP;
#endif


namespace CaltaFen.ROL.Gather
{
    [Serializable]
    public class CheckErrorItem
    {
        public string Order { get; set; }

        public int RecursiveLevel { get; set; }

        public string EntityRowKey { get; set; }

        public string EntityTitle { get; set; }

        public string FormTitle { get; set; }

        public int FormId { get; set; }

        public int TableId { get; set; }

        public string FieldCode { get; set; }

        public string ExtInfo { get; set; }

        //检查公式
        public double ParentValue { get; set; }

        public double ChildValue { get; set; }

        public double MinusValue { get; set; }

        public string PeriodString { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.RecursiveLevel).Append("`");
            sb.Append(this.EntityRowKey).Append("`");
            sb.Append(this.EntityTitle).Append("`");
            sb.Append(this.FormId).Append("`");
            sb.Append(this.FormTitle).Append("`");
            sb.Append(this.TableId).Append("`");
            sb.Append(this.FieldCode).Append("`");
            sb.Append(this.ExtInfo).Append("`");

            sb.Append(this.ParentValue).Append("`");
            sb.Append(this.ChildValue).Append("`");
            sb.Append(this.MinusValue).Append("`");

            sb.Append(this.PeriodString);

            return sb.ToString();
        }

        public static CheckErrorItem Parse(string str)
        {
            string[] strs = str.Split(new char[] { '`' });

            CheckErrorItem item = new CheckErrorItem()
            {
                RecursiveLevel = int.Parse(strs[0]),
                EntityRowKey = strs[1],
                EntityTitle = strs[2],
                FormId = int.Parse(strs[3]),
                FormTitle = strs[4],
                TableId = int.Parse(strs[5]),
                FieldCode = strs[6],
                ExtInfo = strs[7],

                ParentValue = double.Parse(strs[8]),
                ChildValue = double.Parse(strs[9]),
                MinusValue = double.Parse(strs[10]),

                PeriodString = strs[11]
            };

            return item;
        }
    }
}
