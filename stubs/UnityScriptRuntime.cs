// Replacement of the UnityScript runtime that code converted from UnityScript calls:
// Boo.Lang.Runtime.RuntimeServices (operators and unboxing) and UnityScript.Lang (the growable
// Array and the parseInt builtin).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs) => lhs + rhs;

        public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);

        public static int UnboxInt32(object value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);

        // Numbers compare by value whatever their boxed type; anything else by Equals.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == rhs;
            if (lhs is IConvertible && rhs is IConvertible && !(lhs is string) && !(rhs is string))
            {
                try
                {
                    return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException) { }
            }
            return lhs.Equals(rhs);
        }
    }
}

namespace UnityScript.Lang
{
    // A list that grows when an index past its end is set.
    public class Array
    {
        readonly List<object> items = new List<object>();

        public Array() { }

        public int length => items.Count;

        public int push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public object shift()
        {
            if (items.Count == 0) return null;
            object first = items[0];
            items.RemoveAt(0);
            return first;
        }

        public object this[int index]
        {
            get => items[index];
            set
            {
                while (items.Count <= index) items.Add(null);
                items[index] = value;
            }
        }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
    }
}
