// Stand-in for the Android platform: Java.Lang (the Java peer base class of Mono.Android).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : IJavaObject, IDisposable
    {
        static long lastHandle;

        /// <summary>
        /// Each new object takes the next value of a process-wide counter as its handle, so handles
        /// are distinct and nonzero; Mono.Android instead creates the Java peer through JNI and
        /// holds a reference to it.
        /// </summary>
        public Object() { Handle = new IntPtr(Interlocked.Increment(ref lastHandle)); }

        /// <summary>A zero handle stays zero, as in Mono.Android: bound types then create their Java object and call SetHandle (Android.Runtime.JNI.cs).</summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

        /// <summary>
        /// Dispose only zeroes the handle, while Mono.Android also releases the JNI reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { Handle = IntPtr.Zero; }

        public Class Class => new Class(GetType());

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static implicit operator Object(Object[] value) => value == null ? null : new Array(value);

        public static explicit operator int(Object value) => Convert.ToInt32(((Boxed)value).Value);

        public static explicit operator string(Object value) => value?.ToString();
    }

    public abstract class Boxed : Object
    {
        internal abstract object Value { get; }

        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
    }

    public sealed class String : Boxed, ICharSequence
    {
        readonly string value;

        public String(string value) { this.value = value ?? ""; }

        internal override object Value => value;

        public int Length() => value.Length;

        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Array : Boxed
    {
        readonly Object[] value;

        internal Array(Object[] value) { this.value = value; }

        internal override object Value => value;
    }

    public sealed class Integer : Boxed
    {
        readonly int value;

        public Integer(int value) { this.value = value; }

        internal override object Value => value;
    }

    public class Exception : System.Exception
    {
        public Exception() { }

        public Exception(string message) : base(message) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public sealed class Class : Object
    {
        internal Class(Type type) { Type = type; }

        internal Type Type { get; }
    }
}
