/*
 * Builds contact rows for the people responsible for a storage, from user ids passed in under
 * USER_IDS_KEY. Initialize fetches those users through OtherUserManager. When the logged-in user
 * is among the ids, it puts an extra entry for them first, set only from their name. Each user
 * becomes a list whose first item is the name, followed by phone and email items only when those
 * fields are non-blank. The static texts supply labels and alerts for calling, texting and
 * emailing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    public class EquipmentAdministrationStorageManagerViewModel : ViewModel
    {
        /// <summary>
        /// One labelled contact value; Type tells a view whether Value is a name, a phone number or
        /// an email.
        /// </summary>
        public struct UserData
        {
            public UserDataType Type;
            public string Value;
        }

        public enum UserDataType
        {
            Name,
            PhoneNumber,
            Email
        }

        public static string TextStorageManagers => TextManager.Current.Get("App.EquipmentAdministration", "StorageResponsible");
        public static string TextStorageManager => TextManager.Current.Get("App.EquipmentAdministration", "Manager");
        public static string TextPhone => TextManager.Current.Get("App.CustomerInfo", "Phone");
        public static string TextEmail => TextManager.Current.Get("App.CustomerInfo", "Email");
        public static string TextChooseEmailProgram => TextManager.Current.Get("App.General", "ChooseEmailProgramTitle");
        public static string TextCannotCall => TextManager.Current.Get("App.ContactView", "AlertCannotCall");
        public static string TextCannotSms => TextManager.Current.Get("App.ContactView", "AlertCannotSms");
        public static string TextSmsOption => TextManager.Current.Get("App.ContactView", "OptionSms");
        public static string TextCallOption => TextManager.Current.Get("App.ContactView", "OptionCall");

        public static string USER_IDS_KEY = "user_ids";

        public List<List<UserData>> Users { get; private set; }

        public EquipmentAdministrationStorageManagerViewModel()
        { }
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();

        public override async Task<bool> Initialize()
        {
            // Without ids nothing is fetched, Users stays unset and Loaded is returned as it
            // already stands.
            var userIds = Get<int[]>(USER_IDS_KEY, null);
            if (userIds == null)
                return Loaded;
            var users = await OtherUserManager.Current.GetOtherUsersByIds(userIds);
            Users = new List<List<UserData>>();
            // The inserted entry sets only Firstname, taken from the logged-in user's name, and
            // sits at index 0 ahead of the fetched users.
            if (userIds.Contains(LoginHelper.Current.UserId)) {
                users.Insert(0, new OtherUser{ Firstname = LoginHelper.Current.User.Name});                
            }
            for (int i = 0; i < users.Count; i++)
            {
                var user = users[i];
                List<UserData> userDatas = new List<UserData>();
                userDatas.Add(new UserData
                {
                    Type = UserDataType.Name,
                    Value = user.Fullname
                });

                // Blank or whitespace-only values are left out, so a user's list holds one, two or
                // three items, always in name, phone, email order.
                if (!string.IsNullOrWhiteSpace(user.Cellphone))
                {
                    userDatas.Add(new UserData
                    {
                        Type = UserDataType.PhoneNumber,
                        Value = user.Cellphone
                    });
                }

                if (!string.IsNullOrWhiteSpace(user.Email))
                {
                    userDatas.Add(new UserData
                    {
                        Type = UserDataType.Email,
                        Value = user.Email
                    });
                }

                Users.Add(userDatas);
            }
            Loaded = true;
            return Loaded;
        }
    }
}
