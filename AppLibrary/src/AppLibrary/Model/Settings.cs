/*
 * App settings chosen by the user. Equals compares all five serialized settings by value, and
 * SaveModeAsString is a display string derived from SaveMode and kept out of JSON.
 */
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public class Settings
    {
        public bool ShowAddressInOverview { get; set; }
        public bool UseEmbeddedCamera { get; set; }
        public PhotoSizes PhotoSize { get; set; }
        public AppLanguages Language { get; set; }
        public SettingsValues.SaveMode SaveMode { get; set; }
        
        [JsonIgnore]
        public string SaveModeAsString => SaveMode.ConvertToString();

        /// <summary>
        /// Numbering starts at 1, so Small is 1 and Large is 3, and 0 matches no member.
        /// </summary>
        public enum PhotoSizes
        {
            Small = 1,
            Medium,
            Large
        }

        public enum AppLanguages
        {
            Danish = 1,
            English,
            PhoneLanguage,
        }

        public override bool Equals(object obj)
        {
            if (obj is Settings other)
            {
                return this.ShowAddressInOverview == other.ShowAddressInOverview &&
                       this.UseEmbeddedCamera == other.UseEmbeddedCamera &&
                       this.PhotoSize == other.PhotoSize &&
                       this.Language == other.Language &&
                       this.SaveMode == other.SaveMode;
            }

            // Null or any other type falls back to reference equality, which gives false.
            return base.Equals(obj);
        }
    }
}
