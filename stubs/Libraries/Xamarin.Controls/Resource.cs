// Stand-in for Xamarin.Controls.SignaturePad: its resource ids, which the app's Resource.UpdateIdValues sets to the
// app's own values (the stand-in builds its views in code and reads none of them).
namespace Xamarin.Controls
{
    /// <summary>
    /// Every int id here starts at 0, unlike the library's generated Resource class, which gives
    /// each one a value.
    /// </summary>
    public class Resource
    {
        public class Attribute
        {
            public static int captionText, captionTextColor, captionTextSize, clearLabelText, clearLabelTextColor, clearLabelTextSize, signatureLineColor,
                signatureLineSpacing, signatureLineWidth, signaturePromptText, signaturePromptTextColor, signaturePromptTextSize, strokeColor, strokeWidth;
        }

        public class Color { public static int signature_pad_dark_color, signature_pad_light_color; }

        public class Dimension { public static int signature_pad_font_size, signature_pad_line_thickness, signature_pad_narrow_spacing, signature_pad_wide_spacing; }

        public class Drawable { public static int signature_pad_background; }

        public class Id { public static int background_image, caption, clear_label, signature_canvas, signature_line, signature_prompt; }

        public class Layout { public static int signature_pad_layout; }

        public class String { public static int signature_pad_caption_text, signature_pad_clear_label_text, signature_pad_prompt_text; }

        public class Styleable
        {
            /// <summary>
            /// This is null in this stub; the generated class fills this array with the library's
            /// attribute ids.
            /// </summary>
            public static int[] SignaturePadView;
            public static int SignaturePadView_captionText, SignaturePadView_captionTextColor, SignaturePadView_captionTextSize, SignaturePadView_clearLabelText,
                SignaturePadView_clearLabelTextColor, SignaturePadView_clearLabelTextSize, SignaturePadView_signatureLineColor, SignaturePadView_signatureLineSpacing,
                SignaturePadView_signatureLineWidth, SignaturePadView_signaturePromptText, SignaturePadView_signaturePromptTextColor,
                SignaturePadView_signaturePromptTextSize, SignaturePadView_strokeColor, SignaturePadView_strokeWidth;
        }
    }
}
