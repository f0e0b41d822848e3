using System;
using System.IO;
using System.Management.Automation;
using Magical.Host;
using Microsoft.SharePoint;
using Prirolin.SharePoint;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Magical.Tests
{
    /// <summary>Runs host script lines on the stand-in farm, as the example host does, and gives their output with the log.</summary>
    static class Farm
    {
        /// <summary>
        /// Both counters are static and unsynchronized. This holds only because the assembly turns
        /// off test parallelization, so each test still gets a url no other test has used.
        /// </summary>
        static int applications, hostedApplications;
        static Program host;

        public static string Run(params string[] lines)
        {
            // Console.Out is read inside the lambda, after Log has redirected it, so the runner
            // writes into the captured output.
            return Log(() => new ScriptRunner(new[] { typeof(SPSite).Assembly, typeof(SiteMetadata).Assembly }, Console.Out).Run(new StringReader(string.Join("\n", lines))));
        }

        /// <summary>Runs the lines in the host example's ASP.NET application, whose farm serves Invoke-WebRequest.</summary>
        public static string Host(params string[] lines)
        {
            // The host is started on first use and reused by every later Host call.
            host = host ?? Program.Start();
            var output = new StringWriter();
            host.Run(string.Join("\n", lines), output);
            return output.ToString();
        }

        /// <summary>A new web application of the hosted farm, with its root site collection owned by owner and its groups; gives its url.</summary>
        public static string NewHostedRootSite()
        {
            string url = string.Format("http://pages{0}/", ++hostedApplications);
            Host("New-SPWebApplication -Name Pages" + hostedApplications + " -Url " + url, "New-SPSite " + url + " -OwnerAlias owner -SecondaryOwnerAlias second -Name Root",
                "Enable-SPFeature SOLLAZA.StandardGroups -Url " + url);
            return url;
        }

        /// <summary>The url the next web application gets.</summary>
        public static string NextUrl
        {
            get { return string.Format("http://test{0}/", applications + 1); }
        }

        /// <summary>What the action writes to the log.</summary>
        public static string Log(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a throwing action leaves the console as it was.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>A new web application with its root site collection, owned by owner, then the lines; gives its url.</summary>
        public static string NewRootSite(params string[] lines)
        {
            string url = NextUrl;
            applications++;
            Run("New-SPWebApplication -Name Test" + applications + " -Url " + url, "New-SPSite " + url + " -OwnerAlias owner -Name Root");
            // The extra lines run only after the site exists. Callers that build them from NextUrl
            // evaluate it before this call, so it names this application.
            Run(lines);
            return url;
        }
    }
}
