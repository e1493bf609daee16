/*
 * Drives the statistics window of the data-entry page the way a request would. A hand-made
 * HttpContext with an in-process session carries the selected cell values as strings. The model is
 * created through its ModelDomain, and OnLoad fills the model's provider with formatted
 * statistics. Both tests pin the thread culture to invariant and restore it, together with the
 * static HttpContext.Current, in a finally block, so neither setting leaks into other tests.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 073's statistics window of the data-entry page (DataInuptMean): the cells the user selected
    /// are in the session, and the first load hands the page max, min, count, total and mean.
    /// </summary>
    public class SelectedCellsStatisticsTests
    {
        [Fact]
        public void MeanWindowShowsTheStatisticsOfTheSelectedCells()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var current = HttpContext.Current;
            // With the invariant culture the decimal separator is a dot, so expected strings such
            // as 6.75 hold whatever the machine's culture is.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                // AddHttpSessionStateToContext attaches the session; without it http.Session is
                // null and the selected fields could not be stored.
                SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                // The model is handed http directly, but the static current context is set too and
                // is put back in finally.
                HttpContext.Current = http;
                // Trace: max 3, min 1.5, count 3, total 1.5 + 2.25 + 3 = 6.75, mean 6.75 / 3 =
                // 2.25; the count is shown without decimals.
                http.Session["Mean_SelectedFields"] = new ArrayList { "1.5", "2.25", "3" };

                var model = (DataInuptMeanModel)new ModelDomain("DataInput").CreateModel(typeof(DataInuptMeanModel));
                model.OnLoad(http);

                // two decimals, the most among the values; order Max, Min, Count, Total, Mean
                var p = (DataInuptMeanProvider)model.Provider;
                Assert.Equal(new[] { "3.00", "1.50", "3", "6.75", "2.25" }, p.AllValue);
            }
            finally
            {
                HttpContext.Current = current;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MeanWindowShowsTheNumericMaxAndMin_OfValuesWithDifferentDigitCounts()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var current = HttpContext.Current;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = http;
                // The values are compared as numbers, not text. The widest fraction has one digit,
                // so the maximum 10 is shown as 10.0 and the minimum 2.5 keeps its one decimal.
                http.Session["Mean_SelectedFields"] = new ArrayList { "9", "10", "2.5" };

                var model = (DataInuptMeanModel)new ModelDomain("DataInput").CreateModel(typeof(DataInuptMeanModel));
                model.OnLoad(http);

                // 10 is the largest and 2.5 the smallest, though as text "9" sorts last and "10" first
                var p = (DataInuptMeanProvider)model.Provider;
                Assert.Equal("10.0", p.MaxValue);
                Assert.Equal("2.5", p.MinValue);
            }
            finally
            {
                HttpContext.Current = current;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
