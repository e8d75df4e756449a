/*
 * Caches app settings from SettingsManager's key/value store behind one lazily created shared
 * instance. Each property keeps a nullable backing field; reading an unset one calls GetValues,
 * which loads every stored pair and fills the fields for the keys it recognises, while most
 * setters write straight through to SettingsManager. Timing of the update prompt instead uses
 * Android shared preferences: LastAsked reads when the user was last asked, and
 * ShouldShowUpdateDialog records a new time whenever it answers Yes. Clear drops some cached
 * values so they are reloaded after a logout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using AppLibrary.Database;
using AppLibrary.NewDesign;
using ixdaNix;

namespace AppLibrary
{
    public class SettingsHelper
    {
        private static SettingsHelper cCurrentInstance;
        public static SettingsHelper Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new SettingsHelper();
                }
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Static, so the offline date is shared even if more than one instance exists.
        /// </summary>
        private static DateTime? mOfflineModeDate;
        public DateTime? OfflineModeDate
        {
            get
            {
                // Null also means "offline mode off", so while it is off every read calls
                // GetValues again.
                if(!mOfflineModeDate.HasValue)
                {
                    GetValues();
                }
                return mOfflineModeDate;
            }
            set
            {
                mOfflineModeDate = value;
                // Null is saved as an empty string, which fails TryParse in GetValues and turns
                // back into null.
                SettingsManager.Current.Save("OfflineDate", value.HasValue ? value.Value.ToString() : string.Empty);
            }
        }

        public bool OfflineModeEnabled
        {
            get
            {
                return OfflineModeDate.HasValue;
            }
            set
            {
                // Enabling stamps the current time and runs ProjectModel's CleanUp(true);
                // disabling only removes the date.
                if(value)
                {
                    OfflineModeDate = DateTime.Now;
                    ProjectModel.Current.CleanUp(true);
                    return;
                }
                OfflineModeDate = null;
            }
        }

        private bool? mStoreImageLocal;
        public bool StoreImageLocal
        {
            get
            {
                if(!mStoreImageLocal.HasValue)
                {
                    GetValues();
                }
                // A key missing from storage reads as false.
                return mStoreImageLocal.HasValue && mStoreImageLocal.Value;
            }
            set
            {
                mStoreImageLocal = value;
                SettingsManager.Current.Save("StoreImageLocal", value.ToString());
            }
        }

        private bool? mShowAddressInProjectView;
        public bool ShowAddressInProjectView
        {
            get
            {
                if (!mShowAddressInProjectView.HasValue)
                {
                    GetValues();
                }
                return mShowAddressInProjectView.HasValue && mShowAddressInProjectView.Value;
            }
            set
            {
                mShowAddressInProjectView = value;
                SettingsManager.Current.Save("ShowAddressInProjectView", value.ToString());
                // Flags the project model so the project view reloads with the new setting.
                ProjectModel.Current.ReloadForSettings = true;
            }
        }

        private bool? mDisableLatestProjects;
        public bool DisableLatestProjects
        {
            get
            {
                if (!mDisableLatestProjects.HasValue)
                {
                    GetValues();
                }
                return mDisableLatestProjects.HasValue && mDisableLatestProjects.Value;
            }
            // Only the cached value changes; the stored "disable_latestprojects" entry that
            // GetValues reads is not written here.
            set
            {
                mDisableLatestProjects = value;
            }
        }

        private bool? mShowUpdateBar;
        public bool ShowUpdateBar
        {
            get
            {
                if (!mShowUpdateBar.HasValue)
                {
                    GetValues();
                }
                // The value comes from the "ShowUpdateBar" entry saved at login.
                return mShowUpdateBar.HasValue && mShowUpdateBar.Value;
            }
        }

        private DateTime LastAsked
        {
            get
            {
                DateTime result = new DateTime();
                var sp = ((Context)App.Application).GetSharedPreferences("Melrotia", FileCreationMode.Private);
                if(!DateTime.TryParse(sp.GetString("last_asked_for_update", ""), out result))
                {
                    // With no stored time or one that does not parse, the last prompt is taken as
                    // two days ago, so the first check counts as due.
                    result = DateTime.Now.Subtract(TimeSpan.FromDays(2));
                }

                return result;
            }
        }

        public async Task<UpdateDialogOption> ShouldShowUpdateDialog()
        {
            // Yes needs the update bar flag and at least one whole day since the last prompt: 30
            // hours gives Days = 1 and Yes, 20 hours gives 0 and No.
            UpdateDialogOption opt =  (ShowUpdateBar && TimeSpan.FromTicks(DateTime.Now.Ticks - LastAsked.Ticks).Days >= 1) ? UpdateDialogOption.Yes : UpdateDialogOption.No;

            if(opt != UpdateDialogOption.No)
            {
                var sp = ((Context)App.Application).GetSharedPreferences("Melrotia", FileCreationMode.Private);
                // The "s" sortable format is what LastAsked parses back.
                sp.Edit().PutString("last_asked_for_update", DateTime.Now.ToString("s")).Apply();
            }

            return opt;
        }


        private string mCurrentAppVersion;
        public string CurrentAppVersion
        {
            get
            {
                // An empty or whitespace version makes every read reload from storage.
                if(string.IsNullOrWhiteSpace(mCurrentAppVersion))
                {
                    GetValues();
                }
                return mCurrentAppVersion;
            }
        }

        internal void Clear()
        {
            // Called from LoginHelper.ClearStoredLogin; the other cached values are kept.
            mOfflineModeDate = null;
            mStoreImageLocal = null;
            mShowUpdateBar = null;
        }

        /// <summary>
        /// Keys not listed are ignored; bool.Parse throws FormatException on any stored value other
        /// than "True" or "False" in any letter case.
        /// </summary>
        private void GetValues()
        {
            Dictionary<string, string> Settings = SettingsManager.Current.Get();
            foreach (KeyValuePair<string, string> set in Settings)
            {
                switch (set.Key)
                {
                    case "OfflineDate":
                        DateTime offlineDate;
                        if (DateTime.TryParse(set.Value, out offlineDate))
                        {
                            mOfflineModeDate = offlineDate;
                        }
                        else
                        {
                            mOfflineModeDate = null;
                        }
                        break;
                    case "StoreImageLocal":
                        // Goes through the property setter, so the parsed value is also saved back
                        // to SettingsManager.
                        StoreImageLocal = bool.Parse(set.Value);
                        break;
                    case "CurrentAppVersion":
                        mCurrentAppVersion = set.Value;
                        break;
                    case "ShowUpdateBar":
                        mShowUpdateBar = bool.Parse(set.Value);
                        break;
                    case "ShowAddressInProjectView":
                        mShowAddressInProjectView = bool.Parse(set.Value);
                        break;
                    case "disable_latestprojects":
                        mDisableLatestProjects = bool.Parse(set.Value);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ShouldShowUpdateDialog only ever returns No or Yes.
        /// </summary>
        public enum UpdateDialogOption
        {
            No = 0,
            Yes = 1,
            YesAppStore = 2,
            YesEnterprise = 3
        }
    }
}
