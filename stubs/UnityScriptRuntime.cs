// Replacement of the UnityScript runtime parts that the scripts call: UnityScript.Lang's growable
// Array and the parseInt builtin.
using System;
using System.Collections.Generic;
using System.Globalization;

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
