#pragma warning disable 1591

namespace ixdaNix {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::Xamarin.Controls.Resource.Attribute.captionText = global::ixdaNix.Resource.Attribute.captionText;
			global::Xamarin.Controls.Resource.Attribute.captionTextColor = global::ixdaNix.Resource.Attribute.captionTextColor;
			global::Xamarin.Controls.Resource.Attribute.captionTextSize = global::ixdaNix.Resource.Attribute.captionTextSize;
			global::Xamarin.Controls.Resource.Attribute.clearLabelText = global::ixdaNix.Resource.Attribute.clearLabelText;
			global::Xamarin.Controls.Resource.Attribute.clearLabelTextColor = global::ixdaNix.Resource.Attribute.clearLabelTextColor;
			global::Xamarin.Controls.Resource.Attribute.clearLabelTextSize = global::ixdaNix.Resource.Attribute.clearLabelTextSize;
			global::Xamarin.Controls.Resource.Attribute.signatureLineColor = global::ixdaNix.Resource.Attribute.signatureLineColor;
			global::Xamarin.Controls.Resource.Attribute.signatureLineSpacing = global::ixdaNix.Resource.Attribute.signatureLineSpacing;
			global::Xamarin.Controls.Resource.Attribute.signatureLineWidth = global::ixdaNix.Resource.Attribute.signatureLineWidth;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptText = global::ixdaNix.Resource.Attribute.signaturePromptText;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptTextColor = global::ixdaNix.Resource.Attribute.signaturePromptTextColor;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptTextSize = global::ixdaNix.Resource.Attribute.signaturePromptTextSize;
			global::Xamarin.Controls.Resource.Attribute.strokeColor = global::ixdaNix.Resource.Attribute.strokeColor;
			global::Xamarin.Controls.Resource.Attribute.strokeWidth = global::ixdaNix.Resource.Attribute.strokeWidth;
			global::Xamarin.Controls.Resource.Color.signature_pad_dark_color = global::ixdaNix.Resource.Color.signature_pad_dark_color;
			global::Xamarin.Controls.Resource.Color.signature_pad_light_color = global::ixdaNix.Resource.Color.signature_pad_light_color;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_font_size = global::ixdaNix.Resource.Dimension.signature_pad_font_size;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_line_thickness = global::ixdaNix.Resource.Dimension.signature_pad_line_thickness;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_narrow_spacing = global::ixdaNix.Resource.Dimension.signature_pad_narrow_spacing;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_wide_spacing = global::ixdaNix.Resource.Dimension.signature_pad_wide_spacing;
			global::Xamarin.Controls.Resource.Drawable.signature_pad_background = global::ixdaNix.Resource.Drawable.signature_pad_background;
			global::Xamarin.Controls.Resource.Id.background_image = global::ixdaNix.Resource.Id.background_image;
			global::Xamarin.Controls.Resource.Id.caption = global::ixdaNix.Resource.Id.caption;
			global::Xamarin.Controls.Resource.Id.clear_label = global::ixdaNix.Resource.Id.clear_label;
			global::Xamarin.Controls.Resource.Id.signature_canvas = global::ixdaNix.Resource.Id.signature_canvas;
			global::Xamarin.Controls.Resource.Id.signature_line = global::ixdaNix.Resource.Id.signature_line;
			global::Xamarin.Controls.Resource.Id.signature_prompt = global::ixdaNix.Resource.Id.signature_prompt;
			global::Xamarin.Controls.Resource.Layout.signature_pad_layout = global::ixdaNix.Resource.Layout.signature_pad_layout;
			global::Xamarin.Controls.Resource.String.signature_pad_caption_text = global::ixdaNix.Resource.String.signature_pad_caption_text;
			global::Xamarin.Controls.Resource.String.signature_pad_clear_label_text = global::ixdaNix.Resource.String.signature_pad_clear_label_text;
			global::Xamarin.Controls.Resource.String.signature_pad_prompt_text = global::ixdaNix.Resource.String.signature_pad_prompt_text;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView = global::ixdaNix.Resource.Styleable.SignaturePadView;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionText = global::ixdaNix.Resource.Styleable.SignaturePadView_captionText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionTextColor = global::ixdaNix.Resource.Styleable.SignaturePadView_captionTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionTextSize = global::ixdaNix.Resource.Styleable.SignaturePadView_captionTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelText = global::ixdaNix.Resource.Styleable.SignaturePadView_clearLabelText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelTextColor = global::ixdaNix.Resource.Styleable.SignaturePadView_clearLabelTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelTextSize = global::ixdaNix.Resource.Styleable.SignaturePadView_clearLabelTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineColor = global::ixdaNix.Resource.Styleable.SignaturePadView_signatureLineColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineSpacing = global::ixdaNix.Resource.Styleable.SignaturePadView_signatureLineSpacing;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineWidth = global::ixdaNix.Resource.Styleable.SignaturePadView_signatureLineWidth;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptText = global::ixdaNix.Resource.Styleable.SignaturePadView_signaturePromptText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptTextColor = global::ixdaNix.Resource.Styleable.SignaturePadView_signaturePromptTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptTextSize = global::ixdaNix.Resource.Styleable.SignaturePadView_signaturePromptTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_strokeColor = global::ixdaNix.Resource.Styleable.SignaturePadView_strokeColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_strokeWidth = global::ixdaNix.Resource.Styleable.SignaturePadView_strokeWidth;
			global::XamDroid.ExpandableRecyclerView.Resource.Attribute.layoutManager = global::ixdaNix.Resource.Attribute.layoutManager;
			global::XamDroid.ExpandableRecyclerView.Resource.Attribute.reverseLayout = global::ixdaNix.Resource.Attribute.reverseLayout;
			global::XamDroid.ExpandableRecyclerView.Resource.Attribute.spanCount = global::ixdaNix.Resource.Attribute.spanCount;
			global::XamDroid.ExpandableRecyclerView.Resource.Attribute.stackFromEnd = global::ixdaNix.Resource.Attribute.stackFromEnd;
			global::XamDroid.ExpandableRecyclerView.Resource.Dimension.item_touch_helper_max_drag_scroll_per_frame = global::ixdaNix.Resource.Dimension.item_touch_helper_max_drag_scroll_per_frame;
			global::XamDroid.ExpandableRecyclerView.Resource.Dimension.item_touch_helper_swipe_escape_max_velocity = global::ixdaNix.Resource.Dimension.item_touch_helper_swipe_escape_max_velocity;
			global::XamDroid.ExpandableRecyclerView.Resource.Dimension.item_touch_helper_swipe_escape_velocity = global::ixdaNix.Resource.Dimension.item_touch_helper_swipe_escape_velocity;
			global::XamDroid.ExpandableRecyclerView.Resource.Id.item_touch_helper_previous_elevation = global::ixdaNix.Resource.Id.item_touch_helper_previous_elevation;
			global::XamDroid.ExpandableRecyclerView.Resource.String.library_name = global::ixdaNix.Resource.String.library_name;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView = global::ixdaNix.Resource.Styleable.RecyclerView;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView_android_orientation = global::ixdaNix.Resource.Styleable.RecyclerView_android_orientation;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView_layoutManager = global::ixdaNix.Resource.Styleable.RecyclerView_layoutManager;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView_reverseLayout = global::ixdaNix.Resource.Styleable.RecyclerView_reverseLayout;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView_spanCount = global::ixdaNix.Resource.Styleable.RecyclerView_spanCount;
			global::XamDroid.ExpandableRecyclerView.Resource.Styleable.RecyclerView_stackFromEnd = global::ixdaNix.Resource.Styleable.RecyclerView_stackFromEnd;
		}
		
		public partial class Animation {
			public const int SlideInLeft = 2130968598;
			public const int SlideInRight = 2130968599;
			public const int SlideOutLeft = 2130968600;
			public const int SlideOutRight = 2130968601;
			public const int enter = 2130968602;
			public const int exit = 2130968603;
			public const int slide_in_left = 2130968604;
			public const int slide_out_right = 2130968605;
			
			// aapt resource value: 0x7f040000
			public const int abc_fade_in = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int abc_fade_out = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int abc_grow_fade_in_from_bottom = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int abc_popup_enter = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int abc_popup_exit = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int abc_shrink_fade_out_from_bottom = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int abc_slide_in_bottom = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int abc_slide_in_top = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int abc_slide_out_bottom = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int abc_slide_out_top = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int abc_tooltip_enter = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int abc_tooltip_exit = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int design_bottom_sheet_slide_in = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int design_bottom_sheet_slide_out = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int design_snackbar_in = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int design_snackbar_out = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int fab_scale_down = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int fab_scale_up = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int fab_slide_in_from_left = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int fab_slide_in_from_right = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int fab_slide_out_to_left = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int fab_slide_out_to_right = 2130968597;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public class Animator {
			
			// aapt resource value: 0x7f050000
			public const int design_appbar_state_list_animator = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int design_fab_hide_motion_spec = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int design_fab_show_motion_spec = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int mtrl_btn_state_list_anim = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int mtrl_btn_unelevated_state_list_anim = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int mtrl_chip_state_list_anim = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int mtrl_fab_hide_motion_spec = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int mtrl_fab_show_motion_spec = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int mtrl_fab_transformation_sheet_collapse_spec = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int mtrl_fab_transformation_sheet_expand_spec = 2131034121;
			
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator() {
			}
		}
	}
}
#pragma warning restore 1591
