using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SharePoint.Administration;
using System.Diagnostics;
using Microsoft.SharePoint;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines the base logging class. Once an implementation is in place,
    /// the implementing class may use the helper functions to log information
    /// about an exception to the diagnostics service.
    /// </summary>
    /// <typeparam name="T">The type used to encapsulate logging categories using an enumeration.</typeparam>
    public abstract class DiagnosticsService<T> : SPDiagnosticsServiceBase
    {
        /// <summary>
        /// Override per subclass. ProvideAreas registers the area under this name and every Areas
        /// lookup uses it, so it must return the same constant each time.
        /// </summary>
        public virtual string DiagnosticsAreaName
        {
            get
            {
                return "DiagnosticsService::DiagnosticsAreaName has not been specified.";
            }
        }

        /// <summary>
        /// Stand-alone category for errors in the logging code itself. It is not part of the
        /// provided area, so these traces do not depend on the area lookups that just failed.
        /// </summary>
        private SPDiagnosticsCategory DiagnosticsErrorCategory = new SPDiagnosticsCategory("DiagnosticsError", TraceSeverity.Medium, EventSeverity.Warning);

        /// <summary>
        /// Do not use -- required by Microsoft's architecture during object serialization.
        /// </summary>
        protected DiagnosticsService() : base()
        {
        }

        /// <summary>
        /// Constructs a new instance of this object.  This constructor intended for use by the SharePoint base classes.
        /// </summary>
        /// <param name="name">A name to associate with the new service.</param>
        /// <param name="farm">The farm instance associated with this service.</param>
        protected DiagnosticsService(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        /// <summary>
        /// One category per enum member, e.g. Administration = 200 gives a category named
        /// "Administration" with id 200. T must be an enum with an int underlying type, or the
        /// unboxing cast below throws InvalidCastException.
        /// </summary>
        protected override IEnumerable<SPDiagnosticsArea> ProvideAreas()
        {
            var categories = new List<SPDiagnosticsCategory>();
            foreach (var name in Enum.GetNames(typeof(T)))
            {
                // A negative value wraps when cast to uint, e.g. -1 becomes 4294967295.
                uint id = (uint)((int)Enum.Parse(typeof(T), name));
                categories.Add(new SPDiagnosticsCategory(name, TraceSeverity.Medium, EventSeverity.Error, 0, id));
            }

            // All categories go into a single area. Because this is an iterator, the list is only
            // built when the base class enumerates it.
            yield return new SPDiagnosticsArea(DiagnosticsAreaName, categories);
        }

        /// <summary>
        /// Writes an initialization message to the first category of the diagnostics area.
        /// </summary>
        public void AddInitializeMessage()
        {
            // Only the first category of the area is used. An empty area falls through to the
            // diagnostics error trace.
            SPDiagnosticsCategory firstCategory = null;
            foreach (SPDiagnosticsCategory category in this.Areas[DiagnosticsAreaName].Categories)
            {
                firstCategory = category;
                break;
            }

            if (firstCategory != null)
            {
                // Written at Verbose, which is below the Medium trace level that ProvideAreas
                // gives each category.
                this.WriteTrace(0, firstCategory, TraceSeverity.Verbose, "Initializing diagnostics service: {0}", DiagnosticsAreaName);
                return;
            }

            TraceDiagnosticsError("Could not locate a category.");
        }

        /// <summary>
        /// Adds an informational entry to the log stream.
        /// </summary>
        /// <param name="category">The category to which the information should be logged.</param>
        /// <param name="output">An output format string.</param>
        /// <param name="data">An optional object array of data to accompany the output.</param>
        public void AddInformation(T category, string output, params object[] data)
        {
            this.WriteEvent(category, EventSeverity.Information, TraceSeverity.Verbose, output, data);
        }

        /// <summary>
        /// Adds a warning to the log stream.
        /// </summary>
        /// <param name="category">The category to which the error should be logged.</param>
        /// <param name="output">An output format string.</param>
        /// <param name="data">An optional object array of data to accompany the output.</param>
        public void AddWarning(T category, string output, params object[] data)
        {
            this.WriteEvent(category, EventSeverity.Warning, TraceSeverity.Medium, output, data);
        }

        /// <summary>
        /// Adds an error to the log stream.
        /// </summary>
        /// <param name="category">The category to which the error should be logged.</param>
        /// <param name="output">An output format string.</param>
        /// <param name="data">An optional object array of data to accompany the output.</param>
        public void AddError(T category, string output, params object[] data)
        {
            this.WriteEvent(category, EventSeverity.Error, TraceSeverity.High, output, data);
        }

        /// <summary>
        /// Adds an exception to the log stream. Logs to the same handle as AddError except uses TraceSeverity.Unexpected
        /// rather than TraceSeverity.High.
        /// </summary>
        /// <param name="category">The category to which the error should be logged.</param>
        public void AddException(T category, Exception ex)
        {
            // Passes null output, so only the exception details are logged.
            AddException(category, ex, null);
        }

        /// <summary>
        /// Adds an exception to the log stream. Logs to the same handle as AddError except uses TraceSeverity.Unexpected
        /// rather than TraceSeverity.High.
        /// </summary>
        /// <param name="category">The category to which the error should be logged.</param>
        /// <param name="output">An output format string.</param>
        /// <param name="data">An optional object array of data to accompany the output.</param>
        public void AddException(T category, Exception ex, string output, params object[] data)
        {
            // Checked first because the message and stack trace below dereference ex.
            if(ex == null)
                throw new ArgumentNullException("ex");

            StringBuilder exceptionLogger = new StringBuilder();
            if (!string.IsNullOrEmpty(output))
            {
                // output is a composite format string, so braces that do not match data throw
                // FormatException here, before anything is logged.
                exceptionLogger.AppendFormat(output, data);
            }
            // Each exception field ends with a tab so the fields stay separable on one log line.
            exceptionLogger.AppendFormat("{0}\t", ex.Message);
            exceptionLogger.AppendFormat("{0}\t", ex.StackTrace);

            // SPException also carries the native error text and stack trace. Other exceptions log
            // only the managed message and stack trace.
            SPException spe = ex as SPException;
            if (spe != null)
            {
                exceptionLogger.AppendFormat("{0}\t", spe.NativeErrorMessage);
                exceptionLogger.AppendFormat("{0}\t", spe.NativeStackTrace);
            }

            // The built text is passed as data to "{0}" rather than used as the format, so braces
            // inside exception messages cannot break formatting.
            WriteEvent(category, EventSeverity.ErrorCritical, TraceSeverity.Unexpected, "{0}", exceptionLogger.ToString());
        }

        /// <summary>
        /// Gets a category.
        /// </summary>
        /// <param name="id">The id of the category.</param>
        /// <returns></returns>
        public SPDiagnosticsCategory this[T id]
        {
            get
            {
                // Looks a category up by the enum member's name, matching ProvideAreas. A T value
                // with no named member has a numeric ToString, e.g. "250", and matches no
                // category.
                return this.Areas[DiagnosticsAreaName].Categories[id.ToString()];
            }
        }

        /// <summary>
        /// Create the Event Sources for all the Diagnostic Areas if they don't exist.
        /// Must be called in an "elevated security trust" region.
        /// </summary>
        public void RegisterEventSources()
        {
            List<SPServer> servers = new List<SPServer>(SPFarm.Local.Servers);
            servers.RemoveAll(server => server.Role == SPServerRole.Invalid);
            foreach (SPServer server in servers)
            {
                foreach (SPDiagnosticsArea area in this.Areas)
                {
                    // A source is created only where it is missing, so this method can run again.
                    // Area names become event source names in the SharePoint Event Log.
                    if (!EventLog.SourceExists(area.Name, server.Address))
                    {
                        try
                        {
                            var creationData = new EventSourceCreationData(area.Name, "SharePoint Event Log") { MachineName = server.Address };
                            EventLog.CreateEventSource(creationData);
                        }
                        catch (Exception e)
                        {
                            // Logs the failing machine and rethrows, so one failure stops
                            // registration on the remaining servers.
                            TraceDiagnosticsError("Error creating event source '{0}' on machine '{1}': {2}", area.Name, server.Address, e.Message);
                            throw;
                        }
                    }
                }
            }
        }
        #region Private Helper Functions

        /// <summary>
        /// Traces an error in the logging system itself.
        /// </summary>
        /// <param name="output">The output format string to pass to the output.</param>
        /// <param name="data">The data to feed into the output string.</param>
        private void TraceDiagnosticsError(string output, params object[] data)
        {
            this.WriteTrace(0, DiagnosticsErrorCategory, TraceSeverity.Unexpected, output, data);
        }

        /// <summary>
        /// Writes an event to the diagnostics service.
        /// </summary>
        /// <param name="category">The category to write the event to.</param>
        /// <param name="eventSeverity">The event severity to use.</param>
        /// <param name="traceSeverity">The trace severity to use.</param>
        /// <param name="output">The output format string.</param>
        /// <param name="data">An array of data to use in the output string.</param>
        private void WriteEvent(T category, EventSeverity eventSeverity, TraceSeverity traceSeverity, string output, params object[] data)
        {
            SPDiagnosticsCategory diagnosticsCategory = this[category];

            if (diagnosticsCategory != null)
            {
                try
                {
                    this.WriteTrace(0, diagnosticsCategory, traceSeverity, output, data);
                }
                catch (Exception)
                {
                    // Retries once at Unexpected with the message formatted beforehand. An
                    // exception from String.Format or from this retry reaches the caller.
                    this.WriteTrace(0, diagnosticsCategory, TraceSeverity.Unexpected, "Failed to write event: {0}", String.Format(output, data));
                }
            }
            else
            {
                // Cannot use the category structure before its initialization AND this is an internal error
                TraceDiagnosticsError("Could not find category '{0}'", category);
            }
        }

        #endregion
    }    
}
