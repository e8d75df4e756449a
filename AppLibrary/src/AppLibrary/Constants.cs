/*
 * Gathers app-wide constants and a few mutable static switches that other code reads at run time.
 * InUploadMode is the central switch: while it is true, CustomerDBName and DBPath stop deriving
 * from the logged-in user and the documents folder and use UploadableDatabasePath instead.
 * CustomerDBName and BaseUrl read LoginHelper.Current, so they can only be evaluated after a login
 * has set it. The remaining members are fixed keys, rights identifiers, timeouts and thresholds
 * read elsewhere.
 */
using AppLibrary.Model;
using System.Globalization;

namespace AppLibrary
{
    public static class Constants
    {
        public const string NAME_OF_PREFERENCE_FILE = "Melrotia";
        /// <summary>
        /// Only consulted by DBPath while InUploadMode is true; set it before turning that mode on,
        /// or DBPath returns whatever it currently holds, possibly null.
        /// </summary>
        public static string UploadableDatabasePath;
        public static string LoginDbPath;

        /// <summary>
        /// Returns the Database Name of the current logged in user.
        /// </summary>
        /// <remarks>
        /// Only valid after succesful login.
        /// </remarks>
        public static string CustomerDBName
        {
            get
            {
                // In upload mode no per-user name is built, so LoginHelper.Current is not touched.
                if (InUploadMode)
                    return "";
                // Joins the same prefix as DB_NAME, the API key and the user id with underscores;
                // for ApiKey "abc" and UserId 7 the result is the DB_NAME value followed by
                // "_abc_7".
                return string.Format("{0}_{1}_{2}", "branoVikDB", LoginHelper.Current.ApiKey, LoginHelper.Current.UserId).ToString();
            }
        }

        public const string DB_NAME = "branoVikDB";
        public const string LOGDB_NAME = "branoVikLogDB";
        public const int DB_VERSION = 1;

        /// <summary>
        /// Returns the currect path of the Database.
        /// </summary>
        public static string DBPath
        {
            get
            {
                // Recomputed on every read, so flipping InUploadMode switches the path
                // immediately.
                if (InUploadMode)
                    return UploadableDatabasePath;
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
        }

        /// <summary>
        /// Numbering skips 1, so any stored integer must be cast using these exact values.
        /// </summary>
        public enum DocumentationType
        {
            Image = 0,
            Text = 2,
            File = 3
        }

        public const string DOCUMENTATION_IMAGE = "image";
        public const string DOCUMENTATION_SOUND = "sound";
        public const string DOCUMENTATION_TEXT = "text";
        public const string DOCUMENTATION_FILE = "file";

        /// <summary>
        /// The google maps API key.
        /// </summary>
        public const string GOOGLE_MAPS_API_KEY = "YOUR_GOOGLE_MAPS_API_KEY";

        /// <summary>
        /// Determines the culture info.
        /// </summary>
        public static readonly CultureInfo CULTURE_INFO = new CultureInfo("da-DK");

        /// <summary>
        /// The no signal.
        /// </summary>
        public const int DIALOG_NO = 0;

        /// <summary>
        /// The yes signal.
        /// </summary>
        public const int DIALOG_YES = 1;

        public static bool Production = true;

        /// <summary>
        /// If true then tester login is used.
        /// </summary>
        public static bool TesterLogin = false;

        /// <summary>
        /// If true then all tables are dropped - thus you obtain a fresh start.
        /// </summary>
        public static bool Testing = false;

        #region Rules for Usage
        /// <summary>
        /// Opaque identifiers for usage rights; code matching them must use these exact strings,
        /// including the mixed letter case in the last one.
        /// </summary>
        public const string TAKE_ALL_TASKS_RIGHTS = "34558196-6b0e-48ac-8a20-699f38f71b92";
        public const string TAKE_TASK_CHANGE_DATE_RIGHTS = "2befb2c6-3c23-4de8-b052-93ce99a4c681";
        public const string CHANGE_DATE_ON_OWN_TASK_RIGHTS = "b0e1387c-3cc5-4898-a4e5-a6b1dbbd4a88";
        public const string CAN_COMMENT = "ca082773-c2ca-4129-b10c-22375a627f66";
        public const string CAN_EDIT_EDIT_OFFICE = "529ae8c4-bce3-461f-b226-05f34fd48775";
        public const string CAN_DELETE_OWN_TASKS = "61398cfd-4f35-4ca7-b58d-edf1afbdf8e4";
        public const string CAN_DELETE_ALL_TASKS = "4733c242-69dc-4194-82a9-41c3b285000c";
        public const string CAN_EDIT_ONLINE_SCHEME_HEADERS = "957a5c46-7a6b-4e4e-8380-17ba6da51547";
        public const string START_ON_GLOBAL_TASKS = "7f5e4cb3-70c9-4c5a-88c0-940c796a828f";
        public const string START_ON_EQUIPMENT_ADMINISTRATION = "18f03a72-8609-49c2-a1ee-36B2ece4a3e3";
        #endregion

        #region HockeyApp
        public const string HOCKEYAPP_IOS_ID = "YOUR_HOCKEYAPP_IOS_ID";
        public const string HOCKEYAPP_ANDROID_ID = "YOUR_HOCKEYAPP_ANDROID_ID";
        #endregion

        /// <summary>
        /// Multiply a degree value by this to get radians; for 180 degrees the product is pi.
        /// </summary>
        public const float RADIANS_PER_DEGREE = (float)(System.Math.PI / 180);
        /// <summary>
        /// An environment variable overrides the built-in address template; either way the string
        /// should contain {0}, which BaseUrl replaces.
        /// </summary>
        public static string BaseUri => System.Environment.GetEnvironmentVariable("FIELDAPP_BASE_URI") ?? "https://appapi4.branovik.example/{0}/";
        /// <summary>
        /// Fills {0} in BaseUri with LoginHelper.Current.ApiKey; it is rebuilt on each read, so a
        /// changed key or environment variable takes effect at once.
        /// </summary>
        public static string BaseUrl => string.Format(BaseUri, LoginHelper.Current.ApiKey);

        /// <summary>
        /// Both timeouts evaluate to 600000.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 10 * 60 * 1000;
        public const int FULLSYNC_TIMEOUT = 10 * 60 * 1000;

        // JIRA
        public const string JIRA_ANDROID = "Android";
        public const string JIRA_IOS = "iOS";

        public const string JIRA_BASE_URL = "https://jira.branovik.example/";
        public const string JIRA_FIX_VERSION = "iOS";
        public const string JIRA_PROJECT_KEY = "IT";
        public const string JIRA_BUG = "Bug";
        public static readonly double MIN_SPACE_WANTED = 30;
        public static readonly double MIN_SPACE_REQUIRED = 10;
        public static readonly double MIN_SPACE_REQUIRED_FOR_FORCED_INTERNAL_STORAGE = 100;

        /// <summary>
        /// Read by both CustomerDBName and DBPath on each access.
        /// </summary>
        public static bool InUploadMode = false;
        public const string GET_ALL_PROJECTS = "get_all_projects";
        public const string DISABLE_SUGGESTIONS = "disable_suggestions";
        public const string DISABLE_LATESTPROJECTS = "disable_latestprojects";
        public const int OFFLINE_MODE_NOTIFY_TIME = 48;
        public const int OFFLINE_MODE_NEXT_NOTIFY_TIME = 3;

    }

    public class HexConstants
    {
        /// <summary>
        /// Six-digit #RRGGBB color strings; the fields are static but not readonly, so any code can
        /// reassign them.
        /// </summary>
        public static string RED = "#FF0000";
        public static string ORANGE = "#ECAD32";
        public static string DARK_GREEN = "#008000";

    }
}
