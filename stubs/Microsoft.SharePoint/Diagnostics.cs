// Stand-in for SharePoint's diagnostics service (the unified log): trace lines go to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public enum TraceSeverity { None, Verbose, Medium, High, Monitorable, Unexpected }
    public enum EventSeverity { None, Verbose, Information, Warning, Error, ErrorCritical }

    public class SPDiagnosticsCategory
    {
        public SPDiagnosticsCategory(string name, TraceSeverity traceSeverity, EventSeverity eventSeverity)
            : this(name, traceSeverity, eventSeverity, 0, 0)
        {
        }

        public SPDiagnosticsCategory(string name, TraceSeverity traceSeverity, EventSeverity eventSeverity, uint messageId, uint categoryId)
        {
            // This stub drops the two severities and the message id, while SharePoint's category
            // keeps its trace and event severities.
            Name = name;
            Id = categoryId;
        }

        public string Name { get; private set; }
        public uint Id { get; private set; }
        public SPDiagnosticsArea Area { get; internal set; }
    }

    public class SPDiagnosticsArea
    {
        public SPDiagnosticsArea(string name, IEnumerable<SPDiagnosticsCategory> categories)
        {
            Name = name;
            Categories = new SPDiagnosticsCategoryCollection(categories.ToList());
            foreach (SPDiagnosticsCategory category in Categories)
                category.Area = this;
        }

        public string Name { get; private set; }
        public SPDiagnosticsCategoryCollection Categories { get; private set; }
    }

    public class SPDiagnosticsCategoryCollection : IEnumerable<SPDiagnosticsCategory>
    {
        readonly List<SPDiagnosticsCategory> categories;

        internal SPDiagnosticsCategoryCollection(List<SPDiagnosticsCategory> categories)
        {
            this.categories = categories;
        }

        public SPDiagnosticsCategory this[string name]
        {
            get { return categories.FirstOrDefault(c => c.Name == name); }
        }

        public IEnumerator<SPDiagnosticsCategory> GetEnumerator() { return categories.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPDiagnosticsAreaCollection : IEnumerable<SPDiagnosticsArea>
    {
        readonly List<SPDiagnosticsArea> areas;

        internal SPDiagnosticsAreaCollection(List<SPDiagnosticsArea> areas)
        {
            this.areas = areas;
        }

        public SPDiagnosticsArea this[string name]
        {
            get { return areas.FirstOrDefault(a => a.Name == name); }
        }

        public IEnumerator<SPDiagnosticsArea> GetEnumerator() { return areas.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class SPDiagnosticsServiceBase : SPPersistedObject
    {
        static readonly Dictionary<Type, SPDiagnosticsServiceBase> local = new Dictionary<Type, SPDiagnosticsServiceBase>();

        SPDiagnosticsAreaCollection areas;

        protected SPDiagnosticsServiceBase()
        {
        }

        protected SPDiagnosticsServiceBase(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        /// <summary>The one service of this type on the local farm.</summary>
        public static T GetLocal<T>() where T : SPDiagnosticsServiceBase
        {
            SPDiagnosticsServiceBase service;
            if (!local.TryGetValue(typeof(T), out service))
                local[typeof(T)] = service = Activator.CreateInstance<T>();
            return (T)service;
        }

        protected abstract IEnumerable<SPDiagnosticsArea> ProvideAreas();

        public SPDiagnosticsAreaCollection Areas
        {
            get { return areas ?? (areas = new SPDiagnosticsAreaCollection(ProvideAreas().ToList())); }
        }

        public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output, params object[] data)
        {
            string message = data == null || data.Length == 0 ? output : string.Format(output, data);
            // Every trace goes to standard output whatever its severity. SharePoint instead writes
            // to the unified log and skips traces below the category's configured level.
            Console.WriteLine("[log] {0} | {1} | {2} | {3}", category.Area == null ? "Unknown" : category.Area.Name, category.Name, severity, message);
        }
    }
}
