using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Texts and switches of the navigation drawer. It is shared through Current.
    /// </summary>
    public class NavigationMenuModel
    {
        private static NavigationMenuModel _current;

        public static NavigationMenuModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new NavigationMenuModel();
                }
                return _current;
            }
        }

        private NavigationMenuModel()
        {
        }

        /// <summary>
        /// Type ids of the company's extra modules (ExtraModule.TypeId, stored at login) that switch
        /// drawer entries on.
        /// </summary>
        private enum ExtraModuleType
        {
            GlobalDocuments = 1,
            EquipmentAdministration = 2,
            CommunicationPlus = 3
        }

        private List<int> _moduleTypeIds = new List<int>();

        /// <summary>
        /// All tasks are offered when some task function lets the user see own tasks.
        /// </summary>
        public bool ShowGlobalTasks { get; private set; }
        public bool ShowGlobalDocuments => _moduleTypeIds.Contains((int)ExtraModuleType.GlobalDocuments);
        public bool ShowEquipmentAdministration => _moduleTypeIds.Contains((int)ExtraModuleType.EquipmentAdministration);
        public bool ShowCommunicationPlus => _moduleTypeIds.Contains((int)ExtraModuleType.CommunicationPlus);

        /// <summary>
        /// Greets the user by the time of day.
        /// </summary>
        public string TextGreeting
        {
            get
            {
                int hour = DateTime.Now.Hour;
                string greeting = hour < 5 ? GeneralTexts.TextHello : hour < 9 ? GeneralTexts.TextGoodMorning : hour < 12 ? GeneralTexts.TextLateGoodMorning
                    : hour < 13 ? GeneralTexts.TextNormalHello : hour < 18 ? GeneralTexts.TextGoodAfternoon : GeneralTexts.TextGoodEvening;
                return $"{greeting} {LoginHelper.Current.Name}".Trim();
            }
        }

        public string TextCompanyIdLbl => TextManager.Current.Get("App.Menu", "CompanyId");
        public string TextCompanyIdValue => LoginHelper.Current.CompanyId;
        public string TextCompanyNameLbl => TextManager.Current.Get("App.Menu", "CompanyName");
        public string TextCompanyNameValue => LoginHelper.Current.Company;
        public string TextNotifications => TextManager.Current.Get("App.Notifications", "Title");
        public string TextCommunicationPlus => TextManager.Current.Get("App.Menu", "CommunicationPlus");
        public string TextProjects => TextManager.Current.Get("App.ProjectList", "Projects");
        public string TextGlobalTasks => GeneralTexts.TextGlobalTasks;
        public string TextGlobalDocuments => GeneralTexts.TextGlobalDocuments;
        public string TextEquipmentAdministration => TextManager.Current.Get("App.Menu", "EquipmentAdministration");
        public string TextSettings => TextManager.Current.Get("App.Menu", "Settings");
        public string TextAbout => TextManager.Current.Get("App.Menu", "About");
        public string TextLogOut => TextManager.Current.Get("App.Menu", "LogOut");

        /// <summary>
        /// Reads the signed-in company's modules and task functions, which decide the drawer's
        /// entries.
        /// </summary>
        public async Task Load()
        {
            List<ExtraModule> modules = await Task.Run(() => Helper.Current.GetExtraModuleType().Data as List<ExtraModule>);
            _moduleTypeIds = modules?.Select(x => x.TypeId).ToList() ?? new List<int>();
            ShowGlobalTasks = await Task.Run(() => Helper.Current.ProjectHasTaskMenuItemsAndCanSeeOwn(0));
        }
    }
}
