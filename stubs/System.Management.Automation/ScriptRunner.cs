// Stand-in for PowerShell's script host: runs a script, one command a line, through the cmdlets of the given assemblies.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace System.Management.Automation
{
    public class ScriptRunner
    {
        class Token
        {
            public readonly List<string> Items = new List<string>();
            public bool IsName;
        }

        readonly Dictionary<string, Type> cmdlets = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the cmdlets of the assemblies, as a snap-in's registration would.</summary>
        public ScriptRunner(IEnumerable<Assembly> snapIns, TextWriter output)
        {
            Output = output;
            foreach (Assembly assembly in snapIns)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types.Where(t => !t.IsAbstract && typeof(Cmdlet).IsAssignableFrom(t)))
                    foreach (CmdletAttribute attribute in type.GetCustomAttributes(typeof(CmdletAttribute), false))
                        cmdlets[attribute.VerbName + "-" + attribute.NounName] = type;
            }
        }

        public TextWriter Output { get; private set; }

        /// <summary>Runs each line: `Verb-Noun -Name value ...`; `#` starts a comment; a failing line shows its error.</summary>
        public void Run(TextReader script)
        {
            string line;
            while ((line = script.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;

                Output.WriteLine("PS> " + line);
                try
                {
                    Invoke(Tokenize(line));
                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    Output.WriteLine("ERROR: " + e.Message);
                }
            }
        }

        static List<Token> Tokenize(string line)
        {
            var tokens = new List<Token>();
            var item = new StringBuilder();
            Token token = null;
            char quote = '\0';
            bool quoted = false, list = false;

            for (int i = 0; i <= line.Length; i++)
            {
                char ch = i < line.Length ? line[i] : ' ';
                if (quote != '\0')
                {
                    if (i == line.Length)
                        throw new FormatException("The string is missing the terminator: " + quote);
                    if (ch == quote)
                        quote = '\0';
                    else
                        item.Append(ch);
                }
                else if (ch == '"' || ch == '\'')
                {
                    // Double and single quotes act the same here, unlike PowerShell, which expands
                    // variables and backtick escapes inside double quotes.
                    quote = ch;
                    quoted = true;
                }
                else if (char.IsWhiteSpace(ch) || ch == ',')
                {
                    if (item.Length > 0 || quoted)
                    {
                        token = token ?? new Token { IsName = !quoted && item.Length > 1 && item[0] == '-' && char.IsLetter(item[1]) };
                        token.Items.Add(item.ToString());
                        item.Clear();
                        quoted = false;
                    }
                    list = ch == ',' || (list && token != null);
                    if (!list && token != null)
                    {
                        tokens.Add(token);
                        token = null;
                    }
                }
                else
                {
                    item.Append(ch);
                    list = false;
                }
            }
            return tokens;
        }

        void Invoke(List<Token> tokens)
        {
            string name = tokens[0].Items[0];
            Type type;
            if (!cmdlets.TryGetValue(name, out type))
                throw new InvalidOperationException(string.Format("The term '{0}' is not recognized as the name of a cmdlet.", name));

            var cmdlet = (Cmdlet)Activator.CreateInstance(type, true);
            cmdlet.Runner = this;
            var parameters = type.GetProperties().Where(p => p.IsDefined(typeof(ParameterAttribute), true)).ToList();
            var bound = new HashSet<PropertyInfo>();
            int position = 0;

            for (int i = 1; i < tokens.Count; i++)
            {
                PropertyInfo parameter;
                if (tokens[i].IsName)
                {
                    string parameterName = tokens[i].Items[0].Substring(1);
                    // Only the full parameter name matches here, ignoring case, unlike PowerShell,
                    // which also accepts any unambiguous prefix or alias.
                    parameter = parameters.FirstOrDefault(p => string.Equals(p.Name, parameterName, StringComparison.OrdinalIgnoreCase));
                    if (parameter == null)
                        throw new ArgumentException(string.Format("A parameter cannot be found that matches parameter name '{0}'.", parameterName));
                    if (parameter.PropertyType == typeof(SwitchParameter))
                    {
                        parameter.SetValue(cmdlet, new SwitchParameter(true), null);
                        bound.Add(parameter);
                        continue;
                    }
                    if (++i == tokens.Count || tokens[i].IsName)
                        throw new ArgumentException(string.Format("Missing an argument for parameter '{0}'.", parameter.Name));
                }
                else
                {
                    int at = position++;
                    parameter = parameters.FirstOrDefault(p => ((ParameterAttribute)p.GetCustomAttributes(typeof(ParameterAttribute), true)[0]).Position == at);
                    if (parameter == null)
                        throw new ArgumentException(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", tokens[i].Items[0]));
                }

                try
                {
                    parameter.SetValue(cmdlet, ConvertArgument(tokens[i].Items, parameter.PropertyType), null);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(string.Format("Cannot bind parameter '{0}'. {1}", parameter.Name, (e.InnerException ?? e).Message));
                }
                bound.Add(parameter);
            }

            string[] missing = parameters.Where(p => !bound.Contains(p) && ((ParameterAttribute)p.GetCustomAttributes(typeof(ParameterAttribute), true)[0]).Mandatory).Select(p => p.Name).ToArray();
            if (missing.Length > 0)
                throw new ArgumentException("Cannot process command because of one or more missing mandatory parameters: " + string.Join(" ", missing) + ".");

            cmdlet.BeginProcessing();
            // ProcessRecord runs once per line and ValueFromPipeline is never used, unlike
            // PowerShell, which calls ProcessRecord once for each pipeline input.
            cmdlet.ProcessRecord();
            cmdlet.EndProcessing();
        }

        /// <summary>string (a list joined again), string[], enum, numbers, and types made from a string such as the pipe binds.</summary>
        static object ConvertArgument(List<string> items, Type type)
        {
            string text = string.Join(",", items);
            if (type == typeof(string))
                return text;
            if (type == typeof(string[]))
                return items.ToArray();
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return Activator.CreateInstance(type, text);
        }

        /// <summary>Shows an object as PowerShell's list view does: one property a line.</summary>
        internal void Format(object value)
        {
            if (value == null)
                return;
            if (value is string || value.GetType().IsPrimitive)
            {
                Output.WriteLine(value);
                return;
            }

            // Every object is shown as a list here, unlike PowerShell's default view without
            // format data, which is a table for an object with fewer than five properties.
            foreach (PropertyInfo property in value.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                object propertyValue;
                try
                {
                    propertyValue = property.GetValue(value, null);
                }
                catch (Exception)
                {
                    continue;
                }
                Output.WriteLine("{0,-28} : {1}", property.Name, Text(propertyValue));
            }
            Output.WriteLine();
        }

        static string Text(object value)
        {
            if (value == null || value is string)
                return (string)value;
            var dictionary = value as IDictionary;
            if (dictionary != null)
                return Text(dictionary.Keys.Cast<object>().Select(k => new DictionaryEntry(k, dictionary[k])));
            var items = value as IEnumerable;
            // Collection items are sorted ordinally and all of them are shown, unlike PowerShell,
            // which keeps enumeration order and stops at its enumeration limit.
            if (items != null)
                return string.Join(", ", items.Cast<object>().Select(i => i is DictionaryEntry ? ((DictionaryEntry)i).Key + "=" + ((DictionaryEntry)i).Value : Text(i)).OrderBy(i => i, StringComparer.Ordinal));
            return value.ToString();
        }
    }
}
