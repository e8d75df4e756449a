/*
 * Exposes the Java view class pelvirel/vusikview/VusikView and its nested types FallNotesState,
 * FallNotesThread and Notes to C# through JNI, so each managed object is a peer that holds a
 * handle to a Java object. Every member looks up its JNI class, field or method ID on first use
 * and caches it in a static IntPtr, where zero means not yet found. It then reads, writes or calls
 * through JNIEnv. Calls from C# into Java go through the public virtual methods. Calls from Java
 * back into managed overrides enter through the static n_ methods, which the runtime finds by the
 * handler names in the Register attributes. The Threshold members decide whether a call is made
 * virtually or nonvirtually.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Pelvirel.Vusikview
{
    /// <summary>
    /// Register maps this type to the Java class of that JNI name. DoNotGenerateAcw stops the build
    /// from emitting a Java wrapper for it, so the Java class itself must be present in the app.
    /// </summary>
    [Register("pelvirel/vusikview/VusikView", DoNotGenerateAcw = true)]
    public class VusikView : View
    {
        #region "Enum"
        /// <summary>
        /// Wraps the Java enum with four constants. No managed values exist; each property reads
        /// the matching Java static field and wraps the object it gets.
        /// </summary>
        [Register("pelvirel/vusikview/VusikView$FallNotesState", DoNotGenerateAcw = true)]
        public sealed class FallNotesState : Java.Lang.Enum
        {
            /// <summary>
            /// Field IDs for the four enum constants. Each is filled on the first read of its
            /// property and reused on every later read.
            /// </summary>
            private static IntPtr PAUSE_jfieldId;
            private static IntPtr RUNNING_jfieldId;
            private static IntPtr START_jfieldId;
            private static IntPtr STOP_jfieldId;

            [Register("PAUSE")]
            public static FallNotesState Pause
            {
                get
                {
                    // Reads the static field anew on each access. The local reference it returns
                    // is handed over with TransferLocalRef, so the wrapper releases it. GetObject
                    // returns the peer already tied to that Java object when there is one.
                    if (PAUSE_jfieldId == IntPtr.Zero)
                        PAUSE_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "PAUSE", "Lpelvirel/vusikview/VusikView$FallNotesState;");
                    return global::Java.Lang.Object.GetObject<Pelvirel.Vusikview.VusikView.FallNotesState>(JNIEnv.GetStaticObjectField(class_ref, PAUSE_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register("RUNNING")]
            public static FallNotesState Running
            {
                get
                {
                    // Same lookup as Pause, for the RUNNING constant; the signature string names
                    // this enum type, since the field holds one of its constants.
                    if (RUNNING_jfieldId == IntPtr.Zero)
                        RUNNING_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "RUNNING", "Lpelvirel/vusikview/VusikView$FallNotesState;");
                    return global::Java.Lang.Object.GetObject<Pelvirel.Vusikview.VusikView.FallNotesState>(JNIEnv.GetStaticObjectField(class_ref, RUNNING_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register("START")]
            public static FallNotesState Start
            {
                get
                {
                    if (START_jfieldId == IntPtr.Zero)
                        START_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "START", "Lpelvirel/vusikview/VusikView$FallNotesState;");
                    return global::Java.Lang.Object.GetObject<Pelvirel.Vusikview.VusikView.FallNotesState>(JNIEnv.GetStaticObjectField(class_ref, START_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register("STOP")]
            public static FallNotesState Stop
            {
                get
                {
                    if (STOP_jfieldId == IntPtr.Zero)
                        STOP_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "STOP", "Lpelvirel/vusikview/VusikView$FallNotesState;");
                    return global::Java.Lang.Object.GetObject<Pelvirel.Vusikview.VusikView.FallNotesState>(JNIEnv.GetStaticObjectField(class_ref, STOP_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            internal static IntPtr java_class_handle;
            /// <summary>
            /// FindClass resolves the class once and stores its reference in java_class_handle;
            /// later reads return the stored handle.
            /// </summary>
            internal static IntPtr class_ref
            {
                get { return JNIEnv.FindClass("pelvirel/vusikview/VusikView$FallNotesState", ref java_class_handle); }
            }

            /// <summary>
            /// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
            /// which managed type this wrapper stands for.
            /// </summary>
            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType
            {
                get { return typeof(VusikView.FallNotesState); }
            }

            /// <summary>
            /// The runtime calls this when it has to wrap a Java enum reference. No public
            /// constructor exists, so C# code gets values only through the four properties.
            /// </summary>
            internal FallNotesState(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }
        }
#endregion
        #region 'Threads'
        /// <summary>
        /// Only the handle constructor is present, so an instance can come only from wrapping a
        /// thread object that Java already holds. No members beyond those inherited from
        /// Java.Lang.Thread are bound.
        /// </summary>
        [Register("pelvirel/vusikview/VusikView$FallNotesThread", DoNotGenerateAcw = true)]
        public class FallNotesThread : Java.Lang.Thread
        {
            protected FallNotesThread(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }
        }
        #endregion

        #region 'Notes'
        /// <summary>
        /// Wraps the Java inner class Notes. Its four properties are the Java instance fields X, Y,
        /// alpha and scale, read and written directly on the Java object, with no managed copy
        /// kept.
        /// </summary>
        [Register("pelvirel/vusikview/VusikView$Notes", DoNotGenerateAcw = true)]
        public class Notes : Java.Lang.Object
        {
            [Register("X")]
            public float X
            {
                get
                {
                    // The getter and setter share one field ID, so whichever runs first does the
                    // lookup. "F" is the JNI signature for float.
                    if (X_jfieldId == IntPtr.Zero)
                        X_jfieldId = JNIEnv.GetFieldID(class_ref, "X", "F");
                    // Each read crosses JNI and returns the value the Java object holds at that
                    // moment. It also sees changes made on the Java side.
                    return JNIEnv.GetFloatField(Handle, X_jfieldId);
                }
                set
                {
                    if (X_jfieldId == IntPtr.Zero)
                        X_jfieldId = JNIEnv.GetFieldID(class_ref, "X", "F");
                    // The write lands straight in the Java field. JNIEnv.SetField picks its float
                    // overload from the type of value.
                    JNIEnv.SetField(Handle, X_jfieldId, value);
                }
            }

            [Register("Y")]
            public float Y
            {
                get
                {
                    if (Y_jfieldId == IntPtr.Zero)
                        Y_jfieldId = JNIEnv.GetFieldID(class_ref, "Y", "F");
                    return JNIEnv.GetFloatField(Handle, Y_jfieldId);
                }
                set
                {
                    if (Y_jfieldId == IntPtr.Zero)
                        Y_jfieldId = JNIEnv.GetFieldID(class_ref, "Y", "F");
                    JNIEnv.SetField(Handle, Y_jfieldId, value);
                }
            }

            [Register("alpha")]
            public int Alpha
            {
                get
                {
                    // "I" is the JNI signature for int, matching the Java field alpha.
                    if (alpha_jfieldId == IntPtr.Zero)
                        alpha_jfieldId = JNIEnv.GetFieldID(class_ref, "alpha", "I");
                    return JNIEnv.GetIntField(Handle, alpha_jfieldId);
                }
                set
                {
                    if (alpha_jfieldId == IntPtr.Zero)
                        alpha_jfieldId = JNIEnv.GetFieldID(class_ref, "alpha", "I");
                    JNIEnv.SetField(Handle, alpha_jfieldId, value);
                }
            }

            [Register("scale")]
            public float Scale
            {
                get
                {
                    if (scale_jfieldId == IntPtr.Zero)
                        scale_jfieldId = JNIEnv.GetFieldID(class_ref, "scale", "F");
                    return JNIEnv.GetFloatField(Handle, scale_jfieldId);
                }
                set
                {
                    if (scale_jfieldId == IntPtr.Zero)
                        scale_jfieldId = JNIEnv.GetFieldID(class_ref, "scale", "F");
                    JNIEnv.SetField(Handle, scale_jfieldId, value);
                }
            }
            /// <summary>
            /// The runtime uses this to wrap a Notes object that was created on the Java side.
            /// </summary>
            protected Notes(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            static IntPtr id_ctor_Lpelvirel_vusikview_VusikView_;
            /// <summary>
            /// The Java constructor takes the enclosing VusikView as its one argument, so a Notes
            /// is always created for a given view.
            /// </summary>
            [Register(".ctor", "(Lpelvirel/vusikview/VusikView;)V", "")]
            public unsafe Notes(global::Pelvirel.Vusikview.VusikView __self) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // When Java created the object first and the runtime is now building this peer,
                // Handle is already set. Returning here stops a second Java object from being
                // made.
                if (Handle != IntPtr.Zero)
                    return;

                // A stack array holds the raw JNI argument. It lives only for this call and needs
                // no freeing.
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(__self);
                // A managed subclass has its own Java type, so it is created by type. The
                // signature is built from the JNI name of its declaring type; for a type nested in
                // VusikView that gives "(Lpelvirel/vusikview/VusikView;)V".
                if (GetType() != typeof(Notes))
                {
                    SetHandle(
                        global::Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(L" + global::Android.Runtime.JNIEnv.GetJniName(GetType().DeclaringType) + ";)V", __args),
                        JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "(L" + global::Android.Runtime.JNIEnv.GetJniName(GetType().DeclaringType) + ";)V", __args);
                    return;
                }

                // This is the plain Notes path. The constructor ID is looked up once, then reused
                // by every later Notes created this way.
                if (id_ctor_Lpelvirel_vusikview_VusikView_ == IntPtr.Zero)
                    id_ctor_Lpelvirel_vusikview_VusikView_ = JNIEnv.GetMethodID(class_ref, "<init>", "(Lpelvirel/vusikview/VusikView;)V");
                // StartCreateInstance allocates the Java object and FinishCreateInstance runs its
                // constructor. Splitting the two lets this peer get its handle before the Java
                // constructor runs, so callbacks made during construction find it.
                SetHandle(
                    global::Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Lpelvirel_vusikview_VusikView_, __args),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Lpelvirel_vusikview_VusikView_, __args);
                // The JValue holds only the raw handle of __self. KeepAlive stops the collector
                // from finalizing that peer before the Java constructor has used it.
                GC.KeepAlive(__self);
            }

            /// <summary>
            /// Cached callback delegate. The static field keeps it reachable for as long as Java
            /// may call it.
            /// </summary>
            static Delegate cb_calculateNextStep;
#pragma warning disable 0169
            /// <summary>
            /// Named in the Register attribute of CalculateNextStep. The runtime looks it up by
            /// that name when a managed subclass overrides the method, and the delegate becomes the
            /// Java-side native body.
            /// </summary>
            static Delegate GetCalculateNextStepHandler()
            {
                if (cb_calculateNextStep == null)
                    cb_calculateNextStep = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_CalculateNextStep);
                return cb_calculateNextStep;
            }

            /// <summary>
            /// Entry point from Java. It finds the managed peer of the Java object without taking
            /// ownership of the caller's reference, then calls the virtual method, so any managed
            /// override runs.
            /// </summary>
            static void n_CalculateNextStep(IntPtr jnienv, IntPtr native__this)
            {
                global::Pelvirel.Vusikview.VusikView.Notes __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView.Notes>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.CalculateNextStep();
            }
#pragma warning restore 0169

            static IntPtr id_calculateNextStep;
            [Register("calculateNextStep", "()V", "GetCalculateNextStepHandler")]
            public virtual void CalculateNextStep()
            {
                if (id_calculateNextStep == IntPtr.Zero)
                    id_calculateNextStep = JNIEnv.GetMethodID(class_ref, "calculateNextStep", "()V");
                // A plain Notes calls the Java method virtually, so Java-side overrides apply. A
                // managed subclass that calls base must reach the Java body directly; otherwise
                // the call would go back through its Java wrapper into the managed override and
                // loop. The nonvirtual branch looks up its method ID on each call.
                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_calculateNextStep);
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "calculateNextStep", "()V"));
            }

            static Delegate cb_fadeAlpha_I;
#pragma warning disable 0169
            /// <summary>
            /// Same callback pattern as CalculateNextStep, with one extra int parameter in the
            /// delegate type to match the Java signature (I)V.
            /// </summary>
            static Delegate GetFadeAlpha_IHandler()
            {
                if (cb_fadeAlpha_I == null)
                    cb_fadeAlpha_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_FadeAlpha_I);
                return cb_fadeAlpha_I;
            }

            /// <summary>
            /// The int argument arrives as a plain value. Only the object handle needs a peer
            /// lookup.
            /// </summary>
            static void n_FadeAlpha_I(IntPtr jnienv, IntPtr native__this, int p0)
            {
                global::Pelvirel.Vusikview.VusikView.Notes __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView.Notes>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.FadeAlpha(p0);
            }
#pragma warning restore 0169

            static IntPtr id_fadeAlpha_I;
            [Register("fadeAlpha", "(I)V", "GetFadeAlpha_IHandler")]
            public virtual unsafe void FadeAlpha(int p0)
            {
                if (id_fadeAlpha_I == IntPtr.Zero)
                    id_fadeAlpha_I = JNIEnv.GetMethodID(class_ref, "fadeAlpha", "(I)V");
                JValue* __args = stackalloc JValue[1];
                // The single int is packed into the argument array as a JNI int, with no
                // conversion beyond that.
                __args[0] = new JValue(p0);
                // Same virtual-or-nonvirtual choice as CalculateNextStep, passing the same
                // argument array in both branches.
                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_fadeAlpha_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "fadeAlpha", "(I)V"), __args);
            }

            /// <summary>
            /// Field IDs belong to the Java class, not to an object, so these statics serve every
            /// Notes instance.
            /// </summary>
            private static IntPtr X_jfieldId;


            private static IntPtr Y_jfieldId;


            private static IntPtr alpha_jfieldId;


            private static IntPtr scale_jfieldId;

            /// <summary>
            /// Separate from the class handles of VusikView and FallNotesState; each nested Java
            /// class is resolved and cached on its own.
            /// </summary>
            internal static IntPtr java_class_handle;
            internal static IntPtr class_ref
            {
                get { return JNIEnv.FindClass("pelvirel/vusikview/VusikView$Notes", ref java_class_handle); }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType
            {
                get { return typeof(VusikView.Notes); }
            }
        }
        #endregion

        /// <summary>
        /// The new modifier hides View's members of the same names, so this class resolves its own
        /// Java class and not View's.
        /// </summary>
        internal new static IntPtr java_class_handle;
        internal new static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("pelvirel/vusikview/VusikView", ref java_class_handle); }
        }
        /// <summary>
        /// Used by the dispatch checks below. A VusikView that is not a managed subclass calls Java
        /// virtually; a subclass goes nonvirtual to this class.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override System.Type ThresholdType
        {
            get { return typeof(VusikView); }
        }

        /// <summary>
        /// The runtime uses this to wrap a VusikView that was created on the Java side.
        /// </summary>
        protected VusikView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
        /// <summary>
        /// Matches the Java constructor that takes a Context, an AttributeSet and an int. The
        /// attribute's empty handler means Java never calls back into C# for it.
        /// </summary>
        [Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
        public unsafe VusikView(Android.Content.Context p0, Android.Util.IAttributeSet p1, int p2)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A set Handle means Java made the object and is activating this peer. Creating
            // another would leave two Java views for one managed object.
            if (Handle != IntPtr.Zero)
                return;

            JValue* __args = stackalloc JValue[3];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            __args[2] = new JValue(p2);
            // A managed subclass has its own Java type. It is created by that type with the same
            // signature, so its own Java constructor runs instead of VusikView's.
            if (GetType() != typeof(VusikView))
            {
                SetHandle(
                    Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args),
                    JniHandleOwnership.TransferLocalRef);
                Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args);
                return;
            }

            if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I == IntPtr.Zero)
                id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I = JNIEnv.GetMethodID(class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V");
            // This is the direct VusikView path, using the cached constructor ID with the two-step
            // create described for Notes.
            SetHandle(
                Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args);
            // p0 and p1 are object peers whose raw handles sit in the argument array, so they are
            // kept alive until the constructor returns. p2 is an int and needs nothing.
            GC.KeepAlive(p0);
            GC.KeepAlive(p1);
        }

        static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
        /// <summary>
        /// Two-argument form. It follows the same steps as the three-argument constructor with its
        /// own cached constructor ID.
        /// </summary>
        [Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public unsafe VusikView(Android.Content.Context p0, Android.Util.IAttributeSet p1)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            JValue* __args = stackalloc JValue[2];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            if (GetType() != typeof(VusikView))
            {
                SetHandle(
                    Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args),
                    JniHandleOwnership.TransferLocalRef);
                Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args);
                return;
            }

            if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
                id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID(class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
            SetHandle(
                Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
            GC.KeepAlive(p0);
            GC.KeepAlive(p1);
        }

        static IntPtr id_ctor_Landroid_content_Context_;
        /// <summary>
        /// One-argument form taking only a Context, with its own cached constructor ID and the same
        /// subclass check.
        /// </summary>
        [Register(".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe VusikView(Android.Content.Context p0)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            JValue* __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);
            if (GetType() != typeof(VusikView))
            {
                SetHandle(
                    Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(Landroid/content/Context;)V", __args),
                    JniHandleOwnership.TransferLocalRef);
                Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "(Landroid/content/Context;)V", __args);
                return;
            }

            if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
                id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID(class_ref, "<init>", "(Landroid/content/Context;)V");
            SetHandle(
                Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Landroid_content_Context_, __args),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Landroid_content_Context_, __args);
            // Keeps the Context peer reachable until the Java constructor has finished with its
            // handle.
            GC.KeepAlive(p0);
        }

        static Delegate cb_initRandom;
#pragma warning disable 0169
        /// <summary>
        /// Handler named in the Register attribute of InitRandom. It is used only when a managed
        /// subclass overrides that method.
        /// </summary>
        static Delegate GetInitRandomHandler()
        {
            if (cb_initRandom == null)
                cb_initRandom = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_InitRandom);
            return cb_initRandom;
        }

        /// <summary>
        /// Java calls this for a managed override. It resolves the view's peer and dispatches
        /// through the virtual InitRandom.
        /// </summary>
        static void n_InitRandom(IntPtr jnienv, IntPtr native__this)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.InitRandom();
        }
#pragma warning restore 0169

        static IntPtr id_initRandom;
        [Register("initRandom", "()V", "GetInitRandomHandler")]
        public virtual void InitRandom()
        {
            if (id_initRandom == IntPtr.Zero)
                id_initRandom = JNIEnv.GetMethodID(class_ref, "initRandom", "()V");
            // Same dispatch rule as in Notes. A VusikView instance calls the Java method
            // virtually; a managed subclass calling base reaches VusikView's Java body
            // nonvirtually.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_initRandom);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "initRandom", "()V"));
        }

        static Delegate cb_pauseNotesFall;
#pragma warning disable 0169
        /// <summary>
        /// Cached handler for PauseNotesFall, built on first request and then reused.
        /// </summary>
        static Delegate GetPauseNotesFallHandler()
        {
            if (cb_pauseNotesFall == null)
                cb_pauseNotesFall = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_PauseNotesFall);
            return cb_pauseNotesFall;
        }

        /// <summary>
        /// Bridges a Java call on a subclass back into the managed PauseNotesFall override.
        /// </summary>
        static void n_PauseNotesFall(IntPtr jnienv, IntPtr native__this)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.PauseNotesFall();
        }
#pragma warning restore 0169

        static IntPtr id_pauseNotesFall;
        [Register("pauseNotesFall", "()V", "GetPauseNotesFallHandler")]
        public virtual void PauseNotesFall()
        {
            if (id_pauseNotesFall == IntPtr.Zero)
                id_pauseNotesFall = JNIEnv.GetMethodID(class_ref, "pauseNotesFall", "()V");
            // Same virtual-or-nonvirtual choice as InitRandom, with no arguments passed.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_pauseNotesFall);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "pauseNotesFall", "()V"));
        }

        static IntPtr id_randInt_II;
        /// <summary>
        /// The method is static, so no dispatch choice is made. The empty handler name means Java
        /// never calls back into C# for it, and a managed class cannot supply its body.
        /// </summary>
        [Register("randInt", "(II)I", "")]
        public static unsafe int RandInt(int p0, int p1)
        {
            if (id_randInt_II == IntPtr.Zero)
                id_randInt_II = JNIEnv.GetStaticMethodID(class_ref, "randInt", "(II)I");
            JValue* __args = stackalloc JValue[2];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            // The two ints go in as JNI ints and the Java int result is returned as it comes back.
            int __ret = JNIEnv.CallStaticIntMethod(class_ref, id_randInt_II, __args);
            return __ret;
        }

        static Delegate cb_resumeNotesFall;
#pragma warning disable 0169
        static Delegate GetResumeNotesFallHandler()
        {
            if (cb_resumeNotesFall == null)
                cb_resumeNotesFall = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_ResumeNotesFall);
            return cb_resumeNotesFall;
        }

        static void n_ResumeNotesFall(IntPtr jnienv, IntPtr native__this)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ResumeNotesFall();
        }
#pragma warning restore 0169

        static IntPtr id_resumeNotesFall;
        [Register("resumeNotesFall", "()V", "GetResumeNotesFallHandler")]
        public virtual void ResumeNotesFall()
        {
            if (id_resumeNotesFall == IntPtr.Zero)
                id_resumeNotesFall = JNIEnv.GetMethodID(class_ref, "resumeNotesFall", "()V");
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_resumeNotesFall);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "resumeNotesFall", "()V"));
        }

        static Delegate cb_setImages_arrayI;
#pragma warning disable 0169
        /// <summary>
        /// The delegate type is a Func because the Java method returns an object, which goes back
        /// to Java as an IntPtr.
        /// </summary>
        static Delegate GetSetImages_arrayIHandler()
        {
            if (cb_setImages_arrayI == null)
                cb_setImages_arrayI = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, IntPtr>)n_SetImages_arrayI);
            return cb_setImages_arrayI;
        }

        static IntPtr n_SetImages_arrayI(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the Java int[] into a new managed array. DoNotTransfer leaves the array
            // reference with the Java caller.
            int[] p0 = (int[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(int));
            // The VusikView the managed override returns is handed back to Java as a new local
            // reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle(__this.SetImages(p0));
            // Writes any changes the managed override made to its copy back into the Java array,
            // so the Java caller sees them. This is skipped when no array was passed.
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_setImages_arrayI;
        [Register("setImages", "([I)Lpelvirel/vusikview/VusikView;", "GetSetImages_arrayIHandler")]
        public virtual unsafe global::Pelvirel.Vusikview.VusikView SetImages(int[] p0)
        {
            if (id_setImages_arrayI == IntPtr.Zero)
                id_setImages_arrayI = JNIEnv.GetMethodID(class_ref, "setImages", "([I)Lpelvirel/vusikview/VusikView;");
            // NewArray copies p0 into a fresh Java int[], so the Java method works on that copy,
            // not on the managed array.
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_p0);
                global::Pelvirel.Vusikview.VusikView __ret;
                // Both branches take ownership of the returned local reference through
                // TransferLocalRef.
                if (GetType() == ThresholdType)
                    __ret = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(JNIEnv.CallObjectMethod(Handle, id_setImages_arrayI, __args), JniHandleOwnership.TransferLocalRef);
                else
                    __ret = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setImages", "([I)Lpelvirel/vusikview/VusikView;"), __args), JniHandleOwnership.TransferLocalRef);
                return __ret;
            }
            finally
            {
                // The finally block runs even when the Java call throws. It copies the Java
                // array's contents back into p0, so changes made by Java show in the caller's
                // array, then frees the local reference. Both steps run only for a non-null p0.
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
                // Keeps p0 reachable until the copy-back has finished.
                GC.KeepAlive(p0);
            }
        }

        static Delegate cb_start;
#pragma warning disable 0169
        static Delegate GetStartHandler()
        {
            if (cb_start == null)
                cb_start = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_Start);
            return cb_start;
        }

        /// <summary>
        /// The managed Start result is turned into a local JNI handle, which is what Java expects
        /// as the return value of the native method.
        /// </summary>
        static IntPtr n_Start(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Start());
        }
#pragma warning restore 0169

        static IntPtr id_start;
        [Register("start", "()Lpelvirel/vusikview/VusikView;", "GetStartHandler")]
        public virtual global::Pelvirel.Vusikview.VusikView Start()
        {
            if (id_start == IntPtr.Zero)
                id_start = JNIEnv.GetMethodID(class_ref, "start", "()Lpelvirel/vusikview/VusikView;");
            if (GetType() == ThresholdType)
                return global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(JNIEnv.CallObjectMethod(Handle, id_start), JniHandleOwnership.TransferLocalRef);
            else
                return global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "start", "()Lpelvirel/vusikview/VusikView;")), JniHandleOwnership.TransferLocalRef);
        }

        static Delegate cb_startNotesFall;
#pragma warning disable 0169
        /// <summary>
        /// Cached handler for StartNotesFall, used only when a managed subclass overrides it.
        /// </summary>
        static Delegate GetStartNotesFallHandler()
        {
            if (cb_startNotesFall == null)
                cb_startNotesFall = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_StartNotesFall);
            return cb_startNotesFall;
        }

        static void n_StartNotesFall(IntPtr jnienv, IntPtr native__this)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.StartNotesFall();
        }
#pragma warning restore 0169

        static IntPtr id_startNotesFall;
        [Register("startNotesFall", "()V", "GetStartNotesFallHandler")]
        public virtual void StartNotesFall()
        {
            if (id_startNotesFall == IntPtr.Zero)
                id_startNotesFall = JNIEnv.GetMethodID(class_ref, "startNotesFall", "()V");
            // Same dispatch rule as the other void methods. Only the cached ID is reused; the
            // nonvirtual path looks its ID up again.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_startNotesFall);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "startNotesFall", "()V"));
        }

        static Delegate cb_stopNotesFall;
#pragma warning disable 0169
        /// <summary>
        /// Cached handler for StopNotesFall, built on first request.
        /// </summary>
        static Delegate GetStopNotesFallHandler()
        {
            if (cb_stopNotesFall == null)
                cb_stopNotesFall = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_StopNotesFall);
            return cb_stopNotesFall;
        }

        /// <summary>
        /// Bridges a Java call back into the managed StopNotesFall override, looking up the peer
        /// without taking the reference.
        /// </summary>
        static void n_StopNotesFall(IntPtr jnienv, IntPtr native__this)
        {
            global::Pelvirel.Vusikview.VusikView __this = global::Java.Lang.Object.GetObject<global::Pelvirel.Vusikview.VusikView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.StopNotesFall();
        }
#pragma warning restore 0169

        static IntPtr id_stopNotesFall;
        [Register("stopNotesFall", "()V", "GetStopNotesFallHandler")]
        public virtual void StopNotesFall()
        {
            if (id_stopNotesFall == IntPtr.Zero)
                id_stopNotesFall = JNIEnv.GetMethodID(class_ref, "stopNotesFall", "()V");
            // Same virtual-or-nonvirtual choice as StartNotesFall, with no arguments.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_stopNotesFall);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "stopNotesFall", "()V"));
        }
    }
}
