// Stand-in-only: the app's resources, through its Resource class and the files copied beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Runtime;

namespace AndroidStandIn
{
    internal static class Res
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        public const string AppNs = "http://schemas.android.com/apk/res-auto";

        private static readonly Lazy<Assembly> AppAssembly = new Lazy<Assembly>(FindApp);
        private static readonly Lazy<Dictionary<int, (string Kind, string Name)>> Names = new Lazy<Dictionary<int, (string, string)>>(LoadNames);
        private static readonly Lazy<Dictionary<string, string>> Values = new Lazy<Dictionary<string, string>>(LoadValues);
        private static readonly Dictionary<int, XElement> Files = new Dictionary<int, XElement>();

        private static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Assembly App => AppAssembly.Value;

        /// <summary>The name of a Resource.Id value; null for none.</summary>
        public static string Name(int id) => Names.Value.TryGetValue(id, out var name) && name.Kind == "id" ? name.Name : null;

        /// <summary>The id of a reference such as @+id/name, @id/name or @menu/name; -1 for none.</summary>
        public static int Id(string reference)
        {
            Match m = Regex.Match(reference ?? string.Empty, "^@\\+?([a-z]+)/(.+)$");
            var key = (m.Groups[1].Value, Regex.Replace(m.Groups[2].Value, "\\W", "_"));
            int id = Names.Value.FirstOrDefault(n => n.Value == key).Key;
            return !m.Success ? -1 : id != 0 ? id : throw new InvalidOperationException($"No resource {reference} in the app's Resource class.");
        }

        /// <summary>A layout attribute's text: @string/name resolved, anything else as written.</summary>
        public static string Text(string value) => value != null && value.StartsWith("@string/") ? Value("string", value.Substring(8)) : value;

        public static string String(int id)
        {
            // An id that names no string resource throws InvalidOperationException here, where
            // Android's Resources.GetString throws Resources.NotFoundException.
            return Names.Value.TryGetValue(id, out var name) && name.Kind == "string"
                ? Value("string", name.Name)
                : throw new InvalidOperationException($"No string resource 0x{id:x8}.");
        }

        /// <summary>A colour written as @color/name, #RRGGBB or #AARRGGBB; null for anything else.</summary>
        public static Android.Graphics.Color? Color(string value)
        {
            value = value != null && value.StartsWith("@color/") ? Value("color", value.Substring(7)) : value;
            if (!Regex.IsMatch(value ?? string.Empty, "^#([0-9a-fA-F]{6}|[0-9a-fA-F]{8})$"))
            {
                return null;
            }
            uint argb = Convert.ToUInt32(value.Substring(1), 16) | (value.Length == 7 ? 0xff000000 : 0);
            return Android.Graphics.Color.Argb((int)(argb >> 24), (int)(argb >> 16) & 0xff, (int)(argb >> 8) & 0xff, (int)argb & 0xff);
        }

        /// <summary>The root element of a layout, menu or xml resource file.</summary>
        public static XElement Xml(int id)
        {
            lock (Files)
            {
                if (!Files.TryGetValue(id, out XElement root))
                {
                    var name = Names.Value.TryGetValue(id, out var n) ? n : throw new InvalidOperationException($"No resource 0x{id:x8}.");
                    Files[id] = root = XDocument.Load(Path.Combine(Folder, name.Kind, name.Name + ".xml")).Root;
                }
                return root;
            }
        }

        private static string Value(string kind, string name)
        {
            return Values.Value.TryGetValue(kind + "/" + name, out string value)
                ? value
                : throw new InvalidOperationException($"No {kind} resource named {name} in Resources/values.");
        }

        private static Assembly FindApp()
        {
            bool IsApp(Assembly a) => a.IsDefined(typeof(ResourceDesignerAttribute));
            Assembly app = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(IsApp);
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Where(f => app == null && !Path.GetFileName(f).StartsWith("System.")))
            {
                try
                {
                    Assembly candidate = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    app = IsApp(candidate) ? candidate : null;
                }
                catch (BadImageFormatException)
                {
                }
            }
            return app ?? throw new InvalidOperationException("No assembly with [assembly: Android.Runtime.ResourceDesigner] is beside the stand-in.");
        }

        private static Dictionary<int, (string, string)> LoadNames()
        {
            Type designer = App.GetType(App.GetCustomAttribute<ResourceDesignerAttribute>().FullName, true);
            return designer.GetNestedTypes()
                .SelectMany(kind => kind.GetFields().Where(f => f.IsLiteral).Select(f => (Id: (int)f.GetRawConstantValue(), Kind: kind.Name.ToLowerInvariant(), f.Name)))
                .ToDictionary(r => r.Id, r => (r.Kind, r.Name));
        }

        /// <summary>Strings and colours as aapt reads them: whitespace runs become one space, quotes
        /// and \-escapes are resolved.</summary>
        private static Dictionary<string, string> LoadValues()
        {
            string folder = Path.Combine(Folder, "values");
            return (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
                .SelectMany(file => XDocument.Load(file).Root.Elements().Where(e => e.Attribute("name") != null))
                .ToDictionary(e => e.Name.LocalName + "/" + (string)e.Attribute("name"), e =>
                {
                    // Whitespace runs collapse before the surrounding quotes are dropped, so
                    // spaces inside a quoted string collapse too, unlike aapt, which keeps them.
                    string value = Regex.Replace(e.Value.Trim(), "\\s+", " ");
                    value = value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
                    return Regex.Replace(value, "\\\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
                });
        }
    }
}
