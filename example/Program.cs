// The host example: does SharePoint's part for the parts (lays out the hive, hosts ASP.NET over it, runs a farm administrator's script).
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Web;
using System.Web.Hosting;

namespace Magical.Host
{
    public class Program : MarshalByRefObject
    {
        /// <summary>Runs the script given as argument, or standard input, in the hosted farm.</summary>
        public static void Main(string[] args)
        {
            string script = args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd();
            Start().Run(script, Console.Out);
        }

        /// <summary>Lays out the hive's bin/ from the build output and hosts ASP.NET over the hive.</summary>
        public static Program Start()
        {
            string hive = AppDomain.CurrentDomain.BaseDirectory;
            string bin = Directory.CreateDirectory(Path.Combine(hive, "bin")).FullName;
            foreach (string file in Directory.GetFiles(hive, "*.dll").Concat(Directory.GetFiles(hive, "*.exe")))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);

            return (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", hive);
        }

        /// <summary>Inside the ASP.NET application: the cmdlets of every assembly in bin/, as snap-ins registered with the farm.</summary>
        public void Run(string script, TextWriter output)
        {
            Console.SetOut(output);
            var snapIns = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll").Select(f => Assembly.Load(AssemblyName.GetAssemblyName(f))).ToList();
            snapIns.Add(typeof(Program).Assembly);
            new ScriptRunner(snapIns, output).Run(new StringReader(script));
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
