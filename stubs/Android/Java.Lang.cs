// Stand-in for the Android platform: Java.Lang (the Java peer base class of Mono.Android).
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        static long lastHandle;

        public Object() { Handle = new IntPtr(Interlocked.Increment(ref lastHandle)); }

        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle != IntPtr.Zero ? handle : new IntPtr(Interlocked.Increment(ref lastHandle)); }

        public IntPtr Handle { get; private set; }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

        protected virtual void Dispose(bool disposing) { Handle = IntPtr.Zero; }
    }
}
