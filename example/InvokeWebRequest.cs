// The host's browser: sends a request through the hosted ASP.NET with SPContext set from its url and user.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Microsoft.SharePoint;

namespace Magical.Host
{
    /// <summary>
    /// Cmdlet that runs one HTTP request through the hosted ASP.NET runtime and prints the
    /// response. Each call keeps the response body in lastPage, so the next POST can send that
    /// page's form fields back, as a browser would.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "WebRequest")]
    public class InvokeWebRequest : PSCmdlet
    {
        /// <summary>
        /// Group 1 is the tag name, group 2 its attributes, and group 3 the text up to a matching
        /// close tag, when there is one. Group 3 holds the options of a select and the value of a
        /// textarea; it is empty for an input.
        /// </summary>
        static readonly Regex field = new Regex(@"<(input|select|textarea)\b([^>]*)>(?:(.*?)</\1>)?", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Static, so the page is kept from one invocation to the next. Until a first request has
        /// run it is empty, and a POST then sends only the fields given in Body.
        /// </summary>
        static string lastPage = string.Empty;

        [Parameter(Mandatory = true, Position = 0)]
        public string Uri { get; set; }

        [Parameter]
        public string Method { get; set; }

        /// <summary>name=value&amp;... ; a name may be the end of a field's name on the last page (BtnOK for ctl00$PlaceHolderMain$BtnOK).</summary>
        [Parameter]
        public string Body { get; set; }

        [Parameter]
        public string User { get; set; }

        protected override void ProcessRecord()
        {
            var uri = new Uri(Uri);
            SPWeb web = new SPSite(Uri).OpenWeb();
            var context = new SPContext(web, User);
            // Gives the path relative to the web. For a web at /sites/a and a request for
            // /sites/a/Pages/x.aspx it gives "Pages/x.aspx". For the web itself it gives "".
            string path = HttpUtility.UrlDecode(uri.AbsolutePath).Substring(web.ServerRelativeUrl.TrimEnd('/').Length).Trim('/');
            // Anything outside _layouts and _vti_bin is treated as a content file of the web. It
            // goes into the context, and SitePage.aspx in the application root renders it. An
            // empty path gives the web's welcome page.
            if (!Regex.IsMatch(path, "^(_layouts|_vti_bin)/", RegexOptions.IgnoreCase))
            {
                context.File = web.GetFile(path.Length == 0 ? web.RootFolder.WelcomePage : path);
                if (context.File == null)
                    throw new FileNotFoundException("404 NOT FOUND " + uri);
                path = "SitePage.aspx";
            }

            // the file is the path up to the first page or service, the rest is path info; IIS finds files whatever their case
            Match page = Regex.Match(path, @"^(.*?\.(aspx|svc|ashx|js|css))(/.*)?$", RegexOptions.IgnoreCase);
            string file = page.Success ? page.Groups[1].Value : path;
            string actual = HttpRuntime.AppDomainAppPath;
            // Each segment is replaced by the disk entry whose name matches it, ignoring case. A
            // segment with no match is kept as written, and every segment after it is kept as
            // written too, because its folder does not exist.
            foreach (string segment in file.Split('/'))
                actual = (Directory.Exists(actual) ? Directory.GetFileSystemEntries(actual) : new string[0]).FirstOrDefault(e => string.Equals(Path.GetFileName(e), segment, StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(actual, segment);
            // The result is relative to the application root and starts with "/", with the case
            // used on disk.
            file = "/" + actual.Substring(HttpRuntime.AppDomainAppPath.Length).TrimStart('/');

            // Any Method other than POST, including none, sends a GET without a body.
            bool post = string.Equals(Method, "POST", StringComparison.OrdinalIgnoreCase);
            var output = new StringWriter();
            var request = new Request(file, page.Groups[3].Value, uri.Query.TrimStart('?'), post ? Encoding.UTF8.GetBytes(FormBody()) : null, output);
            // Set before the worker thread starts so the request can read it. It is cleared in the
            // finally block even if the wait throws.
            SPContext.Current = context;
            try
            {
                var worker = new Thread(() => HttpRuntime.ProcessRequest(request));
                worker.Start();
                // Blocks until the runtime calls EndOfRequest on the request, which sets Done.
                request.Done.WaitOne();
            }
            finally
            {
                SPContext.Current = null;
            }

            lastPage = output.ToString();
            Host.UI.WriteLine("StatusCode : " + request.Status);
            if (request.Location != null)
                Host.UI.WriteLine("Location   : " + request.Location);
            // The view state and event validation values are shortened to "..." only in what is
            // printed. lastPage keeps them whole so FormBody can post them back.
            Host.UI.WriteLine(Regex.Replace(lastPage, "(id=\"__(VIEWSTATE|EVENTVALIDATION)\" value=\")[^\"]*", "$1..."));
        }

        /// <summary>The fields of the last page as a browser sends them (hidden, text, checked box or radio button, selected option), overlaid by the body's.</summary>
        string FormBody()
        {
            var form = new NameValueCollection();
            // Holds every field name in page order, including buttons and null names. This lets a
            // Body key such as BtnOK resolve to a submit button that is itself skipped below.
            var names = new List<string>();
            foreach (Match m in field.Matches(lastPage))
            {
                string attributes = m.Groups[2].Value, type = Attribute(attributes, "type") ?? "text", name = Attribute(attributes, "name");
                names.Add(name);
                // Like a browser, this leaves out nameless fields, buttons and unchecked
                // checkboxes or radio buttons. "checked" is found by a plain substring test on the
                // attributes.
                if (name == null || Regex.IsMatch(type, "^(submit|button|image|reset)$", RegexOptions.IgnoreCase) || ((type == "checkbox" || type == "radio") && !attributes.Contains("checked")))
                    continue;
                if (m.Groups[1].Value == "select")
                {
                    var options = Regex.Matches(m.Groups[3].Value, "<option([^>]*)>").Cast<Match>().Select(o => o.Groups[1].Value).ToList();
                    // Uses the first option marked selected, else the first option. A select with
                    // no options posts an empty value.
                    string option = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
                    form[name] = option == null ? "" : Attribute(option, "value");
                }
                else
                {
                    // A textarea posts its decoded content. An input posts its value attribute, or
                    // "" if it has none.
                    form[name] = m.Groups[1].Value == "textarea" ? HttpUtility.HtmlDecode(m.Groups[3].Value) : Attribute(attributes, "value") ?? "";
                }
            }

            NameValueCollection body = HttpUtility.ParseQueryString(Body ?? string.Empty);
            foreach (string key in body.AllKeys.Where(k => k != null))
                form[names.FirstOrDefault(k => k == key || (k != null && k.EndsWith("$" + key))) ?? key] = body[key];
            return string.Join("&", form.AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(form[k])));
        }

        static string Attribute(string attributes, string name)
        {
            // Only double-quoted attribute values are found. A missing attribute gives null.
            Match m = Regex.Match(attributes, "\\b" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>
        /// Worker request that serves the resolved file and path info. It captures the status code
        /// and the Location header, and signals Done when the runtime ends the request.
        /// </summary>
        class Request : SimpleWorkerRequest
        {
            readonly string file, pathInfo;
            readonly byte[] body;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;
            public string Location;

            public Request(string file, string pathInfo, string query, byte[] body, TextWriter output)
                : base(file.TrimStart('/'), query, output)
            {
                this.file = file;
                this.pathInfo = pathInfo;
                this.body = body;
            }

            public override string GetUriPath() { return file + pathInfo; }
            public override string GetFilePath() { return file; }
            public override string GetPathInfo() { return pathInfo; }
            /// <summary>
            /// The verb follows the body. A null body makes a GET and any body makes a POST.
            /// </summary>
            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return body; }

            public override string GetKnownRequestHeader(int index)
            {
                // A body is always sent form-encoded, with its byte count as the length.
                if (body != null && index == HeaderContentType)
                    return "application/x-www-form-urlencoded";
                if (body != null && index == HeaderContentLength)
                    return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            /// <summary>
            /// Only the code is kept. The description, like every response header except Location,
            /// is dropped.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation)
                    Location = value;
            }

            public override void EndOfRequest()
            {
                Done.Set();
            }
        }
    }
}
