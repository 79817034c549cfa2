// Stand-in for the UnityScript and Boo runtimes (not those runtimes): the few helpers that code
// converted from UnityScript calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        internal List<object> items;
        public Array(params object[] values) { items = new List<object>(values); }
        public int length { get { return items.Count; } }
        public object this[int i] { get { return items[i]; } set { items[i] = value; } }
        public void Add(object value) { items.Add(value); }
        public void RemoveAt(int i) { items.RemoveAt(i); }
        public IEnumerator GetEnumerator() { return new Cursor(items); }

        internal class Cursor : IEnumerator
        {
            readonly List<object> list;
            internal int index = -1;
            public Cursor(List<object> list) { this.list = list; }
            public object Current { get { return list[index]; } }
            public bool MoveNext() { return ++index < list.Count; }
            public void Reset() { index = -1; }
            internal void Set(object v) { list[index] = v; }
        }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        public static float parseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object o) { return ((IEnumerable)o).GetEnumerator(); }
        public static void Update(IEnumerator e, object value) { if (e is Array.Cursor c) c.Set(value); }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static bool EqualityOperator(object a, object b)
        {
            if (a is System.Array x && b is System.Array y)
            {
                if (x.Length != y.Length) return false;
                for (int i = 0; i < x.Length; i++) if (!Equals(x.GetValue(i), y.GetValue(i))) return false;
                return true;
            }
            return Equals(a, b);
        }
        public static float UnboxSingle(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }
        public static object Coerce(object o, Type type) { return type.IsInstanceOfType(o) ? o : Convert.ChangeType(o, type, CultureInfo.InvariantCulture); }
    }
}
