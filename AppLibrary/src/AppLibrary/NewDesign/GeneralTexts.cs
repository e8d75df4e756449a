/*
 * Gives the app's user-facing strings as static read-only properties, so views can read them
 * without handling lookup keys themselves. Most properties call TextManager.Current.Get with a
 * group string and a key string on every read, and nothing is cached. A change to
 * TextManager.Current therefore shows up on the next read without any reset here. A few properties
 * strip colons from the fetched text. Four properties return fixed Danish literals that never go
 * through TextManager.
 */
using AppLibrary.Localization;

namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Has no instance members, so creating an instance gives nothing; callers use the static
    /// properties directly.
    /// </summary>
    public class GeneralTexts
    {
        /// <summary>
        /// An expression-bodied getter runs the lookup each time it is read, so the value follows
        /// the current TextManager.Current at that moment.
        /// </summary>
        public static string TextCreate => TextManager.Current.Get("App.General", "Create");
        public static string TextEdit => TextManager.Current.Get("App.General", "Edit");
        public static string TextSave => TextManager.Current.Get("App.General", "Save");
        /// <summary>
        /// Reads from the App.Scheme group rather than App.General, so its wording is kept apart
        /// from the plain save label.
        /// </summary>
        public static string TextSaveResponse => TextManager.Current.Get("App.Scheme", "SaveResponse");
        public static string TextSaveAndNew => TextManager.Current.Get("App.General", "SaveAndNew");
        /// <summary>
        /// Borrowed from the App.TaskComment group; changing that group's entry also changes every
        /// screen using this property.
        /// </summary>
        public static string TextSaveDraft => TextManager.Current.Get("App.TaskComment", "SaveDraft");

        /// <summary>
        /// Replace removes every colon in the fetched text, not only a trailing one: "Error:"
        /// becomes "Error", and "A:B" becomes "AB".
        /// </summary>
        public static string TextError => TextManager.Current.Get("App.General", "Error").Replace(":", "");
        public static string TextYes => TextManager.Current.Get("App.General", "Yes");
        public static string TextNo => TextManager.Current.Get("App.General", "No");
        public static string TextDelete => TextManager.Current.Get("App.General", "Delete");
        public static string TextCancel => TextManager.Current.Get("App.General", "Cancel");
        public static string TextAbort => TextManager.Current.Get("App.General", "Abort");
        public static string TextNext => TextManager.Current.Get("App.General", "Next");
        public static string TextSkip => TextManager.Current.Get("App.General", "Skip");
        public static string TextInfo => TextManager.Current.Get("App.General", "Info");
        public static string TextOk => TextManager.Current.Get("App.General", "Ok");
        public static string TextSaveLocally => TextManager.Current.Get("App.General", "SaveLocal");
        public static string TextSaveOnServer => TextManager.Current.Get("App.General", "SaveOnServer");
        public static string TextChooseAction => TextManager.Current.Get("App.General", "ChooseAction");
        public static string TextUploadToServer => TextManager.Current.Get("App.General", "UploadToServer");

        public static string TextCreated => TextManager.Current.Get("App.General", "Created");
        public static string TextNowCreating => TextManager.Current.Get("App.General", "YouAreNowCreatingA");
        public static string TextExit => TextManager.Current.Get("App.General", "End");
        public static string TextSyncResponsesNow => TextManager.Current.Get("App.General", "SynchronizeNow");
        /// <summary>
        /// Comes from the App.Alerts group, unlike the other progress texts such as Uploading and
        /// Downloading, which use App.General.
        /// </summary>
        public static string TextPleaseWait => TextManager.Current.Get("App.Alerts", "PleaseWait");

        /// <summary>
        /// Its key lives in App.ShowDocument, so the text comes from that screen's entries.
        /// </summary>
        public static string TextNoApp => TextManager.Current.Get("App.ShowDocument", "NoApp");

        public static string TextDownload => TextManager.Current.Get("App.General", "Download");
        public static string TextDownloading => TextManager.Current.Get("App.General", "Downloading");
        /// <summary>
        /// Taken from the App.TimeReg group; any change to the time registration entry shows up
        /// here as well.
        /// </summary>
        public static string TextLocal => TextManager.Current.Get("App.TimeReg", "Local");
        /// <summary>
        /// Taken from the App.Inspection group, so it shares its wording with that area.
        /// </summary>
        public static string TextBy => TextManager.Current.Get("App.Inspection", "By");

        public static string TextWarning => TextManager.Current.Get("App.General", "Warning");
        public static string TextRemove => TextManager.Current.Get("App.General", "Remove");

        public static string TextAlertNoSchemesMissingLicense => TextManager.Current.Get("App.Alerts", "AlertNoSchemesMissingLicense");

        /// <summary>
        /// Reuses the App.SchemeQuestion button keys, so the label matches those question buttons.
        /// </summary>
        public static string TextChooseTime => TextManager.Current.Get("App.SchemeQuestion", "BtnChooseTime");
        public static string TextChooseDate => TextManager.Current.Get("App.SchemeQuestion", "BtnChooseDate");
        public static string TextDocumentation => TextManager.Current.Get("App.General", "Documentation");

        public static string TextScheme => TextManager.Current.Get("App.General", "Scheme");
        public static string TextTask => TextManager.Current.Get("App.General", "Task");

        public static string TextWantToLogout => TextManager.Current.Get("App.MyAccount", "WantToLogout");
        public static string TextUploading => TextManager.Current.Get("App.General", "Uploading");
        public static string TextUploadingLocalData => TextManager.Current.Get("App.General", "UploadingLocalData");
        public static string TextUpload => TextManager.Current.Get("App.General", "Upload");
        public static string TextAll => TextManager.Current.Get("App.General", "All");
        public static string TextShowAll => TextManager.Current.Get("App.TaskMenuChooser", "ShowAll");
        /// <summary>
        /// Points at the project list search bar placeholder key, so every search field using it
        /// shows that same hint.
        /// </summary>
        public static string TextSpecifySearchText => TextManager.Current.Get("App.ProjectList", "PlaceholderSearchbar");

        //NEW DESIGN
        public static string TextGoodMorning => TextManager.Current.Get("App.General", "GoodMorning");
        /// <summary>
        /// The key reads GoodLateMorning while the property reads LateGoodMorning; the lookup uses
        /// the key exactly as written.
        /// </summary>
        public static string TextLateGoodMorning => TextManager.Current.Get("App.General", "GoodLateMorning");
        public static string TextNormalHello => TextManager.Current.Get("App.General", "NormalHello");
        public static string TextGoodAfternoon => TextManager.Current.Get("App.General", "GoodAfternoon");
        public static string TextHello => TextManager.Current.Get("App.General", "Hello");
        public static string TextGoodEvening => TextManager.Current.Get("App.General", "GoodEvening");
        /// <summary>
        /// The property name and the key differ (UploadAllMessage and UploadOfflineContentMessage);
        /// search for the key when editing the text.
        /// </summary>
        public static string TextUploadAllMessage => TextManager.Current.Get("App.Alerts", "UploadOfflineContentMessage");

        public static string TextGlobalTasks => TextManager.Current.Get("App.Menu", "GlobalTasks");
        /// <summary>
        /// Key Documents in App.Menu, not GlobalDocuments, so it shows the same text as that menu
        /// entry.
        /// </summary>
        public static string TextGlobalDocuments => TextManager.Current.Get("App.Menu", "Documents");

        public static string TextNone => TextManager.Current.Get("App.General", "None");
        /// <summary>
        /// Uses the App.ChooseContact group's button key rather than a general one.
        /// </summary>
        public static string TextSend => TextManager.Current.Get("App.ChooseContact", "BtnSend");

        public static string TextPdfWarning => TextManager.Current.Get("App.Alerts", "PdfWarning");
        public static string TextNoInternet => TextManager.Current.Get("App.General", "NoInternet");

        /// <summary>
        /// The key is GeneralDone, not Done, inside App.General.
        /// </summary>
        public static string TextDone => TextManager.Current.Get("App.General", "GeneralDone");
        public static string TextPasswordMismatch => TextManager.Current.Get("App.General", "PasswordMismatch");
        public static string TextNewPassword => TextManager.Current.Get("App.General", "NewPassword");
        public static string TextRepeatPassword => TextManager.Current.Get("App.General", "RepeatPassword");
        public static string TextChangeOneTimePassword => TextManager.Current.Get("App.General", "ChangeOneTimePassword");

        public static string TextPasswordTooShort => TextManager.Current.Get("App.General", "PasswordTooShort");
        public static string TextCreateNewPassword => TextManager.Current.Get("App.General", "CreateNewPassword");
        public static string TextPasswordMinimumCharacters => TextManager.Current.Get("App.General", "PasswordMinimumCharacters");

        public static string TextLoginLockedGetOneTimePassword => TextManager.Current.Get("App.General", "LoginLockedGetOneTimePassword");
        public static string TextSendOneTimePassword => TextManager.Current.Get("App.General", "SendOneTimePassword");

        /// <summary>
        /// A fixed Danish literal that is not looked up, so it stays the same whatever language
        /// TextManager.Current uses.
        /// </summary>
        public static string TextNotSpecified => "Ikke angivet";

        /// <summary>
        /// Also a fixed Danish literal, so a language switch does not change it.
        /// </summary>
        public static string TextMapView => "Kort-visning";

        /// <summary>
        /// Fixed Danish text; moving it into TextManager would need a new group and key pair.
        /// </summary>
        public static string TextUserMainMenu => "Brug hovedmenuen øverst til venstre";

        /// <summary>
        /// A fixed connective word; text built with it stays Danish in every language.
        /// </summary>
        public static string TextOutOf => "ud af";

        /// <summary>
        /// Uses the fully qualified name; it resolves to the same TextManager as the shorter form
        /// used elsewhere here.
        /// </summary>
        public static string TextViewDocumentation => AppLibrary.Localization.TextManager.Current.Get("App.General", "ViewDocumentation");

        public static string TextAlertCouldNotOpenDocument => AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertCouldNotOpenDocument");

        public static string TextView => AppLibrary.Localization.TextManager.Current.Get("App.General", "View");

        public static string TextUnsavedChangesAlert => TextManager.Current.Get("App.General", "UnsavedChangesAlert");
        /// <summary>
        /// The key CameraMessage is named differently from the property; the text is what
        /// TextManager returns for that key.
        /// </summary>
        public static string TextNoCameraAccess => TextManager.Current.Get("App.General", "CameraMessage");

        /// <summary>
        /// Comes from the App.Wordbook group's WithoutCategory key.
        /// </summary>
        public static string TextNotInCategory => TextManager.Current.Get("App.Wordbook", "WithoutCategory");
        public static string TextOffline => TextManager.Current.Get("App.Settings", "Offline");

        public static string TextSaveImageLocally => TextManager.Current.Get("App.Settings", "SaveLocalImage");

        public static string TextDefaultSavingOfRegistrations => TextManager.Current.Get("App.Settings", "DefaultSavingOfRegistrations");

        public static string TextBothSaveOptions => TextManager.Current.Get("App.Settings", "BothOptions");

        public static string TextAlwaysSaveLocally => TextManager.Current.Get("App.Settings", "AlwaysSaveLocally");
        public static string TextAlwaysSaveOnServer => TextManager.Current.Get("App.Settings", "AlwaysSaveOnServer");

        public static string TextShowProjectAddress => TextManager.Current.Get("App.Settings", "ShowProjectWithAddress");

        /// <summary>
        /// Colons are removed as with TextError, so a fetched "Camera:" becomes "Camera".
        /// </summary>
        public static string TextCamera => TextManager.Current.Get("App.Settings", "Camera").Replace(":", "");
        /// <summary>
        /// The key spelling "BranoVikCamera" differs in case from the property name. Lookups use
        /// the key as written here, so keep that spelling.
        /// </summary>
        public static string TextBranovikCamera => TextManager.Current.Get("App.Settings", "BranoVikCamera");
        /// <summary>
        /// The key is StandartCamera; lookups must match that spelling exactly or a different entry
        /// is asked for.
        /// </summary>
        public static string TextDefaultCamera => TextManager.Current.Get("App.Settings", "StandartCamera");

        /// <summary>
        /// The key MediaSize is read with its colons removed, and the three size labels below come
        /// from keys that share that stem.
        /// </summary>
        public static string TextImageSize => TextManager.Current.Get("App.Settings", "MediaSize").Replace(":", "");
        public static string TextSmallSize => TextManager.Current.Get("App.Settings", "MediaSizeSmall");
        public static string TextMediumSize => TextManager.Current.Get("App.Settings", "MediaSizeMedium");
        public static string TextLargeSize => TextManager.Current.Get("App.Settings", "MediaSizeLarge");

        /// <summary>
        /// Read from App.MyAccount, not App.Settings, with every colon stripped.
        /// </summary>
        public static string TextLanguage => TextManager.Current.Get("App.MyAccount", "Language").Replace(":", "");
        public static string TextAlwaysGetAllProjects => TextManager.Current.Get("App.Settings", "AlwaysGetAllProjects");

        public static string TextDisableTextSuggestions => TextManager.Current.Get("App.Settings", "DisableTextSuggestions");
        public static string TextDatabaseSettings => TextManager.Current.Get("App.Settings", "DatabaseSettings");

        /// <summary>
        /// The key GetNewstVersion is passed as written; the lookup needs it to match the text
        /// resource exactly.
        /// </summary>
        public static string TextNewVersion => TextManager.Current.Get("App.Settings", "GetNewstVersion");
        /// <summary>
        /// Despite the property name, this reads the GetOfflineContent key.
        /// </summary>
        public static string TextUpdateSettings => TextManager.Current.Get("App.Settings", "GetOfflineContent");

        /// <summary>
        /// Both language option labels come from App.MyAccount, next to the Language label.
        /// </summary>
        public static string TextDanish => TextManager.Current.Get("App.MyAccount", "LangOptionDanish");
        public static string TextEnglish => TextManager.Current.Get("App.MyAccount", "LangOptionEnglish");

        public static string TextDisableLatestProjects => TextManager.Current.Get("App.Settings", "DisableLatestProjects");

        /// <summary>
        /// Two separate alert keys: this one is the app-store variant, and the next is the general
        /// old-version alert.
        /// </summary>
        public static string TextOldVersionAppStore => TextManager.Current.Get("App.Alerts", "AlertOldAppStoreVersion");
        public static string TextOldVersion => TextManager.Current.Get("App.Alerts", "AlertOldVersion");

        /// <summary>
        /// The two lines below are read from App.General as plain action labels.
        /// </summary>
        public static string TextUpdate => TextManager.Current.Get("App.General", "Update");
        public static string TextRemindMeTomorrow => TextManager.Current.Get("App.General", "RemindMeTomorrow");
    }
}
