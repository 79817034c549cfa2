// Stand-in for the UnityScript and Boo runtimes (not those runtimes): the few helpers that code
// converted from UnityScript calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>
    /// Holds only a list-backed Array, two parsers that always use the invariant culture, and a Boo
    /// equality that compares arrays element by element.
    /// </summary>
    public class Array : IEnumerable
    {
        internal List<object> items;
        public Array(params object[] values) { items = new List<object>(values); }
        public int length { get { return items.Count; } }
        public object this[int i] { get { return items[i]; } set { items[i] = value; } }
        public void Add(object value) { items.Add(value); }
        public void RemoveAt(int i) { items.RemoveAt(i); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        public static float parseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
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
    }
}
