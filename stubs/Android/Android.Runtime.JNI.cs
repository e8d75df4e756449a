// Stand-in for the Android platform: the JNI part of Mono.Android (Android.Runtime.JNIEnv, JValue, JNINativeWrapper, the
// JNI members of Java.Lang.Object, Java.Lang.Enum and Java.Lang.Thread), as the bound view PelvirelVusikview calls it.
// There is no JVM on the host: JNIEnv keeps a table of fake Java classes and objects (fields by name, arrays, enum
// constants) reached through handles and member ids, and runs the few Java method bodies of the bound jar that it knows
// (pelvirel/vusikview/VusikView, below: it keeps its FallNotesState in the field "state" and its images in "images").
// Any other method is accepted and does nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Android.Runtime
{
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] internal readonly long j; // a jvalue takes 8 bytes
        [FieldOffset(0)] internal readonly int i;
        [FieldOffset(0)] internal readonly IntPtr l;

        public JValue(int value) : this() { i = value; }

        public JValue(IntPtr value) : this() { l = value; }

        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, where Mono.Android wraps it so that a managed exception
        /// is passed on to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static unsafe class JNIEnv
    {
        internal class JObject
        {
            public JClass Class;
            public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
            public Array Array;
            public Java.Lang.Object Peer;
        }

        internal sealed class JClass : JObject
        {
            public string Name;
            public JClass Super;
        }

        sealed class Member
        {
            public JClass Class;
            public string Name, Signature;
        }

        const string Vusik = "pelvirel/vusikview/VusikView", FallState = Vusik + "$FallNotesState";
        static readonly Random random = new Random();
        static readonly Dictionary<string, string[]> enums = new Dictionary<string, string[]> { { FallState, new[] { "START", "RUNNING", "PAUSE", "STOP" } } };
        static readonly Dictionary<string, Func<JObject, JValue[], object>> bodies = new Dictionary<string, Func<JObject, JValue[], object>>
        {
            { Vusik + ".<init>(Landroid/content/Context;)V", (o, a) => SetState(o, "STOP") },
            { Vusik + ".<init>(Landroid/content/Context;Landroid/util/AttributeSet;)V", (o, a) => SetState(o, "STOP") },
            { Vusik + ".<init>(Landroid/content/Context;Landroid/util/AttributeSet;I)V", (o, a) => SetState(o, "STOP") },
            { Vusik + ".setImages([I)Lpelvirel/vusikview/VusikView;", (o, a) => { o.Fields["images"] = Deref(a[0].l); return o; } },
            { Vusik + ".start()Lpelvirel/vusikview/VusikView;", (o, a) => { SetState(o, "START"); return o; } },
            { Vusik + ".startNotesFall()V", (o, a) => SetState(o, "RUNNING") },
            { Vusik + ".pauseNotesFall()V", (o, a) => SetState(o, "PAUSE") },
            { Vusik + ".resumeNotesFall()V", (o, a) => SetState(o, "RUNNING") },
            { Vusik + ".stopNotesFall()V", (o, a) => SetState(o, "STOP") },
            { Vusik + ".randInt(II)I", (o, a) => random.Next(a[0].i, a[1].i + 1) },
        };

        static readonly object sync = new object();
        static readonly Dictionary<IntPtr, JObject> refs = new Dictionary<IntPtr, JObject>();
        static readonly Dictionary<string, JClass> classes = new Dictionary<string, JClass>();
        static readonly List<Member> members = new List<Member>();
        static long lastRef = 0x40000000;

        static object SetState(JObject o, string name)
        {
            o.Fields["state"] = Class(FallState).Fields[name];
            return null;
        }

        static JClass Class(string name, JClass super = null)
        {
            lock (sync)
            {
                if (classes.TryGetValue(name, out var c))
                    return c;
                classes[name] = c = new JClass { Name = name, Super = super };
                if (enums.TryGetValue(name, out var constants))
                    for (int n = 0; n < constants.Length; n++)
                        c.Fields[constants[n]] = new JObject { Class = c, Fields = { { "name", constants[n] }, { "ordinal", n } } };
                return c;
            }
        }

        internal static IntPtr NewRef(JObject o)
        {
            if (o == null)
                return IntPtr.Zero;
            lock (sync)
            {
                var handle = new IntPtr(++lastRef);
                refs[handle] = o;
                return handle;
            }
        }

        internal static JObject Deref(IntPtr handle)
        {
            lock (sync)
                return handle != IntPtr.Zero && refs.TryGetValue(handle, out var o) ? o : null;
        }

        static JObject Obj(IntPtr handle) => Deref(handle) ?? throw new ArgumentException("Not a Java reference: " + handle);

        static IntPtr NewMember(IntPtr jclass, string name, string sig)
        {
            lock (sync)
            {
                members.Add(new Member { Class = (JClass)Obj(jclass), Name = name, Signature = sig });
                return new IntPtr(members.Count);
            }
        }

        static Member GetMember(IntPtr id)
        {
            lock (sync)
                return members[(int)id - 1];
        }

        static JValue[] Args(string sig, JValue* args)
        {
            int count = 0;
            for (int n = 1; sig[n] != ')'; n++, count++)
            {
                while (sig[n] == '[')
                    n++;
                if (sig[n] == 'L')
                    n = sig.IndexOf(';', n);
            }
            var result = new JValue[count];
            for (int n = 0; n < count; n++)
                result[n] = args[n];
            return result;
        }

        /// <summary>Runs the body of the method on the class that declares it (or the nearest superclass); methods without a body do nothing.</summary>
        static object Invoke(JObject self, JClass declaring, string name, string sig, JValue* args)
        {
            for (var c = declaring; c != null; c = c.Super)
                if (bodies.TryGetValue(c.Name + "." + name + sig, out var body))
                    return body(self, Args(sig, args));
            return null;
        }

        static object Call(IntPtr jobject, IntPtr jmethod, JValue* args)
        {
            var m = GetMember(jmethod);
            // The search starts at the class the id was taken from, not at the object's own class,
            // so unlike a virtual JNI call it never reaches an override in a subclass.
            return Invoke(Obj(jobject), m.Class, m.Name, m.Signature, args);
        }

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            // Any name makes a new empty class here, where a JVM throws for a class it cannot
            // find.
            if (cachedJniClassHandle == IntPtr.Zero)
                cachedJniClassHandle = NewRef(Class(classname));
            return cachedJniClassHandle;
        }

        public static string GetJniName(Type type)
        {
            if (type == typeof(Java.Lang.Object))
                return "java/lang/Object";
            var register = (RegisterAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterAttribute), false);
            return register?.Name ?? (type.Namespace ?? "").ToLowerInvariant().Replace('.', '/') + "/" + type.Name;
        }

        static JClass ClassOf(Type type) => Class(GetJniName(type), type == typeof(Java.Lang.Object) || type.BaseType == null ? null : ClassOf(type.BaseType));

        /// <summary>
        /// Any name and signature are accepted here, where JNI throws for a member the class lacks,
        /// and each call makes a new id even for the same member.
        /// </summary>
        public static IntPtr GetFieldID(IntPtr jclass, string name, string sig) => NewMember(jclass, name, sig);

        public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig) => NewMember(jclass, name, sig);

        public static IntPtr GetMethodID(IntPtr jclass, string name, string sig) => NewMember(jclass, name, sig);

        public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig) => NewMember(jclass, name, sig);

        static object Get(IntPtr jobject, IntPtr jfieldID)
        {
            lock (sync)
                return Obj(jobject).Fields.TryGetValue(GetMember(jfieldID).Name, out var value) ? value : null;
        }

        static void Set(IntPtr jobject, IntPtr jfieldID, object value)
        {
            lock (sync)
                Obj(jobject).Fields[GetMember(jfieldID).Name] = value;
        }

        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) => NewRef(Get(jclass, jfieldID) as JObject);

        public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID) => NewRef(Get(jobject, jfieldID) as JObject);

        public static float GetFloatField(IntPtr jobject, IntPtr jfieldID) => Get(jobject, jfieldID) is float f ? f : 0f;

        public static int GetIntField(IntPtr jobject, IntPtr jfieldID) => Get(jobject, jfieldID) is int i ? i : 0;

        public static void SetField(IntPtr jobject, IntPtr jfieldID, float val) => Set(jobject, jfieldID, val);

        public static void SetField(IntPtr jobject, IntPtr jfieldID, int val) => Set(jobject, jfieldID, val);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => NewRef(new JObject { Class = (JClass)Obj(jclass) });

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => Call(instance, constructorId, constructorParameters);

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) => NewRef(new JObject { Class = ClassOf(type) });

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
        {
            var o = Obj(instance);
            Invoke(o, o.Class, "<init>", jniCtorSignature, constructorParameters);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, jmethod, null);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);

        /// <summary>
        /// The jclass argument is ignored here, unlike JNI, where it picks the class whose method
        /// runs; the method id alone picks it.
        /// </summary>
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jmethod, null);

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => NewRef(Call(jobject, jmethod, null) as JObject);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => NewRef(Call(jobject, jmethod, parms) as JObject);

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => NewRef(Call(jobject, jmethod, null) as JObject);

        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => NewRef(Call(jobject, jmethod, parms) as JObject);

        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jclass, jmethod, parms) is int i ? i : 0;

        public static IntPtr NewArray(int[] array) => array == null ? IntPtr.Zero : NewRef(new JObject { Class = Class("[I"), Array = (int[])array.Clone() });

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var o = Deref(array_ptr);
            if (o == null)
                return null;
            var result = (Array)o.Array.Clone();
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(array_ptr);
            return result;
        }

        public static void CopyArray(int[] src, IntPtr dest) => Array.Copy(src, Obj(dest).Array, src.Length);

        public static void CopyArray(IntPtr src, int[] dest) => Array.Copy(Obj(src).Array, dest, dest.Length);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : NewRef(Deref(value.Handle));

        public static void DeleteLocalRef(IntPtr jobject)
        {
            lock (sync)
                refs.Remove(jobject);
        }
    }
}

namespace Java.Lang
{
    public partial class Object
    {
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => typeof(Object);

        /// <summary>Takes the Java object of handle as this peer's own (a new reference); a local reference handed over is released.</summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            var o = JNIEnv.Deref(value);
            Handle = o == null ? value : JNIEnv.NewRef(o);
            if (o != null)
                o.Peer = this;
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(value);
        }

        /// <summary>The managed peer of the Java object: the existing one, or a new T made with its (IntPtr, JniHandleOwnership) constructor.</summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            var o = JNIEnv.Deref(handle);
            if (o == null)
                return null;
            var peer = o.Peer as T;
            if (peer == null)
            {
                // Always makes a T, where Mono.Android may choose a more derived bound type from
                // the object's Java class.
                peer = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { JNIEnv.NewRef(o), JniHandleOwnership.DoNotTransfer }, null);
                o.Peer = peer as Object;
            }
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            return peer;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The constant's name, as Java's Enum.toString() gives it.</summary>
        public override string ToString() => JNIEnv.Deref(Handle) is JNIEnv.JObject o && o.Fields.TryGetValue("name", out var name) ? (string)name : base.ToString();
    }

    [Register("java/lang/Thread", DoNotGenerateAcw = true)]
    public class Thread : Object
    {
        protected Thread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
