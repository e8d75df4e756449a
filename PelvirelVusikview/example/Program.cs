// Example: creates the bound VusikView on the Android stand-in, calls its methods and prints the Java side's state
// (the view's FallNotesState field, read over JNI) after each call.
using System;
using Android.Runtime;
using Pelvirel.Vusikview;

namespace VusikExample
{
    class Program
    {
        /// <summary>
        /// The field IDs are looked up once in Main and reused by every Print call, so Main must
        /// set them before the first Print. viewClass is passed to FindClass by reference.
        /// </summary>
        static IntPtr viewClass, stateField, imagesField;

        /// <summary>
        /// Reads the Java fields straight off the view's handle rather than through bound members.
        /// Each local reference that comes back is handed over with TransferLocalRef. A null images
        /// array prints as empty brackets.
        /// </summary>
        static void Print(string call, VusikView view)
        {
            var state = Java.Lang.Object.GetObject<VusikView.FallNotesState>(JNIEnv.GetObjectField(view.Handle, stateField), JniHandleOwnership.TransferLocalRef);
            var images = (int[])JNIEnv.GetArray(JNIEnv.GetObjectField(view.Handle, imagesField), JniHandleOwnership.TransferLocalRef, typeof(int));
            Console.WriteLine("{0,-22} state={1}{2} images=[{3}]", call, state, state == VusikView.FallNotesState.Running ? " (running)" : "",
                images == null ? "" : string.Join(",", images));
        }

        static void Main()
        {
            Console.WriteLine("FallNotesState: {0} {1} {2} {3}", VusikView.FallNotesState.Start, VusikView.FallNotesState.Running,
                VusikView.FallNotesState.Pause, VusikView.FallNotesState.Stop);
            var cls = JNIEnv.FindClass("pelvirel/vusikview/VusikView", ref viewClass);
            stateField = JNIEnv.GetFieldID(cls, "state", "Lpelvirel/vusikview/VusikView$FallNotesState;");
            imagesField = JNIEnv.GetFieldID(cls, "images", "[I");

            var view = new VusikView(new Android.App.Application());
            Print("new VusikView", view);
            // SetImages hands back its receiver, so this comparison prints True when call chaining
            // works.
            Console.WriteLine("SetImages returns the same view: {0}", view.SetImages(new[] { 2130837504, 2130837505 }) == view);
            Print("SetImages", view);
            view.Start();
            Print("Start", view);
            view.StartNotesFall();
            Print("StartNotesFall", view);
            view.PauseNotesFall();
            Print("PauseNotesFall", view);
            view.ResumeNotesFall();
            Print("ResumeNotesFall", view);
            view.StopNotesFall();
            Print("StopNotesFall", view);
            Console.WriteLine("RandInt(1, 6) = {0}", VusikView.RandInt(1, 6));
        }
    }
}
