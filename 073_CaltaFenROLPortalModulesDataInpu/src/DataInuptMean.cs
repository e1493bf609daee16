/*
 * Two user controls that each resolve a folder URL for their page, plus a model that summarises
 * the numbers a user selected. On first load the model reads those numbers from the session key
 * Mean_SelectedFields and computes the maximum, minimum, count, total and mean. It formats each
 * result with as many decimal places as the longest fractional part among the inputs and hands the
 * strings to the page through its provider.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using System.Collections;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DataInuptMeanModel))]
    public class DataInuptMean : ModelUserControl
    {
        protected string CurPath
        {
            get;
            set;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns the application-relative Means folder into a URL the browser can use;
            // DataInuptTotal does the same with the Totals folder.
            CurPath = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Means");
        }
    }
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DataInuptTotalModel))]
    public class DataInuptTotal : ModelUserControl
    {
        protected string CurPath
        {
            get;
            set;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            CurPath = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Totals");
        }
    }
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public class DataInuptMeanProvider : WebFromProvider, IDataInuptMeanProvider
    {
        public string MaxValue
        {
            get;
            set;
        }

        public string MinValue
        {
            get;
            set;
        }

        public string MeanValue
        {
            get;
            set;
        }

        public string TotalValue
        {
            get;
            set;
        }

        public string CountValue
        {
            get;
            set;
        }

        public string[] AllValue
        {
            get;
            set;
        }
    }

    [Model]
    public class DataInuptMeanModel : WebForm<IDataInuptMeanProvider>, IWebForm, ICommand
    {
        public DataInuptMeanModel(string name, ScopeCode scope)
            : base(name, scope)
        { }
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                // The session entry must already hold an ArrayList whose items convert to decimal.
                ArrayList selectedFields = (ArrayList)System.Web.HttpContext.Current.Session["Mean_SelectedFields"];
                int value1 = selectedFields.Count;
                int spaceNum = 0;
                foreach (var s in selectedFields)
                {
                    string v1 = s.ToString();
                    // Decimal places come from the text after the first dot. For example, items
                    // "1.5", "2.25" and "3" give 1, 2 and 0 places, so spaceNum ends as 2.
                    string[] sp = v1.Split('.');
                    int currSapce = 0;
                    if (sp[0] != v1)
                    {
                        currSapce = sp[1].Length;
                    }
                    if (spaceNum < currSapce)
                    {
                        spaceNum = currSapce;
                    }
                }

                decimal sumTotal = 0;
                int i;
                decimal currVal;
                // Max and min start from the first item rather than from zero, so all-negative
                // inputs still give the right maximum.
                decimal maxVal = Convert.ToDecimal(selectedFields[0]);
                decimal minVal = maxVal;
                // Continuing the example, the loop gives a sum of 6.75, a max of 3 and a min of
                // 1.5.
                for (i = 0; i < selectedFields.Count; i++)
                {
                    currVal = Convert.ToDecimal(selectedFields[i]);
                    sumTotal += currVal;
                    if (currVal > maxVal) maxVal = currVal;
                    if (currVal < minVal) minVal = currVal;
                }
                Provider.MaxValue = maxVal.ToString("n" + spaceNum);
                Provider.MinValue = minVal.ToString("n" + spaceNum);
                Provider.CountValue = value1.ToString();
                Provider.TotalValue = sumTotal.ToString("n" + spaceNum);
                // The mean is first rounded to two places and then formatted with spaceNum places.
                // In the example, 6.75 / 3 gives "2.25". Items "1.001" and "2" give 1.5005, which
                // rounds to 1.50 and is shown as "1.500". The "n" format also adds group
                // separators.
                Provider.MeanValue = (Math.Round(sumTotal / value1, 2)).ToString("n" + spaceNum);

                // AllValue repeats the five results in the order max, min, count, total, mean.
                Provider.AllValue = new string[] { Provider.MaxValue, Provider.MinValue, Provider.CountValue, Provider.TotalValue, Provider.MeanValue };

            }
        }

        /// <summary>
        /// Command has no body, so postback commands sent to this model change nothing.
        /// </summary>
        public override void Command()
        {
        }
    }
}
