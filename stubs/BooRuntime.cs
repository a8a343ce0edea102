// Replacement for the Boo language runtime (Boo.Lang, Boo.Lang.Runtime): the late-bound calls that
// the scripts, carried from UnityScript to C#, make through RuntimeServices. Own code, from its callers.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Boo.Lang
{
    [AttributeUsage(AttributeTargets.All)]
    public class DuckTypedAttribute : Attribute
    {
    }

    public static class Extensions
    {
        public static int get_length(string s)
        {
            return s.Length;
        }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Long, decimal and the unsigned types are left out, so such values go to the operator and
        /// conversion lookup, and a missing operator throws. Boo's runtime does arithmetic on them
        /// as numbers.
        /// </summary>
        static bool IsNumber(object o)
        {
            return o is int || o is float || o is double || o is short || o is byte;
        }

        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            if (value is string s) return s.Length > 0;
            MethodInfo op = FindImplicit(value.GetType(), typeof(bool));
            return op == null || (bool)op.Invoke(null, new[] { value });
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == null && rhs == null;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        public static int UnboxInt32(object value)
        {
            return Convert.ToInt32(value);
        }

        public static float UnboxSingle(object value)
        {
            return Convert.ToSingle(value);
        }

        public static string op_Addition(string lhs, string rhs)
        {
            return lhs + rhs;
        }

        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                if (lhs is double || rhs is double || lhs is float || rhs is float)
                {
                    double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
                    object r = Arithmetic(operatorName, a, b);
                    return r is double d && !(lhs is double || rhs is double) ? (object)(float)d : r;
                }
                int x = Convert.ToInt32(lhs), y = Convert.ToInt32(rhs);
                switch (operatorName)
                {
                    case "op_Addition": return x + y;
                    case "op_Subtraction": return x - y;
                    case "op_Multiply": return x * y;
                    case "op_Division": return x / y;
                    default: return Arithmetic(operatorName, x, y);
                }
            }
            if (operatorName == "op_Addition" && (lhs is string || rhs is string))
                return string.Concat(lhs, rhs);
            foreach (Type t in new[] { lhs?.GetType(), rhs?.GetType() })
            {
                if (t == null) continue;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == operatorName))
                {
                    object[] args = FitArguments(m.GetParameters(), new[] { lhs, rhs });
                    if (args != null) return m.Invoke(null, args);
                }
            }
            throw new InvalidOperationException(operatorName + " is not defined for " + lhs?.GetType() + " and " + rhs?.GetType());
        }

        static object Arithmetic(string operatorName, double a, double b)
        {
            switch (operatorName)
            {
                case "op_Addition": return a + b;
                case "op_Subtraction": return a - b;
                case "op_Multiply": return a * b;
                case "op_Division": return a / b;
                case "op_LessThan": return a < b;
                case "op_LessThanOrEqual": return a <= b;
                case "op_GreaterThan": return a > b;
                case "op_GreaterThanOrEqual": return a >= b;
            }
            throw new InvalidOperationException(operatorName + " is not a binary operator");
        }

        static MemberInfo FindMember(object target, string name, out object instance)
        {
            Type type = target as Type ?? target.GetType();
            instance = target is Type ? null : target;
            MemberInfo m = (MemberInfo)type.GetProperty(name, Members) ?? type.GetField(name, Members);
            if (m == null) throw new MissingMemberException(type.FullName, name);
            return m;
        }

        public static object GetProperty(object target, string name)
        {
            MemberInfo m = FindMember(target, name, out object instance);
            return m is PropertyInfo p ? p.GetValue(instance) : ((FieldInfo)m).GetValue(instance);
        }

        public static object SetProperty(object target, string name, object value)
        {
            MemberInfo m = FindMember(target, name, out object instance);
            if (m is PropertyInfo p) p.SetValue(instance, Coerce(value, p.PropertyType));
            else ((FieldInfo)m).SetValue(instance, Coerce(value, ((FieldInfo)m).FieldType));
            return value;
        }

        public static object GetSlice(object target, string name, object[] args)
        {
            object list = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
            if (list is System.Array a) return a.GetValue(UnboxInt32(args[0]));
            if (list is IList l) return l[UnboxInt32(args[0])];
            return Invoke(list, "get_Item", args);
        }

        public static void SetSlice(object target, string name, object[] args)
        {
            object list = string.IsNullOrEmpty(name) ? target : GetProperty(target, name);
            object value = args[args.Length - 1];
            if (list is System.Array a) a.SetValue(Coerce(value, a.GetType().GetElementType()), UnboxInt32(args[0]));
            else if (list is IList l) l[UnboxInt32(args[0])] = value;
            else Invoke(list, "set_Item", args);
        }

        public static object Invoke(object target, string name, object[] args)
        {
            Type type = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            foreach (MethodInfo m in type.GetMethods(Members).Where(m => m.Name == name && !m.IsGenericMethodDefinition).OrderBy(m => Distance(m, args)))
            {
                object[] fitted = FitArguments(m.GetParameters(), args);
                if (fitted != null) return m.Invoke(m.IsStatic ? null : instance, fitted);
            }
            throw new MissingMethodException(type.FullName, name);
        }

        // Overloads whose parameter types are the arguments' own come first.
        static int Distance(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            int d = Math.Abs(ps.Length - args.Length) * 10;
            for (int i = 0; i < Math.Min(ps.Length, args.Length); i++)
                if (args[i] == null || ps[i].ParameterType != args[i].GetType()) d++;
            return d;
        }

        static object[] FitArguments(ParameterInfo[] ps, object[] args)
        {
            bool variadic = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute));
            if (args.Length != ps.Length && !(variadic && args.Length == ps.Length - 1)) return null;
            object[] fitted = new object[ps.Length];
            for (int i = 0; i < args.Length; i++)
            {
                if (!Fits(args[i], ps[i].ParameterType)) return null;
                fitted[i] = Coerce(args[i], ps[i].ParameterType);
            }
            if (args.Length < ps.Length) fitted[ps.Length - 1] = System.Array.CreateInstance(ps[ps.Length - 1].ParameterType.GetElementType(), 0);
            return fitted;
        }

        static bool Fits(object value, Type type)
        {
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value)) return true;
            if (IsNumber(value) && type.IsPrimitive && type != typeof(bool) && type != typeof(char)) return true;
            if (type.IsArray && value is IEnumerable e && !(value is string))
                return e.Cast<object>().All(x => Fits(x, type.GetElementType()));
            return FindImplicit(value.GetType(), type) != null;
        }

        static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (Type t in new[] { from, to })
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                        return m;
            return null;
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (IsNumber(value) && toType.IsPrimitive) return Convert.ChangeType(value, toType);
            if (value is IEnumerable items && !(value is string))
            {
                if (toType == typeof(UnityScript.Lang.Array)) return new UnityScript.Lang.Array(items);
                if (toType.IsArray)
                {
                    object[] all = items.Cast<object>().ToArray();
                    System.Array result = System.Array.CreateInstance(toType.GetElementType(), all.Length);
                    for (int i = 0; i < all.Length; i++) result.SetValue(Coerce(all[i], toType.GetElementType()), i);
                    return result;
                }
                if (toType == typeof(ICollection) || toType == typeof(IList)) return items.Cast<object>().ToArray();
            }
            MethodInfo op = FindImplicit(value.GetType(), toType);
            if (op != null) return op.Invoke(null, new[] { value });
            throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
        }
    }
}
