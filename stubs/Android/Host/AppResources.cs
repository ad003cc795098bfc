// Stands in for the Android resource system (aapt's compiled resources): the app's Resource designer constants are
// read by reflection, and layouts, menus and values are read from the XML files the app copies to its output folder
// (Resources/layout/<name>.xml, Resources/menu/<name>.xml, Resources/values/*.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    public static class AppResources
    {
        static readonly object gate = new object();
        static Dictionary<string, Dictionary<string, int>> byName;
        static Dictionary<string, Dictionary<int, string>> byValue;
        static Dictionary<string, object> values;
        static readonly List<Assembly> assemblies = new List<Assembly>();
        static int nextId = 0x7f200000;

        /// <summary>The folder that holds Resources/ (default: the program's base directory).</summary>
        public static string Root { get; set; } = AppContext.BaseDirectory;

        /// <summary>Adds the assembly that holds the app's Resource class (also found by scanning the loaded assemblies).</summary>
        public static void Register(Assembly assembly)
        {
            lock (gate)
            {
                if (!assemblies.Contains(assembly))
                {
                    assemblies.Add(assembly);
                }
                byName = null;
                byValue = null;
            }
        }

        /// <summary>Value of Resource.&lt;kind&gt;.&lt;name&gt; (kind: Id, Layout, Menu, String, Drawable...); 0 if none.</summary>
        public static int GetValue(string kind, string name)
        {
            int value;
            return Names(kind).TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>Name of Resource.&lt;kind&gt; constant with this value, or null.</summary>
        public static string GetName(string kind, int value)
        {
            Load();
            Dictionary<int, string> map;
            string name;
            return byValue.TryGetValue(kind, out map) && map.TryGetValue(value, out name) ? name : null;
        }

        /// <summary>The id for "@+id/name" / "@id/name": the Resource.Id constant, or a new id kept for the name.</summary>
        public static int IdFor(string name)
        {
            // In Android, ids are fixed when the app is built. Here a name with no Resource.Id
            // constant gets a new id at run time, stored in both name maps. Register clears those
            // maps, so the next call reloads the constants and drops any generated ids.
            lock (gate)
            {
                var ids = Names("Id");
                int value;
                if (!ids.TryGetValue(name, out value))
                {
                    value = ++nextId;
                    ids[name] = value;
                    byValue["Id"][value] = name;
                }
                return value;
            }
        }

        public static string LayoutFile(int layoutId)
        {
            var name = GetName("Layout", layoutId);
            if (name == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x") + " is not a layout");
            }
            return File("layout", name);
        }

        public static string File(string folder, string name)
        {
            var path = Path.Combine(Root, "Resources", folder, name + ".xml");
            if (!System.IO.File.Exists(path))
            {
                throw new Android.Content.Res.Resources.NotFoundException("File " + path + " not found");
            }
            return path;
        }

        /// <summary>Resolves "@string/x" from Resources/values/*.xml; other text is returned as it is.</summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/"))
            {
                return value;
            }
            object text;
            return Values().TryGetValue("string/" + value.Substring(8), out text) ? (string)text : value;
        }

        public static string GetString(int id)
        {
            return (string)Value("String", id);
        }

        public static string[] GetStringArray(int id)
        {
            return (string[])Value("Array", id);
        }

        /// <summary>A dimension from values ("16dp"), in dp; 0 when the values do not hold it.</summary>
        public static float GetDimension(int id)
        {
            object value;
            var name = GetName("Dimension", id);
            float number;
            // Only the leading digits and dots are parsed and any unit is dropped, so "16sp" and
            // "16px" both give 16. Android's GetDimension converts to pixels and throws
            // NotFoundException for a missing id.
            return name != null && Values().TryGetValue("dimen/" + name, out value) && float.TryParse(new string(((string)value).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0f;
        }

        /// <summary>A colour from values (colors.xml), as ARGB.</summary>
        public static int GetColor(int id)
        {
            var name = GetName("Color", id);
            object value;
            if (name == null || !Values().TryGetValue("color/" + name, out value))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));
            }
            return Android.Graphics.Color.ParseColor(((string)value).Trim()).ToArgb();
        }

        static object Value(string kind, int id)
        {
            var name = GetName(kind, id);
            object value;
            if (name == null || !Values().TryGetValue((kind == "String" ? "string/" : "array/") + name, out value))
            {
                throw new Android.Content.Res.Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
            }
            return value;
        }

        static Dictionary<string, object> Values()
        {
            lock (gate)
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    var folder = Path.Combine(Root, "Resources", "values");
                    foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
                    {
                        foreach (var element in XDocument.Load(file).Root.Elements())
                        {
                            var name = (string)element.Attribute("name");
                            var kind = element.Name.LocalName;
                            if (kind == "string-array" || kind == "array")
                            {
                                values["array/" + name] = element.Elements("item").Select(i => Text(i.Value)).ToArray();
                            }
                            else
                            {
                                values[kind + "/" + name] = element.Value;
                            }
                        }
                    }
                }
                return values;
            }
        }

        static Dictionary<string, int> Names(string kind)
        {
            Load();
            Dictionary<string, int> map;
            if (!byName.TryGetValue(kind, out map))
            {
                map = new Dictionary<string, int>();
                byName[kind] = map;
                byValue[kind] = new Dictionary<int, string>();
            }
            return map;
        }

        static void Load()
        {
            lock (gate)
            {
                if (byName != null)
                {
                    return;
                }
                byName = new Dictionary<string, Dictionary<string, int>>();
                byValue = new Dictionary<string, Dictionary<int, string>>();
                var candidates = assemblies.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsFramework(a))).Distinct();
                foreach (var type in candidates.SelectMany(Types).Where(t => t.Name == "Resource" && t.Namespace != "Android"))
                {
                    foreach (var nested in type.GetNestedTypes())
                    {
                        foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            var value = (int)field.GetValue(null);
                            Names(nested.Name)[field.Name] = value;
                            byValue[nested.Name][value] = field.Name;
                        }
                    }
                }
            }
        }

        static bool IsFramework(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("xunit") || name == "mscorlib" || name == "netstandard" || name == "Newtonsoft.Json";
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
