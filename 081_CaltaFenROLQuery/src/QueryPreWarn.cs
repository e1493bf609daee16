/*
 * Turns a semicolon-separated setting into a head colour and value thresholds, then picks a colour
 * for a number from them.
 */
namespace CaltaFen.ROL.Query {
    using System.Collections.Generic;

    public class QueryPreWarn {
        private List<QueryPreWarnItem> _items = new List<QueryPreWarnItem>();

        public QueryPreWarn() {
        }

        public QueryPreWarn(string setting) {
            if (!string.IsNullOrEmpty(setting)) {
                string[] items = setting.Split(new char[] { ';' });
                for (int i = 0; i < items.Length; i++) {
                    if (i == 0) {
                        this.HeadColor = items[i];
                    }
                    else {
                        // Each item consumes two entries, because ++i steps over the colour. For
                        // example, "red;10;yellow;50;orange" yields head colour red and the items
                        // (10, yellow) then (50, orange). double.Parse throws on a non-numeric
                        // value.
                        this.Items.Add(new QueryPreWarnItem() {
                            Value = double.Parse(items[i]),
                            Color = items[++i]
                        });
                    }
                }
            }
        }

        public string HeadColor { get; set; }

        public List<QueryPreWarnItem> Items {
            get { return _items; }
        }
       
        public string GetWarnColor(double num) {
            if (this.Items.Count > 0) {
                // Working from the last item back, returns the colour of the first item whose
                // Value num strictly exceeds. With the items above, 60 gives orange, 30 gives
                // yellow, and 10 falls through to HeadColor.
                for (int i = this.Items.Count - 1; i >= 0; i--) {
                    if (num > this.Items[i].Value) {
                        return this.Items[i].Color;
                    }
                }
            }
            return this.HeadColor;
        }
    }

    public class QueryPreWarnItem {
        public double Value { get; set; }
        public string Color { get; set; }
    }

}
