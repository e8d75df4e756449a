/*
 * Display data for badges: a titled, colored count, and a container with a left and a right titled
 * group plus a text for when there are no badges.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace AppLibrary.Model
{
    public class Badge
    {
        public string Title;
        public Color Color;
        public int Count { get; set; }
    }

    public class BadgeContainer
    {
        public string NoBadgesText { get; set; }
        public string LeftTitle { get; set; }
        public List<Badge> LeftBadges { get; set; }
        public string RightTitle { get; set; }
        public List<Badge> RightBadges { get; set; }
    }
}
