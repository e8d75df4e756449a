// Stand-in for the Android platform: Android.Text, Android.Text.Method and Android.Text.Style (spans are kept, not drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, NumberFlagDecimal = 0x2000, NumberFlagSigned = 0x1000,
        TextFlagCapSentences = 0x4000, TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000, TextVariationPassword = 0x80,
        TextVariationEmailAddress = 0x20, TextVariationVisiblePassword = 0x90,
    }

    public enum SpanTypes { ExclusiveExclusive = 33, InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveInclusive = 34 }

    public class Layout : Java.Lang.Object
    {
        readonly string text;

        internal Layout(string text) { this.text = text ?? ""; }

        /// <summary>
        /// Counts only newline-separated lines with no wrapping to a width, unlike Android's
        /// Layout.
        /// </summary>
        public int LineCount => text.Split('\n').Length;

        /// <summary>
        /// Always 0 in this stub, unlike Android, which reports how many characters an ellipsis
        /// hid.
        /// </summary>
        public int GetEllipsisCount(int line) => 0;
    }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        internal readonly List<(object Span, int Start, int End)> Spans = new List<(object, int, int)>();

        public SpannableString(string source) { text = source ?? ""; }

        public int Length() => text.Length;

        /// <summary>
        /// Flags are ignored and bounds are not checked, unlike Android, which throws
        /// IndexOutOfBoundsException for a range outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));

        public override string ToString() => text;

        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

        public int Length() => text.Length;

        public override string ToString() => text.ToString();

        public IEnumerator<char> GetEnumerator() => text.ToString().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

}

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color.ToArgb(); }

        public int ForegroundColor { get; }
    }

    public class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }

        public TypefaceStyle Style { get; }
    }

    public class RelativeSizeSpan : Java.Lang.Object
    {
        public RelativeSizeSpan(float proportion) { SizeChange = proportion; }

        public float SizeChange { get; }
    }
}
