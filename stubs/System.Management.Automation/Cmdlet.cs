// Stand-in for Windows PowerShell's cmdlet API (System.Management.Automation): the base classes and attributes cmdlets use.
using System.Management.Automation.Host;

namespace System.Management.Automation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; private set; }
        public string NounName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterAttribute : Attribute
    {
        public ParameterAttribute()
        {
            Position = -1;
        }

        public bool Mandatory { get; set; }
        public bool ValueFromPipeline { get; set; }
        public int Position { get; set; }
    }

    public static class VerbsCommon
    {
        public const string Add = "Add";
        public const string Get = "Get";
        public const string New = "New";
        public const string Set = "Set";
    }

    public static class VerbsLifecycle
    {
        public const string Disable = "Disable";
        public const string Enable = "Enable";
        public const string Invoke = "Invoke";
        public const string Start = "Start";
    }

    public enum ErrorCategory { NotSpecified, InvalidArgument, InvalidData, InvalidOperation, ObjectNotFound, PermissionDenied }

    public struct SwitchParameter
    {
        public SwitchParameter(bool isPresent)
        {
            IsPresent = isPresent;
        }

        public bool IsPresent { get; private set; }

        public static implicit operator bool(SwitchParameter switchParameter)
        {
            return switchParameter.IsPresent;
        }
    }

    public class ErrorRecord
    {
        /// <summary>
        /// The error id, category and target object are dropped in this stub, unlike PowerShell,
        /// whose ErrorRecord keeps them.
        /// </summary>
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class PSInvalidOperationException : InvalidOperationException
    {
        public PSInvalidOperationException(string message) : base(message) { }
    }

    public abstract class Cmdlet
    {
        internal ScriptRunner Runner;

        protected internal virtual void BeginProcessing()
        {
        }

        protected internal virtual void ProcessRecord()
        {
        }

        protected internal virtual void EndProcessing()
        {
        }

        public void WriteObject(object sendToPipeline)
        {
            // The object is formatted and written at once here, unlike PowerShell, which passes it
            // down the pipeline to the next command.
            Runner.Format(sendToPipeline);
        }

        public void WriteWarning(string text)
        {
            Runner.Output.WriteLine("WARNING: " + text);
        }

        /// <summary>Stops the command: the runner shows the error and goes on with the next line.</summary>
        public void ThrowTerminatingError(ErrorRecord errorRecord)
        {
            throw new RuntimeException(errorRecord.Exception.Message, errorRecord.Exception);
        }
    }

    public abstract class PSCmdlet : Cmdlet
    {
        public PSHost Host { get { return new PSHost(Runner.Output); } }
    }
}

namespace System.Management.Automation.Host
{
    public class PSHost
    {
        internal PSHost(IO.TextWriter output)
        {
            UI = new PSHostUserInterface(output);
        }

        public PSHostUserInterface UI { get; private set; }
    }

    public class PSHostUserInterface
    {
        readonly IO.TextWriter output;

        internal PSHostUserInterface(IO.TextWriter output)
        {
            this.output = output;
        }

        public void WriteLine(string value)
        {
            output.WriteLine(value);
        }
    }
}
