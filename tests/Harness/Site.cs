/*
 * Runs the deduction correction page inside the site's application domain. Open builds the page
 * from its markup with a fresh in-process session and runs it up to PreLoad. There, Prepare sets
 * what Page_Load would set and the test body runs; then a private exception ends the request
 * before Page_Load. Get and Post send whole requests through HttpRuntime using Worker, which
 * serves an optional JSON body and records the status, the Location header and the output. Done
 * signals that the request has ended.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;

namespace Tests.Harness
{
    /// <summary>What the code before the licence check would have read from the session and the address.</summary>
    public class Opening
    {
        public int Branch;
        /// <summary>
        /// Prepare loads countries and remittances only for years after 2012. It also sets the
        /// assessment year to Year + 1.
        /// </summary>
        public int Year = 2023;
        public FormType Form = FormType.Form26;
        public Quarter Quarter = Quarter.Quarter1;
        public int CorrectionNumber = 1;
        /// <summary>
        /// The same string goes both to the _IsCorrEreturn field and to the hdnIsCorrEReturnValid
        /// hidden field.
        /// </summary>
        public string IsValid = "1";
        public int UserID = 1;
        public string Query = "";
    }

    /// <summary>Opens the page inside the site's application domain, and sends whole requests through the pipeline.</summary>
    public static class Site
    {
        /// <summary>
        /// Thrown from the PreLoad handler to stop the request. Open swallows it wherever it
        /// appears in the exception chain.
        /// </summary>
        private sealed class Stop : Exception { }

        /// <summary>
        /// Builds the real page from its markup and runs it up to PreLoad, under the culture of the site's globalization
        /// section as a request does: there it sets what Page_Load sets before its licence check, runs what Page_Load
        /// runs after it, then <paramref name="test"/>, and stops the request before Page_Load. The exceptions of the
        /// test come out of here.
        /// </summary>
        public static void Open(Opening o, Action<Correction_Deduction> test)
        {
            var context = new HttpContext(new Worker("Correction/Deduction.aspx", o.Query));
            // A new session id and collection on every Open, so no session state carries over
            // between tests.
            var container = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, container);
            var session = context.Session;
            session["SelectTheme"] = "Standard.css";
            session["SelectedBranchID"] = o.Branch;
            session["FinYear"] = o.Year.ToString();
            session["FinancialYear"] = o.Year;
            session["UserID"] = o.UserID;
            HttpContext.Current = context;
            // BuildManager compiles the markup, so the page has its real controls, which the tests
            // reach through Reflect.
            var page = (Correction_Deduction)BuildManager.CreateInstanceFromVirtualPath("~/Correction/Deduction.aspx", typeof(Page));
            // ShowAlertMessage finds the page as the request's handler.
            context.Handler = page;
            Exception failure = null;
            bool ran = false;
            // ran records that PreLoad was reached. Exceptions from Prepare or the test are kept,
            // unwrapped from TargetInvocationException. Stop is then always thrown, so Page_Load
            // never runs.
            page.PreLoad += (s, e) =>
            {
                ran = true;
                try
                {
                    Prepare(page, o);
                    test(page);
                }
                catch (Exception ex)
                {
                    failure = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                }
                throw new Stop();
            };
            var globalization = (GlobalizationSection)WebConfigurationManager.GetSection("system.web/globalization");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            // The thread culture is set from the site's globalization section so that parsing and
            // formatting in the page follow the site's culture. The previous cultures are restored
            // in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(globalization.Culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(globalization.UICulture);
            try
            {
                page.ProcessRequest(context);
            }
            catch (Exception ex)
            {
                // The Stop may arrive wrapped in other exceptions, so the whole inner chain is
                // searched. Any other exception is rethrown only when no test failure was
                // recorded.
                if (failure == null && !Chain(ex).Any(x => x is Stop))
                    throw;
            }
            finally
            {
                HttpContext.Current = null;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
            // The recorded failure is rethrown with its original stack trace.
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            // The status code is reported when PreLoad was never reached, for example when the
            // request ended before it.
            if (!ran)
                throw new InvalidOperationException("the page did not reach PreLoad: " + context.Response.StatusCode);
        }

        /// <summary>
        /// Prepare is called from the PreLoad handler, after the page's controls exist. The step
        /// order follows Page_Load's order.
        /// </summary>
        private static void Prepare(Correction_Deduction p, Opening o)
        {
            // Set by Page_Load before the licence check (from the encrypted address and the session).
            p.Set("_formType", o.Form);
            p.Set("_quarter", o.Quarter);
            p.Set("_correctionNumber", o.CorrectionNumber);
            p.Set("_IsCorrEreturn", o.IsValid);
            p.Hidden("hdnisUpdated", "");
            // The checkbox is shown only when CorrectionFacade reports the statement as a nil
            // return.
            p.Get<Control>("chkShowAllRecords").Visible = new CorrectionFacade().IsNilReturn(o.Branch, (int)o.Form, (int)o.Quarter);
            var batches = new CorrectionFacade().GetCorrDeductorDetails(o.Branch, (int)o.Form, (int)o.Quarter);
            // With one batch header, the Normal one is used. With several, the first one that is
            // not Normal is used. For example, a Normal header plus a correction header gives the
            // correction's StatusID.
            if (batches.Count > 0)
                p.Hidden("hdnDeductorStatus", Convert.ToString(batches.First(h => (h.CorrectionStatus == CorrectionStatus.Normal) == (batches.Count == 1)).StatusID));
            // What follows the check on the first request, in Page_Load's order.
            p.Call("LoadDefaultSetting");
            p.Hidden("hdnIsCorrEReturnValid", o.IsValid);
            p.Hidden("hdnFormType", o.Form.ToString());
            p.Hidden("hdnQuarter", o.Quarter.ToString());
            p.Hidden("hdnFinYear", o.Year.ToString());
            p.Set("lngCorrFY", (long)o.Year);
            p.Set("lngCorrAY", (long)o.Year + 1);
            // The shared parameter list is cleared before the form and quarter are added as
            // integer strings, so values from an earlier Open do not remain.
            var list = SessionHelper.Current.AutoCompleteParameterList;
            list.Clear();
            list.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.FormType, Value = ((int)o.Form).ToString() });
            list.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.Quarter, Value = ((int)o.Quarter).ToString() });
            p.Call("LoadSections");
            var section = p.Get<System.Web.UI.WebControls.DropDownList>("ddlSection");
            // Challans are loaded only when a section is selected, using that section's value as
            // an int.
            if (section.SelectedIndex >= 0)
                p.Call("LoadChallans", Common.ConvertToInt(section.SelectedItem.Value));
            if (o.Year > 2012)
            {
                p.Call("LoadCountries");
                p.Call("LoadRemittances");
            }
            p.Call("LoadNonDeductionReason");
            p.Hidden("hdnUpdatedDedsPageIndex", "1");
            p.Hidden("hdnUpdatedDedsPageSize", "10");
            p.Call("ClearAllControls");
            var settings = new DefaultSettingsFacade().GetDefaultSettings();
            // The round-off hidden field is set only when default settings exist.
            if (settings != null)
                p.Hidden("hdnRoundOff", Convert.ToString(settings.RoundOff));
            p.Call("LoadSection");
            p.Call("LoadChallanSerialNos");
            p.Set("_financialYear", o.Year);
            p.Call("DisplayControls");
            // Hidden last, after DisplayControls has run.
            p.Get<Control>("chkShowUnlinkDedDetails").Visible = false;
        }

        /// <summary>A whole request through the ASP.NET pipeline (modules, session, page), as a browser's GET.</summary>
        public static Reply Get(string page, string query)
        {
            return Send(new Worker(page, query));
        }

        /// <summary>A POST of JSON to a page method (page + "/" + method), as the toolkit's script sends it.</summary>
        public static Reply Post(string page, string method, string json)
        {
            // Setting PathInfo to "/method" and giving a Body makes the request a POST that
            // ASP.NET routes to that page method.
            return Send(new Worker(page, "") { PathInfo = "/" + method, Body = System.Text.Encoding.UTF8.GetBytes(json) });
        }

        private static Reply Send(Worker worker)
        {
            HttpRuntime.ProcessRequest(worker);
            // Processing may end on another thread, so the call waits up to 60 seconds for
            // EndOfRequest to set Done.
            if (!worker.Done.WaitOne(60000))
                throw new TimeoutException("no answer for " + worker.GetUriPath());
            return worker.Reply;
        }

        public class Reply
        {
            public int Status;
            public string Location;
            public string Body;
        }

        /// <summary>A request of a page in a folder of the site (SimpleWorkerRequest alone takes a '/' for the start of path info).</summary>
        private sealed class Worker : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly Reply Reply = new Reply();
            public string PathInfo = string.Empty;
            public byte[] Body;
            private readonly string path;
            private readonly StringWriter output;

            public Worker(string page, string query) : this(page, query, new StringWriter())
            {
            }

            private Worker(string page, string query, StringWriter output) : base(page, query, output)
            {
                // The application's virtual path has its trailing '/' trimmed, so at the root "/"
                // the page "Correction/Deduction.aspx" gives "/Correction/Deduction.aspx".
                path = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/" + page;
                this.output = output;
            }

            public override string GetUriPath()
            {
                // The URI adds the path info while the file path does not, so ASP.NET finds the
                // .aspx and passes "/method" on separately.
                return path + PathInfo;
            }

            public override string GetFilePath()
            {
                return path;
            }

            public override string GetPathInfo()
            {
                return PathInfo;
            }

            public override string GetHttpVerbName()
            {
                // The verb follows Body: a request with a body is a POST, one without is a GET.
                return Body == null ? "GET" : "POST";
            }

            public override string GetKnownRequestHeader(int index)
            {
                // A JSON body gets the matching content type and its length in bytes.
                if (Body != null && index == HeaderContentType)
                    return "application/json; charset=utf-8";
                if (Body != null && index == HeaderContentLength)
                    return Body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return Body;
            }

            /// <summary>
            /// The whole body is handed over at once, so ASP.NET reads nothing more from the
            /// request.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return Body != null;
            }

            public override string GetFilePathTranslated()
            {
                // Maps the virtual page path to its physical file under the application root.
                return Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/'));
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Reply.Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Location is recorded whether it arrives as a known or an unknown header.
                if (index == HeaderLocation)
                    Reply.Location = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
                    Reply.Location = value;
            }

            public override void EndOfRequest()
            {
                // The captured output becomes the reply body before Done is set, so Send returns
                // the complete body.
                Reply.Body = output.ToString();
                Done.Set();
            }
        }

        private static System.Collections.Generic.IEnumerable<Exception> Chain(Exception ex)
        {
            // Yields the exception itself and then each inner exception in turn.
            for (; ex != null; ex = ex.InnerException)
                yield return ex;
        }
    }
}
