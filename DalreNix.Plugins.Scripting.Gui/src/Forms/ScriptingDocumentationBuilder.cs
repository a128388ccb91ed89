/*
 * Lists the variables and members that an IronPython script host can reach, each as a
 * ScriptMemberInfo whose documentation text is built lazily by a delegate. GetScopeVariables reads
 * the host scope plus four named builtins, while GetMembersInformation evaluates an expression in
 * that scope and lists the members of its result. For CLR members the text comes from reflection
 * signatures, DescriptionAttribute and the XML doc file beside the assembly; for Python values it
 * comes from docstrings, names and modules. Any failure to evaluate the expression becomes a
 * single entry flagged IsError instead of an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.Scripting.Gui.Properties;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public static class ScriptingDocumentationBuilder
    {
        public static IEnumerable<ScriptMemberInfo> GetScopeVariables(ScriptHost scriptHost, bool showPythonVariables)
        {
            // Only these four names are taken from the builtin module; every other builtin is left
            // out of the listing.
            var globalVariables = new[] { "Gui", "Application", "CurrentProject", "RootFolder" };
            var builtinScope = Python.GetBuiltinModule(scriptHost.Engine);
            var scopeItems = scriptHost.Scope.GetItems();
            var builtinItems = builtinScope.GetItems().Where(kvp => globalVariables.Contains(kvp.Key));

            // Sorting uses the numeric MemberTypes values from GetValueMemberType, so functions
            // (Method, 8) come first, then plain values (TypeInfo, 32), then nulls (Custom, 64),
            // then Python types (NestedType, 128), each group alphabetical.
            return
                scopeItems.Concat(builtinItems)
                          .Where(kvp => ShowMember(showPythonVariables, kvp.Key))
                          .Select(kvp => CreateScopeScriptMemberInfo(kvp.Key, kvp.Value))
                          .Cast<ScriptMemberInfo>()
                          .OrderBy(mi => mi.MemberType)
                          .ThenBy(mi => mi.Name);
        }

        public static IEnumerable<ScriptMemberInfo> GetMembersInformation(string statement, ScriptHost scriptHost, bool showPythonVariables)
        {
            // Parsing as an expression means statements such as assignments fail here and are
            // reported through the syntax error branch.
            ScriptSource source = scriptHost.Engine.CreateScriptSourceFromString(statement, SourceCodeKind.Expression);
            dynamic value;
            IEnumerable<string> members;
            try
            {
                // Executing the compiled expression runs it against the live scope, so any side
                // effects of the typed text take place.
                value = source.Compile().Execute(scriptHost.Scope);
                // A failure in GetMemberNames is also caught below and reported by its message.
                members = (IEnumerable<string>) scriptHost.Engine.Operations.GetMemberNames(value);
                members = members.Where(n => ShowMember(showPythonVariables, n));
            }
            catch (SyntaxErrorException ex)
            {
                return new[]
                    {
                        new ScriptMemberInfo
                        {
                            // Line and column from the parser are placed into the localized
                            // message so the user can see where the expression broke.
                            Name = string.Format(Resources.ScriptingDocumentationBuilder_GetMembersInformation_Could_not_get_members___syntax_error_at_line__0___index__1_, ex.Line, ex.Column),
                            IsError = true
                        }
                    };
            }
            catch (Exception e)
            {
                return new[]
                    {
                        new ScriptMemberInfo
                            {
                                // The exception message itself becomes the single entry's name.
                                Name = e.Message,
                                IsError = true
                            }
                    };
            }
            //special case for enums
            var type = value as PythonType;
            // For an enum type only the constant names are listed, replacing the inherited Enum
            // members and bypassing the double-underscore filter.
            if (type != null && Microsoft.Scripting.Utils.ReflectionUtils.IsEnum(type))
            {
                members = Enum.GetNames(type);
            }

            // CreateMemberInfo returns null for names it rejects, and those entries are dropped;
            // ToList builds every entry now rather than on later enumeration.
            return members.Select(name => CreateMemberInfo(value, name, scriptHost))
                          .Cast<ScriptMemberInfo>()
                          .Where(i => i != null)
                          .ToList();
        }

        /// <summary>
        /// Hides dunder names such as "__doc__" unless Python variables are requested; a
        /// single-underscore name like "_x" is always shown.
        /// </summary>
        private static bool ShowMember(bool showPythonVariables, string memberName)
        {
            return showPythonVariables || !memberName.StartsWith("__");
        }

        private static ScriptMemberInfo CreateMemberInfo(dynamic value, string memberName, ScriptHost scriptHost)
        {
            // Module attributes are plain Python variables, so they skip the CLR reflection path.
            if (value is PythonModule)
            {
                return GetMemberInfoPythonVariable(value, memberName, scriptHost);
            }
            // Names starting with these prefixes are the generated accessor methods of events,
            // which would duplicate the event entry.
            if (memberName.StartsWith("add_") || memberName.StartsWith("remove_"))
                return null;

            bool skip;
            ScriptMemberInfo memberInfo = GetMemberInfoDotNetVariable(value, memberName, out skip);
            // A public CLR member wins; a name that matches only non-public CLR members sets skip
            // and yields null; anything else falls back to the Python lookup.
            return memberInfo ?? (skip ? null : GetMemberInfoPythonVariable(value, memberName, scriptHost));
        }

        private static ScriptMemberInfo GetMemberInfoPythonVariable(dynamic value, string memberName, ScriptHost scriptHost)
        {
            Func<string> doc;
            try
            {
                // The member is fetched eagerly so that a failing lookup drops the entry by
                // returning null, while the documentation call is deferred to the delegate.
                var member = scriptHost.Engine.Operations.GetMember(value, memberName);
                doc = () => member != null ? scriptHost.Engine.Operations.GetDocumentation(member) : null;
            }
            catch (Exception)
            {
                return null;
            }

            var memberInfo = new ScriptMemberInfo
                {
                    Name = memberName,
                    GetDocumentation = doc,
                    MemberType = MemberTypes.Custom
                };
            return memberInfo;
        }

        private static ScriptMemberInfo GetMemberInfoDotNetVariable(dynamic value, string memberName, out bool skip)
        {
            skip = false;
            try
            {
                // A Python type stands for its CLR type, so static members are found; Unique<long>
                // values are inspected through their entity type; anything else uses its runtime
                // type.
                var type = value is PythonType
                               ? (Type) value
                               : value is Unique<long>
                                     ? ((IUnique<long>) value).GetEntityType()
                                     : value.GetType();
                // FlattenHierarchy also brings in public static members of base types, and
                // overloads give several MemberInfos for one name.
                MemberInfo[] memberInfos = type.GetMember(memberName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                if (memberInfos.Length > 0)
                {
                    // Overloads are documented together, joined by a line of 20 dashes between
                    // blank lines, while the entry takes the kind of the first one.
                    var info = new ScriptMemberInfo
                        {
                            Name = memberName,
                            GetDocumentation = () => string.Join(string.Format("\r\n\r\n{0}\r\n\r\n", new string('-', 20)), memberInfos.Select(GetMemberData)),
                            MemberType = memberInfos.First().MemberType
                        };

                    return info;
                }

                // A non-public match keeps private .NET members out of the list without letting
                // the Python lookup expose them.
                memberInfos = type.GetMember(memberName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                if (memberInfos.Length > 0)
                {
                    // members are defined in .NET and private no more private data should be shown
                    skip = true;
                }
            }
            catch (Exception)
            {
                // A reflection failure leaves skip false, so the caller still tries the Python
                // lookup.
                return null;
            }
            return null;
        }

        private static string GetMemberData(MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                return Resources.ScriptingDocumentationBuilder_GetMemberData_Unknown;
            }
            // XML summary and DescriptionAttribute text are joined by a blank line when both
            // exist; either one alone is used as is.
            var summary = TryGetXmlDocumentation(memberInfo);
            var description = Microsoft.Scripting.Utils.ReflectionUtils.GetCustomAttribute<DescriptionAttribute>(memberInfo, false);
            if (description != null)
            {
                summary = summary == null ? description.Description : summary + "\r\n\r\n" + description.Description;
            }
            // With no text at all the description block is an empty string, so the signature is
            // returned on its own.
            summary = summary != null
                          ? String.Format("\r\n\r\n{0} : {1}", Resources.General_Description, summary.Trim())
                          : "";
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Event:
                    var eventInfo = (EventInfo) memberInfo;
                    // An event's parameters are those of its delegate type's Invoke method.
                    var parameters = GetParametersAsString(eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters() );
                    return String.Format("Event : {0}{1}{2}({3})", memberInfo.Name, summary, "\r\n\r\nType :"+GetTypeAsString(eventInfo.EventHandlerType), parameters);

                case MemberTypes.Method:
                case MemberTypes.Constructor:
                    return GetMethodString((MethodInfo)memberInfo) + summary;

                case MemberTypes.Field:
                    var fieldInfo = (FieldInfo) memberInfo;
                    return String.Format("Field : {0} {1}{2}{3}", 
                        GetTypeAsString(fieldInfo.FieldType),
                        fieldInfo.Name, summary, "\r\n\r\nNameSpace :" + fieldInfo.FieldType.Namespace);

                case MemberTypes.Property:
                    var propInfo = (PropertyInfo)memberInfo;
                    return String.Format("Property {0}: {1} {2}{3}{4}", propInfo.CanWrite ? "" : "(Read only) ", GetTypeAsString(propInfo.PropertyType),
                                         propInfo.Name, summary, "\r\n\r\nNameSpace :" + propInfo.PropertyType.Namespace);

                // Type-like and custom kinds yield no text; any other kind throws.
                case MemberTypes.TypeInfo:
                case MemberTypes.Custom:
                case MemberTypes.NestedType:
                case MemberTypes.All:
                    return "";

            }
            throw new ArgumentOutOfRangeException();
        }

        private static string GetParametersAsString(IEnumerable<ParameterInfo> parameters)
        {
            return String.Join(", ", parameters.Select(GetParameterAsString));
        }

        private static string GetParameterAsString(ParameterInfo parameter)
        {
            // Renders "type name", plus " = default" when a default exists; a parameter count of
            // type int with default 5 prints its type's display name, then "count = 5".
            return string.Format("{0} {1}{2}",
                GetTypeAsString(parameter.ParameterType),   // parameter type
                parameter.Name,                             // parameter name
                Microsoft.Scripting.Utils.ReflectionUtils.HasDefaultValue(parameter) ? " = " + parameter.DefaultValue : ""); // optional - default value
        }

        private static string GetTypeAsString(Type type)
        {
            // Generic arguments are rendered recursively inside brackets after the display name,
            // separated by commas, so nested generics expand at every level.
            if (type.IsGenericType)
            {
                return String.Format("{0}[{1}]",
                                     type.GetDisplayName(), // does not show list subtype
                                     String.Join(",", type.GetGenericArguments().Select<Type, string>(t => GetTypeAsString(t)))
                    );
            }
            else
            {
                return type.GetDisplayName();
            }
        }

        private static string GetMethodString(MethodInfo methodInfo)
        {
            // A generic method gets "(Generic)" after "Method"; the return part is rendered
            // through GetParameterAsString.
            return string.Format("Method {0}: {1}({2}) : {3}", 
                methodInfo.IsGenericMethod ? "(Generic)" : "",
                methodInfo.Name,                                        // method name
                GetParametersAsString(methodInfo.GetParameters()),      // parameters
                methodInfo.ReturnParameter == null
                    ? "void"
                    : GetParameterAsString(methodInfo.ReturnParameter));
        }

        private static ScriptMemberInfo CreateScopeScriptMemberInfo(string memberName, dynamic value)
        {
            return new ScriptMemberInfo
                {
                    Name = memberName,
                    GetDocumentation = () => GetScopeVariableDocumentation(memberName, value),
                    MemberType = GetValueMemberType(value)
                };
        }

        /// <summary>
        /// Build comment string for variable or functions in the scope.
        /// </summary>
        /// <param name="memberName">The variable name</param>
        /// <param name="value">The variable value</param>
        /// <returns></returns>
        private static string GetScopeVariableDocumentation(string memberName, dynamic value)
        {
            var function = value as PythonFunction;
            if (function != null)
            {
                // Argument names are read by property name through TypeUtils rather than through a
                // public API.
                var parameters = String.Join(", ", (string[])TypeUtils.GetPropertyValue(function, "ArgNames", true));

                // docstring
                var docString = function.__doc__ == null || String.IsNullOrEmpty((string)function.__doc__)
                    ? ""
                    : String.Join("\r\n", ((string)(function.__doc__ as String)).Split(new[] {"\r", "\n", "\r\n"}, StringSplitOptions.None)
                                                                                  .Select(s => s.Trim()));

                var tagsForFunction = new Dictionary<string, string>();
                // The empty key marks the signature line, which the formatter prints without a
                // label.
                tagsForFunction.Add("", String.Format("{0}({1})", function.__name__, parameters));
                tagsForFunction.Add("Description", docString);
                tagsForFunction.Add("Module", value.__module__);
                return GetFormattedDocumentation(tagsForFunction);
            }

            // Python 3 has no old-style classes: a class the script defines is a Python type whose
            // CLR type is generated (in a dynamic assembly).
            var oldClass = value as PythonType;
            if (oldClass != null && oldClass.__clrtype__().Assembly.IsDynamic)
            {
                var tagsForFunction = new Dictionary<string, string>();
                tagsForFunction.Add("", memberName);
                // A null docstring is dropped by GetFormattedDocumentation, so a class without one
                // shows no Description line.
                tagsForFunction.Add("Description", value.__doc__);
                tagsForFunction.Add("Type", "PythonClass");
                tagsForFunction.Add("Module", value.__module__);
                return GetFormattedDocumentation(tagsForFunction);
            }

            try
            {
                // Other values are described by their CLR type name and namespace; any failure
                // yields an empty string.
                var type = value is PythonType ? value.__clrtype__() : value.GetType();
                var tagsForFunction = new Dictionary<string, string>();
                tagsForFunction.Add("", memberName);
                tagsForFunction.Add("Type", type.Name);
                tagsForFunction.Add("Module", type.Namespace);
                return GetFormattedDocumentation(tagsForFunction);
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string GetFormattedDocumentation(IEnumerable<KeyValuePair<string, string>> tags)
        {
            // Empty values are skipped and pairs are joined by blank lines; {"": "f(a, b)",
            // "Description": "", "Module": "m"} gives "f(a, b)", a blank line, then "Module : m".
            return String.Join("\r\n\r\n", tags.Where(kvp => !String.IsNullOrEmpty(kvp.Value))
                                               .Select(kvp => String.IsNullOrEmpty(kvp.Key) ? kvp.Value : String.Format("{0} : {1}", kvp.Key, kvp.Value)));
        }
        
        private static MemberTypes GetValueMemberType(dynamic value)
        {
            if (value == null)
            {
                // A null value cannot be classified, so it gets Custom and sorts after functions
                // and values.
                return MemberTypes.Custom;
            }
            if (value is PythonFunction)
            {
                return MemberTypes.Method;
            }
            if (value is PythonType)
            {
                return MemberTypes.NestedType;
            }
            return MemberTypes.TypeInfo;
        }

        private static string TryGetXmlDocumentation(MemberInfo memberInfo)
        {

            try
            {
                string typeString;
                // These letters are the XML documentation ID prefixes; fields and other kinds
                // return null, so only the DescriptionAttribute can describe them.
                switch (memberInfo.MemberType)
                {
                    case MemberTypes.Event:
                        typeString = "E";
                        break;
                    case MemberTypes.Method:
                    case MemberTypes.Constructor:
                        typeString = "M";
                        break;
                    case MemberTypes.TypeInfo:
                        typeString = "T";
                        break;
                    case MemberTypes.Property:
                        typeString = "P";
                        break;
                    default:
                        return null;
                }

                string memberName = memberInfo.Name;

                var declaringType = memberInfo.DeclaringType;
                if(declaringType == null)
                    return null;

                //change from interface (x) -> implementation(y)
                //attributes ar defined on interface
                //type of member: x, name of component: y
                if (declaringType.GetInterfaces().FirstOrDefault(i => i.GetMembers().Any(m => m.Name == memberName)) != null)
                {
                    declaringType = declaringType.GetInterfaces().First(i => i.GetMembers().Any(m => m.Name == memberName));
                }

                //use dll extension
                string filename = Path.ChangeExtension(
                    declaringType.Assembly.CodeBase.Substring("file:///".Length),
                    ".xml");

                if (!File.Exists(filename))
                    return null;
                var xml = new XmlDocument();
                // With no resolver set, the document does not fetch external resources while
                // loading.
                xml.XmlResolver = null;
                xml.LoadXml(File.ReadAllText(filename));

                if (xml["doc"] == null || xml["doc"]["members"] == null)
                {
                    return null;
                }

                // IDs look like "M:Namespace.Type.Name"; methods with parameters are stored as
                // "Name(...)", so the prefix match takes the first overload's entry in the file.
                var fullName = typeString + ":" + declaringType.FullName + "." + memberName;
                var element =
                    xml["doc"]["members"].OfType<XmlElement>().FirstOrDefault(
                        e => e.Attributes["name"].Value.Equals(fullName) || e.Attributes["name"].Value.StartsWith(fullName + "("));

                // Only the summary text is used; a member entry without a summary gives null.
                return element != null && element["summary"] != null ? element["summary"].InnerText : null;
            }
            catch (Exception)
            {
                // On failure an empty string is returned rather than null.
                return "";
            }
        }
    }
}
