/*
 * Converts the save-mode enum to and from stored strings and keeps the current standard mode in a
 * static property. ReloadStandardSaveMode reads the string under SAVE_MODE_KEY from
 * SettingsManager and maps "local" and "server" to their modes; anything else, including a missing
 * value, becomes BothOptions. ConvertToString writes the same three strings, so the two stay
 * symmetric.
 */
namespace AppLibrary
{
    public static class SettingsEnumExtension
    {
        public static string ConvertToString(this SettingsValues.SaveMode value)
        {
            switch (value)
            {
                case SettingsValues.SaveMode.AlwaysLocal:
                    return "local";
                case SettingsValues.SaveMode.AlwaysServer:
                    return "server";
                case SettingsValues.SaveMode.BothOptions:
                // Every alias of BothOptions shares value 0, so all of them, and any undefined
                // number, convert to "both".
                default: 
                    return "both";
            }
        }
    }
    public class SettingsValues
    {
        public static string SAVE_MODE_KEY = "standard_save_mode";
        public static async System.Threading.Tasks.Task ReloadStandardSaveMode()
        {
            var savemode = await AppLibrary.Database.SettingsManager.Current.GetValueForKey<string>(SAVE_MODE_KEY);

            switch (savemode)
            {
                case "local":
                    SettingsValues.StandardSaveMode = SaveMode.AlwaysLocal;
                    break;
                case "server":
                    SettingsValues.StandardSaveMode = SaveMode.AlwaysServer;
                    break;
                case "both":
                default:
                    SettingsValues.StandardSaveMode = SaveMode.BothOptions;
                    break;
            }
        }

        public enum SaveMode
        {
            BothOptions = 0,
            AlwaysLocal = 1,
            AlwaysServer = 2,
            /// <summary>
            /// These aliases all equal BothOptions, so they cannot be told apart at run time.
            /// </summary>
            AlwaysAsk = BothOptions,
            Standard = BothOptions,
            ShowOnSave = BothOptions,
            AskSaveMode = BothOptions,
        }

        /// <summary>
        /// Only ReloadStandardSaveMode sets it; until then it holds BothOptions, the value 0.
        /// </summary>
        public static SaveMode StandardSaveMode { get; private set; }
    }
}
