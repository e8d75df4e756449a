// Stand-in for the Android platform: Android.Util (log lines go to standard error; the screen is a 1080x1920 one at density 3).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            var line = "D/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These metrics are fixed values here, whereas Android reports the actual device's screen.
        /// </summary>
        public float Density { get; set; } = 3;
        public float ScaledDensity { get; set; } = 3;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Xdpi { get; set; } = 480;
        public float Ydpi { get; set; } = 480;
    }

    public static class FloatMath
    {
        public static float Sqrt(float value) => (float)Math.Sqrt(value);
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : unit == ComplexUnitType.Pt ? value * metrics.Xdpi / 72 : value;
    }

    public interface IAttributeSet : Runtime.IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> attributes;

        public XmlAttributeSet(XElement element) { attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

        public string GetAttributeValue(string namespaceUri, string name) => (string)attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
    }

    public sealed class SparseArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object>();

        public int Size() => items.Count;

        public void Put(int key, Java.Lang.Object value) => items[key] = value;

        public Java.Lang.Object ValueAt(int index) => items.Values.ElementAt(index);
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, bool> values = new SortedDictionary<int, bool>();

        public int Size() => values.Count;
        public int KeyAt(int index) => values.Keys.ElementAt(index);
        public bool Get(int key) => values.TryGetValue(key, out var v) && v;
        public void Put(int key, bool value) => values[key] = value;
        public void Clear() => values.Clear();
    }
}
