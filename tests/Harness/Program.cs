using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web.Hosting;
using Xunit.Runners;

namespace Tests.Harness
{
    /// <summary>
    /// Test entry: copies this assembly and its test libraries into the site's bin/, creates the ASP.NET
    /// application domain over the site (ApplicationHost) and runs every test of this assembly in it.
    /// Usage: mono Tests.exe [siteRoot] [filter]; filter keeps the tests whose class or method name holds it.
    /// The last line printed is "N passed, N failed".
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string siteRoot = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(here, "..", "..", "site"));
            string filter = args.Length > 1 ? args[1] : null;
            string bin = Path.Combine(siteRoot, "bin");
            var copied = new List<string>();
            int failed = 1;
            try
            {
                // Only what the site's bin lacks is copied (the site's own build output stays), and removed again at the end.
                foreach (string file in Directory.GetFiles(here))
                {
                    string name = Path.GetFileName(file), to = Path.Combine(bin, name);
                    bool ours = name.StartsWith("Tests.", StringComparison.Ordinal);
                    if (name.EndsWith(".config", StringComparison.Ordinal) || (File.Exists(to) && !ours))
                        continue;
                    File.Copy(file, to, true);
                    copied.Add(to);
                }
                var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", siteRoot);
                failed = host.Run(Path.Combine(bin, "Tests.exe"), filter);
                // Unloaded before the copies are removed, so that the site's file watchers report nothing after the last line.
                AppDomain.Unload(host.Domain);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Console.WriteLine("0 passed, 1 failed");
            }
            finally
            {
                foreach (string file in copied)
                    File.Delete(file);
            }
            return failed == 0 ? 0 : 1;
        }
    }

    /// <summary>Lives in the site's application domain and runs the test assembly there, one test at a time.</summary>
    public class Host : MarshalByRefObject
    {
        public int Run(string assemblyPath, string filter)
        {
            int passed = 0, failed = 0;
            var done = new ManualResetEvent(false);
            using (var runner = AssemblyRunner.WithoutAppDomain(assemblyPath))
            {
                if (filter != null)
                    runner.TestCaseFilter = tc => tc.DisplayName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
                runner.OnTestPassed = i => { passed++; Console.WriteLine("PASS " + i.TestDisplayName); };
                runner.OnTestFailed = i =>
                {
                    failed++;
                    Console.WriteLine("FAIL " + i.TestDisplayName + "\n  " + i.ExceptionType + ": " + i.ExceptionMessage + "\n" + i.ExceptionStackTrace);
                };
                runner.OnTestSkipped = i => Console.WriteLine("SKIP " + i.TestDisplayName + ": " + i.SkipReason);
                runner.OnErrorMessage = i => { failed++; Console.WriteLine("ERROR " + i.ExceptionType + ": " + i.ExceptionMessage + "\n" + i.ExceptionStackTrace); };
                runner.OnExecutionComplete = i => done.Set();
                runner.Start(parallel: false);
                done.WaitOne();
                // The runner reports completion before it is idle; disposing it earlier throws.
                while (runner.Status != AssemblyRunnerStatus.Idle)
                    Thread.Sleep(50);
            }
            Console.WriteLine(passed + " passed, " + failed + " failed");
            // A run in which no test ran fails too.
            return passed == 0 ? failed + 1 : failed;
        }

        public AppDomain Domain
        {
            get { return AppDomain.CurrentDomain; }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
