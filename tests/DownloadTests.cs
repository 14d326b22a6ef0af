/*
 * Exports a workbook and a masters list through the page, then follows each of the two resulting
 * links as a GET run in-process by HttpRuntime. For each link it checks the status, the
 * Content-Disposition file name and the bytes sent. Request subclasses SimpleWorkerRequest: it
 * fixes the path to Download/Download.aspx, captures what the runtime writes and signals when the
 * request ends. The test waits on that signal before reading the results.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Download/Download.aspx, the page the export's two links point at, as a browser's GET.</summary>
    public class DownloadTests
    {
        /// <summary>A GET of Download/Download.aspx that keeps the bytes and the Content-Disposition of the answer.</summary>
        private sealed class Request : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly MemoryStream Body = new MemoryStream();
            public int Status;
            public string Disposition;
            /// <summary>
            /// Joins the application's virtual root and the page with one slash by trimming any
            /// trailing slash from the root.
            /// </summary>
            private readonly string path = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/Download/Download.aspx";

            public Request(string query) : base("Download/Download.aspx", query, TextWriter.Null)
            {
            }

            public override string GetUriPath() { return path; }

            public override string GetFilePath() { return path; }

            public override string GetPathInfo() { return string.Empty; }

            /// <summary>
            /// Physical file the runtime compiles and runs for this request.
            /// </summary>
            public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, "Download", "Download.aspx"); }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            /// <summary>
            /// Only Content-Disposition is kept; every other unknown header is dropped.
            /// </summary>
            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    Disposition = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }

            /// <summary>
            /// Copies from offset into Body, so answers sent from a file compare like answers sent
            /// from memory.
            /// </summary>
            public override void SendResponseFromFile(string filename, long offset, long length)
            {
                using (var file = File.OpenRead(filename))
                {
                    file.Position = offset;
                    file.CopyTo(Body);
                }
            }

            /// <summary>
            /// Releases the test waiting on Done once the runtime has finished the answer.
            /// </summary>
            public override void EndOfRequest() { Done.Set(); }
        }

        private static void AssertSends(string link, string file, string name)
        {
            // Links are relative paths with backslashes, as the export writes them; only the URL
            // query value after this prefix is replayed.
            const string prefix = "..\\Download\\Download.aspx?URL=";
            Assert.StartsWith(prefix, link);
            var request = new Request("URL=" + link.Substring(prefix.Length));
            HttpRuntime.ProcessRequest(request);
            // Waits up to 60 seconds for EndOfRequest before the captured status and body are
            // read.
            Assert.True(request.Done.WaitOne(60000));
            Assert.Equal(200, request.Status);
            Assert.Equal("attachment; filename=\"" + name + "\"", request.Disposition);
            Assert.Equal(File.ReadAllBytes(file), request.Body.ToArray());
        }

        [Fact]
        public void LinksSendTheExportedFiles()
        {
            using (var b = new TestBranch())
            {
                // Paths as the export builds them, with backslashes.
                string folder = HttpRuntime.AppDomainAppPath.TrimEnd('/') + @"\UserFiles\download-" + b.Id;
                string workbook = folder + @"\Corr_Deduction_Form26_IncomeTax.xls", masters = folder + @"\Masters_List.txt";
                try
                {
                    Directory.CreateDirectory(folder);
                    File.Copy(Path.Combine(HttpRuntime.AppDomainAppPath, "Templates", "Corr_Deduction_Form26_IncomeTax.xls"), workbook);
                    File.WriteAllText(masters, "NAME | PAN |");
                    string[] links = null;
                    Site.Open(new Opening { Branch = b.Id }, p =>
                    {
                        // The second link must send Masters_List.zip from the same folder, so
                        // after this call a zip of that name exists beside the text file.
                        p.Call("Export_Excel_File", workbook, "Corr_Deduction_Form26_2023-24.xls", masters);
                        links = new[] { p.Get<HyperLink>("hlnkOpenErrors").NavigateUrl, p.Get<HyperLink>("hlnkMastersList").NavigateUrl };
                    });
                    AssertSends(links[0], workbook, "Corr_Deduction_Form26_IncomeTax.xls");
                    AssertSends(links[1], folder + @"\Masters_List.zip", "Masters_List.zip");
                }
                finally
                {
                    Directory.Delete(folder.Replace('\\', '/'), true);
                }
            }
        }
    }
}
