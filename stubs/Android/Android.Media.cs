// Stand-in for the Android platform: Android.Media, Android.Nfc, Android.Provider and Android.Database. Nothing plays or
// records (a recorder leaves an empty output file); the host reads an NFC tag into the foreground activity with NfcAdapter.Scan.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream { Ring = 2, Music = 3, Notification = 5 }

    public enum AudioSource { Mic = 1 }

    public enum OutputFormat { ThreeGpp = 1 }

    public enum AudioEncoder { AmrNb = 1 }

    public class MediaPlayer : Java.Lang.Object
    {
        IOnCompletionListener completion;

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer();

        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }

        public void SetVolume(float leftVolume, float rightVolume) { }

        public void SetAudioStreamType(Stream streamtype) { }
        public void SetOnCompletionListener(IOnCompletionListener listener) => completion = listener;
        public void SetDataSource(Java.IO.FileDescriptor fd) { }
        public void Reset() { }
        public void Prepare() { }
        public void Start() { IsPlaying = true; }
        public void Stop() { IsPlaying = false; }
        public void Release() { IsPlaying = false; }

        public interface IOnCompletionListener : IJavaObject
        {
            void OnCompletion(MediaPlayer mp);
        }
    }

    public class MediaRecorder : Java.Lang.Object
    {
        string output;

        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetOutputFile(string path) => output = path;
        public void SetMaxDuration(int maxDurationMs) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void Prepare() { }
        // The host has no microphone: the recording is one second of silence (AMR-NB "no data" frames).
        public void Start() { if (output != null) File.WriteAllBytes(output, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(System.Text.Encoding.ASCII.GetBytes("#!AMR\n"), System.Linq.Enumerable.Repeat((byte)0x7C, 50)))); }
        public void Stop() { }
        public void Release() { }
    }

    public class AudioManager : Java.Lang.Object
    {
        public int GetStreamVolume(Stream streamType) => 0;

        public RingerMode RingerMode => RingerMode.Normal;
    }

    public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }

    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/notification_sound");
    }

    public static class MediaScannerConnection
    {
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback) { }

        public interface IOnScanCompletedListener : IJavaObject
        {
        }
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public const string TagDatetime = "DateTime";

        readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        public ExifInterface(string filename) { }

        public string GetAttribute(string tag) => tags.TryGetValue(tag, out var v) ? v : null;

        public int GetAttributeInt(string tag, int defaultValue) => int.TryParse(GetAttribute(tag), out var v) ? v : defaultValue;
    }
}

namespace Android.Nfc
{
    public sealed class NfcAdapter : Java.Lang.Object
    {
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";

        static readonly NfcAdapter adapter = new NfcAdapter();
        App.Activity dispatchTo;
        App.PendingIntent dispatchIntent;

        public bool IsEnabled => true;

        public static NfcAdapter GetDefaultAdapter(Context context) => adapter;

        public void EnableForegroundDispatch(App.Activity activity, App.PendingIntent intent, IntentFilter[] filters, string[][] techLists) { dispatchTo = activity; dispatchIntent = intent; }

        public void DisableForegroundDispatch(App.Activity activity) { if (dispatchTo == activity) dispatchTo = null; }

        public static bool Scan(string text)
        {
            var target = adapter.dispatchTo;
            if (target == null || target.IsDestroyed) return false;
            var intent = new Intent(adapter.dispatchIntent?.Intent ?? new Intent()).SetAction(ActionTagDiscovered);
            intent.PutExtra(ExtraNdefMessages, new OS.IParcelable[] { new NdefMessage(new[] { NdefRecord.CreateTextRecord("en", text) }) });
            target.DeliverNewIntent(intent);
            return true;
        }
    }

    public sealed class NdefMessage : Java.Lang.Object, OS.IParcelable
    {
        readonly NdefRecord[] records;

        public NdefMessage(NdefRecord[] records) { this.records = records; }

        public NdefRecord[] GetRecords() => records;
    }

    public sealed class NdefRecord : Java.Lang.Object
    {
        readonly byte[] payload;

        NdefRecord(byte[] payload) { this.payload = payload; }

        public static NdefRecord CreateTextRecord(string languageCode, string text)
        {
            var lang = System.Text.Encoding.ASCII.GetBytes(languageCode);
            var body = System.Text.Encoding.UTF8.GetBytes(text);
            var payload = new byte[1 + lang.Length + body.Length];
            payload[0] = (byte)lang.Length;
            Array.Copy(lang, 0, payload, 1, lang.Length);
            Array.Copy(body, 0, payload, 1 + lang.Length, body.Length);
            return new NdefRecord(payload);
        }

        public byte[] GetPayload() => payload;
    }
}

namespace Android.Provider
{
    public static class DocumentsContract
    {
        public static string GetDocumentId(Net.Uri documentUri) => documentUri.LastPathSegment;
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                }
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }
}
