// Part of the in-memory PC-DMIS stand-in: one property bag that serves every PCDLRN interface
// whose members only hold values. It is not PC-DMIS's code; it answers from what it was given.
using System.Globalization;
using System.Reflection;

namespace PCDLRN.StandIn
{
    /// <summary>
    /// A proxy for a PCDLRN interface. A property reads the value stored under its name; a member
    /// with arguments reads the value stored under "Name(arg1,arg2)" (e.g. "GetText(NOMINAL,1)",
    /// "get_GetToggleValue(UNIT_TYPE,0)"); a setter stores. Members with behaviour are registered
    /// in <see cref="Calls"/>. Text values are converted to the member's return type; a member
    /// with no value returns empty text, or the type's default (null, 0, false).
    /// </summary>
    public class Bag : DispatchProxy
    {
        internal Dictionary<string, object> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, Func<object[], object>> Calls { get; } = new(StringComparer.Ordinal);

        public static T Create<T>() where T : class => (T)Create(typeof(T));

        public static object Create(Type interfaceType) => DispatchProxy.Create(interfaceType, typeof(Bag));

        /// <summary>The bag behind a proxy made by <see cref="Create{T}"/>.</summary>
        public static Bag Of(object proxy) => (Bag)proxy;

        /// <summary>Stores a value under a member name or "Name(args)" key (through the member's setter call, if any).</summary>
        public Bag Set(string key, object value)
        {
            if (Calls.TryGetValue("set_" + key, out var setter))
                setter([value]);
            else
                Values[key] = value;
            return this;
        }

        internal static string Key(string member, IEnumerable<object> args) =>
            $"{member}({string.Join(",", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)))})";

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            args ??= [];
            var name = targetMethod!.Name;
            if (Calls.TryGetValue(name, out var call))
                return call(args);

            if (name.StartsWith("set_", StringComparison.Ordinal))
            {
                // An indexed setter stores under the key its getter reads.
                var key = args.Length == 1 ? name[4..] : Key("get_" + name[4..], args[..^1]);
                Values[key] = args[^1];
                return null;
            }

            var readKey = args.Length == 0 && name.StartsWith("get_", StringComparison.Ordinal) ? name[4..] : Key(name, args);
            return Values.TryGetValue(readKey, out var value) ? To(value, targetMethod.ReturnType) : Default(targetMethod.ReturnType);
        }

        internal static object Default(Type type) =>
            type == typeof(string) ? string.Empty : type == typeof(void) || !type.IsValueType ? null : Activator.CreateInstance(type);

        /// <summary>Converts a stored value (often text from a routine file) to the member's type.</summary>
        internal static object To(object value, Type type)
        {
            if (value is null || type == typeof(void) || type.IsInstanceOfType(value) && type != typeof(object))
                return value;
            if (value is not string text)
                return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(object))
            {
                // A field value is a number where the text is one, else the text.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
                return text;
            }
            if (type.IsEnum)
                return Enum.Parse(type, text, ignoreCase: true);
            if (type == typeof(bool))
                return text is "1" or "-1" || (text != "0" && bool.Parse(text));
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
