/*
 * Maps a user's color theme to a palette of hex strings and exposes the logged-in user's colors as
 * Android colors. Each property reads LoginHelper.Current.User on every access, so results follow
 * login and logout without caching. With a user, the hex from GetForTheme is parsed; with none,
 * the color comes from the app's resources instead.
 */
using AppLibrary.Model;
using Android.Graphics;
using Android.App;

namespace AppLibrary
{
    using Resource = ixdaNix.Resource;
    public class ColorThemeConstants
    {
        /// <summary>
        /// Any theme other than TALBEVIA, including Standard, falls back to the green palette.
        /// </summary>
        public static ColorThemeData GetForTheme(ColorTheme theme)
        {
            switch(theme)
            {
                case ColorTheme.TALBEVIA:
                    // A new object is built on every call, so callers may change it without
                    // affecting later results.
                    return new ColorThemeData()
                    {
                        MainColor = "#7B242E", // Dark Red
                        MenuTextColor = "#FFFFFF", // White
                        DarkerColor = "#620B15" // Darker Dark Red
                    };
                default:
                    return new ColorThemeData()
                    {
                        MainColor = "#91BE3E", // Green
                        MenuTextColor = "#91BE3E", // Green
                        DarkerColor = "#80B000" // Darker green
                    };
            }
        }

        public static AppLibrary.Model.ColorTheme Theme
        {
            get
            {
                if(LoginHelper.Current.User != null)
                {
                    return LoginHelper.Current.User.ColorTheme;
                }
                return ColorTheme.Standard;
            }
        }

        /// <summary>
        /// True for any logged-in user, including one whose theme is Standard.
        /// </summary>
        public static bool HasColorTheme
        {
            get
            {
                return LoginHelper.Current.User != null;
            }
        }

        public static Android.Graphics.Color MainColor
        {
            get
            {
                // A logged-in Standard user gets the green "#91BE3E" from the default branch, not
                // the main_color resource.
                if (LoginHelper.Current.User != null)
                {
                    return Android.Graphics.Color.ParseColor(GetForTheme(LoginHelper.Current.User.ColorTheme).MainColor);
                }
                return Application.Context.Resources.GetColor(Resource.Color.main_color);
            }
        }

        public static Android.Graphics.Color DarkerColor
        {
            get
            {
                if (LoginHelper.Current.User != null)
                {
                    // Same pattern as MainColor: TALBEVIA gives "#620B15", and any other theme
                    // gives "#80B000".
                    return Android.Graphics.Color.ParseColor(GetForTheme(LoginHelper.Current.User.ColorTheme).DarkerColor);
                }
                return Application.Context.Resources.GetColor(Resource.Color.main_color_darker);
            }
        }

        public static Android.Graphics.Color MenuTextColor
        {
            get
            {
                if (LoginHelper.Current.User != null)
                {
                    // For TALBEVIA this is white "#FFFFFF"; other themes use the same green as
                    // MainColor.
                    return Android.Graphics.Color.ParseColor(GetForTheme(LoginHelper.Current.User.ColorTheme).MenuTextColor);
                }
                return Application.Context.Resources.GetColor(Resource.Color.menu_background_color);
            }
        }
    }
}
