// Stand-in for Unity's UnityEngine.JsonUtility: only ToJson, which the Mivarel scripts call. Like Unity it writes
// the public (and [SerializeField]) instance fields; nested [Serializable] classes and structs, arrays and lists.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            // GetFields on the runtime type returns the private fields that type declares, but not
            // the private fields of its base classes. A base class's private [SerializeField]
            // field is therefore left out here, whereas Unity writes it.
            var fields = obj == null || depth > 10 ? new FieldInfo[0] : obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var f in fields)
            {
                bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField");
                if (!serialized || f.IsInitOnly || !Supported(f.FieldType)) continue;
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
            }
            sb.Append('}');
        }

        static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() :
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && Supported(e);
            // Any struct passes this check, even one without [Serializable], which is what lets
            // the attribute-free Vector3 and Color through; Unity skips a user-defined struct that
            // lacks the attribute.
            return !typeof(IDictionary).IsAssignableFrom(t) && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false));
        }

        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else if (t == typeof(float)) WriteReal(sb, ((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) WriteReal(sb, ((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(char)) WriteString(sb, v.ToString());
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (ElementType(t) is Type e)
            {
                sb.Append('[');
                int i = 0;
                if (v != null)
                    foreach (var item in (IEnumerable)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, item, e, depth + 1); }
                sb.Append(']');
            }
            else WriteObject(sb, v ?? (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null), depth + 1);
        }

        /// <summary>Unity writes whole reals with a decimal point (1.0).</summary>
        static void WriteReal(StringBuilder sb, string s) => sb.Append(s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s);

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
