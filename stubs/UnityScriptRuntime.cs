// Replacement for the UnityScript language runtime (UnityScript.Lang, UnityScript.Scripting): the
// dynamic Array, the late-bound calls of UnityRuntimeServices, and an evaluator that reads the
// genome text form (nested bracketed lists of numbers) with System.Text.Json. Own code, from its callers.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        public Array()
        {
        }

        public Array(IEnumerable items)
        {
            foreach (object item in items) InnerList.Add(item);
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; }
        }

        public int length
        {
            get { return Count; }
        }

        public int Add(object value)
        {
            return InnerList.Add(value);
        }

        public int push(object value)
        {
            InnerList.Add(value);
            return Count;
        }

        public int Push(object value)
        {
            return push(value);
        }

        public object Shift()
        {
            object first = InnerList[0];
            InnerList.RemoveAt(0);
            return first;
        }

        public Array Concat(ICollection value, params object[] items)
        {
            Array result = new Array(InnerList);
            result.InnerList.AddRange(value);
            foreach (ICollection more in items) result.InnerList.AddRange(more);
            return result;
        }

        public System.Array ToBuiltin(Type type)
        {
            return (System.Array)RuntimeServices.Coerce(InnerList.ToArray(), type.MakeArrayType());
        }
    }

    public static class UnityRuntimeServices
    {
        public abstract class ValueTypeChange
        {
            public abstract void Propagate();
        }

        public class MemberValueTypeChange : ValueTypeChange
        {
            readonly object target;
            readonly string member;
            readonly object value;

            public MemberValueTypeChange(object target, string member, object value)
            {
                this.target = target;
                this.member = member;
                this.value = value;
            }

            // A changed copy of a struct is written back to the member it came from.
            public override void Propagate()
            {
                if (value is ValueType) RuntimeServices.SetProperty(target, member, value);
            }
        }

        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            foreach (ValueTypeChange change in changes) change.Propagate();
        }

        public static object GetProperty(object target, string name)
        {
            if (name == "length")
            {
                if (target is System.Array a) return a.Length;
                if (target is string s) return s.Length;
            }
            return RuntimeServices.GetProperty(target, name);
        }

        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            return RuntimeServices.Invoke(target, name, args);
        }

        public static IEnumerator GetEnumerator(object obj)
        {
            return ((IEnumerable)obj).GetEnumerator();
        }

        // Elements are objects here, so there is no value copy to write back.
        public static void Update(IEnumerator e, object newValue)
        {
        }
    }
}

namespace UnityScript.Scripting
{
    public class EvaluationDomain
    {
    }

    public interface IEvaluationDomainProvider
    {
        EvaluationDomain GetEvaluationDomain();
        string[] GetImports();
        Assembly[] GetAssemblyReferences();
    }

    public class SimpleEvaluationDomainProvider : IEvaluationDomainProvider
    {
        readonly string[] imports;
        readonly EvaluationDomain domain = new EvaluationDomain();

        public SimpleEvaluationDomainProvider(string[] imports)
        {
            this.imports = imports;
        }

        public virtual EvaluationDomain GetEvaluationDomain()
        {
            return domain;
        }

        public virtual string[] GetImports()
        {
            return imports;
        }

        public virtual Assembly[] GetAssemblyReferences()
        {
            return new Assembly[0];
        }
    }

    public class EvaluationContext
    {
        public readonly IEvaluationDomainProvider DomainProvider;

        public EvaluationContext()
        {
        }

        public EvaluationContext(IEvaluationDomainProvider container)
        {
            DomainProvider = container;
        }
    }

    public static class Evaluator
    {
        // Reads an expression of nested bracketed lists of numbers into nested object[] of int and float.
        public static object Eval(EvaluationContext context, string code)
        {
            // Unlike UnityScript's Evaluator, which compiles and runs its text as UnityScript
            // code, this stub ignores the context and only parses JSON, so any other script text
            // throws instead of running.
            using (JsonDocument doc = JsonDocument.Parse(code))
                return Read(doc.RootElement);
        }

        static object Read(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Array) return e.EnumerateArray().Select(Read).ToArray();
            if (e.ValueKind != JsonValueKind.Number) throw new FormatException("Not a number list: " + e.GetRawText());
            string text = e.GetRawText();
            if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt32(out int i)) return i;
            return e.GetSingle();
        }
    }
}
