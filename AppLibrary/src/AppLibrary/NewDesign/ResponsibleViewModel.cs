/*
 * Holds, in one shared instance, the state of a picker that assigns responsibles (professions,
 * user groups, users) and observers to a task. Initialize loads the candidate lists for the
 * current project and menu item and seeds the chosen responsibles and observers from the current
 * task. It must run before the other members, since they read the lists it fills. SelectType then
 * sets which category the UI works in, and Select, Deselect, SetSelectedIndices and RemoveById
 * change the chosen lists using indices into that category's candidate list. Read-only properties
 * turn the chosen lists into id lists and sorted display items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    public class ResponsibleViewModel
    {
        /// <summary>
        /// Created on first access to Current and reused afterwards, so chosen lists and the
        /// selected type carry over between screens until Initialize replaces them.
        /// </summary>
        private static ResponsibleViewModel _current;
        /// <summary>
        /// Localized category labels in the fixed order professions, user groups, users, holding
        /// only those the menu item allows; SelectType maps an index back to a category by
        /// comparing against these strings.
        /// </summary>
        private string[] _responsibleOptions;
        private string[] _observerOptions;
        /// <summary>
        /// Chosen assignees of all three categories in one list, told apart by Type and kept sorted
        /// by Name after every Select and Deselect.
        /// </summary>
        private List<Responsible> _responsibles;
        /// <summary>
        /// Chosen observers; entries come from user lists, so each has Type User.
        /// </summary>
        private List<Responsible> _observers;
        /// <summary>
        /// Candidate lists filled by Initialize; when no project is selected the entreprise and
        /// other-user lists keep whatever an earlier call left, which is null before any call.
        /// </summary>
        private List<Entreprise> _entrepriseList;
        private List<UserGroup> _userGroupList;
        private List<OtherUser> _otherUserList;
        private List<TaskDeal> _taskDeals;

        public static ResponsibleViewModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ResponsibleViewModel();
                }
                return _current;
            }
        }

        /// <summary>
        /// Read once, when the singleton is built, so a language change afterwards is not picked
        /// up; SelectType relies on these exact strings matching the entries in ResponsibleOptions.
        /// </summary>
        public string TextProfessions = TextManager.Current.Get("App.Responsible", "Professions");
        public string TextUsers = TextManager.Current.Get("App.Responsible", "Users");
        public string TextUsergroups = TextManager.Current.Get("App.Responsible", "Usergroups");
        public string TextProfession = TextManager.Current.Get("App.Responsible", "Profession");
        public string TextUsergroup = TextManager.Current.Get("App.Responsible", "Usergroup");
        public string TextSelectProfessions = TextManager.Current.Get("App.Responsible", "SelectProfession");
        public string TextSelectUsers = TextManager.Current.Get("App.Responsible", "SelectUsers");
        public string TextSelectUsergroups = TextManager.Current.Get("App.Responsible", "SelectUsergroups");

        /// <summary>
        /// Starts at None, so ListToShow is empty and Title is blank until SelectType picks a
        /// category.
        /// </summary>
        private ResponsibleType _selectedType = ResponsibleType.None;

        private ResponsibleViewModel ()
        {
        }

        public string[] ResponsibleOptions {
            get {
                return _responsibleOptions;
            }
        }

        public string[] ObserverOptions {
            get {
                return _observerOptions;
            }
        }

        /// <summary>
        /// Candidate list for the current category, rebuilt on each read; the positions in this
        /// list are the indices that Select, Deselect and SetSelectedIndices expect.
        /// </summary>
        public List<Responsible> ListToShow {
            get {
                switch (_selectedType)
                {
                    case ResponsibleType.Profession:
                        return Professions;
                    case ResponsibleType.UserGroup:
                        return UserGroups;
                    case ResponsibleType.User:
                        return Users;
                    case ResponsibleType.Observer:
                        return Observers;
                    default:
                        return new List<Responsible>();
                }
            }
        }

        public List<int> ResponsibleProfessionIds {
            get {
                return _responsibles.Where(x => x.Type == ResponsibleType.Profession).Select(x => x.Id).ToList();
            }
        }

        public List<int> ResponsibleUserGroupIds {
            get {
                return _responsibles.Where(x => x.Type == ResponsibleType.UserGroup).Select(x => x.Id).ToList();
            }
        }

        public List<int> ResponsibleUserIds {
            get {
                return _responsibles.Where(x => x.Type == ResponsibleType.User).Select(x => x.Id).ToList();
            }
        }

        /// <summary>
        /// Observers all carry Type User, so the filter keeps every entry of the observer list.
        /// </summary>
        public List<int> ObserverIds {
            get {
                return _observers.Where(x => x.Type == ResponsibleType.User).Select(x => x.Id).ToList();
            }
        }

        /// <summary>
        /// Selected compares id and type against the responsibles.
        /// </summary>
        private List<Responsible> Professions {
            // Builds new Responsible objects from the entreprise list on every read, so Selected
            // is a snapshot of the chosen list at that moment and changing it does not affect the
            // chosen list.
            get {
                return _entrepriseList.Select(x => new Responsible
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Type = ResponsibleType.Profession,
                        Selected = _responsibles.Any(y => y.Id == x.Id && y.Type == ResponsibleType.Profession)
                    }).ToList();
            }
        }

        private List<Responsible> UserGroups {
            get {
                return _userGroupList.Select(x => new Responsible
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Type = ResponsibleType.UserGroup,
                        Selected = _responsibles.Any(y => y.Id == x.Id && y.Type == ResponsibleType.UserGroup)
                    }).ToList();
            }
        }

        /// <summary>
        /// Unlike ProjectOrg and Observers, includes every other user regardless of master type,
        /// labelled by Fullname.
        /// </summary>
        private List<Responsible> Users {
            get {
                return _otherUserList.Select(x => new Responsible
                    {
                        Id = x.Id,
                        Name = x.Fullname,
                        Type = ResponsibleType.User,
                        Selected = _responsibles.Any(y => y.Id == x.Id && y.Type == ResponsibleType.User)
                    }).ToList();
            }
        }

        /// <summary>
        /// Internal users first, then project-org users; users of any other master type are not
        /// offered as observers.
        /// </summary>
        public List<Responsible> Observers {
            get {
                return GetObserversWithExternals();
            }
        }

        /// <summary>
        /// Subset of the users with ProjectOrg master type; in the Order module, Select, Deselect
        /// and SetSelectedIndices read their indices against this list instead.
        /// </summary>
        public List<Responsible> ProjectOrg {
            get {
                return _otherUserList.Where(x => x.MasterType == OtherUser.OtherUserMasterType.ProjectOrg).Select(x =>
                    new Responsible
                    {
                        Id = x.Id,
                        Name = x.Fullname,
                        Type = ResponsibleType.User,
                        Selected = _responsibles.Any(y => y.Id == x.Id && y.Type == ResponsibleType.User)
                    }).ToList();
            }
        }


        /// <summary>
        /// Heading for the current category; Observer and None both give an empty string.
        /// </summary>
        public string Title {
            get {
                switch (_selectedType) {
                case ResponsibleType.Profession:
                    return TextSelectProfessions;
                case ResponsibleType.UserGroup:
                    return TextSelectUsergroups;
                case ResponsibleType.User:
                    return TextSelectUsers;
                default:
                    return "";
                }
            }
        }

        /// <summary>
        /// Display items grouped as users, then professions, then user groups, each group sorted by
        /// its label; for example a profession named Roof gets the label Roof followed by the
        /// localized profession word in parentheses, while users show the bare name.
        /// </summary>
        public List<BubbleContentItem> ResponsibleNames {
            get {
                List<BubbleContentItem> Users = new List<BubbleContentItem>();
                List<BubbleContentItem> Professions = new List<BubbleContentItem>();
                List<BubbleContentItem> UserGroups = new List<BubbleContentItem>();
                List<BubbleContentItem> ReturnList = new List<BubbleContentItem>();

                foreach (var responsible in _responsibles) {
                    switch (responsible.Type) {
                    case ResponsibleType.Profession:
                        Professions.Add(new BubbleContentItem
                            {
                                LeftText = responsible.Name + " (" + TextProfession + ")",
                                Id = responsible.Id,
                                TypeId = (int)ResponsibleType.Profession
                            });
                        break;
                    case ResponsibleType.UserGroup:
                        UserGroups.Add(new BubbleContentItem
                            {
                                LeftText = responsible.Name + " (" + TextUsergroup + ")",
                                Id = responsible.Id,
                                TypeId = (int)ResponsibleType.UserGroup
                            });
                        break;
                    case ResponsibleType.User:
                        Users.Add(new BubbleContentItem
                            {
                                LeftText = responsible.Name,
                                Id = responsible.Id,
                                TypeId = (int)ResponsibleType.User
                            });
                        break;
                    }
                }
                // Sorting by LeftText means the profession and user-group suffixes take part in
                // the comparison, though within one group they are identical.
                Users = Users.OrderBy(x => x.LeftText).ToList();
                Professions = Professions.OrderBy(x => x.LeftText).ToList();
                UserGroups = UserGroups.OrderBy(x => x.LeftText).ToList();
                ReturnList.AddRange(Users);
                ReturnList.AddRange(Professions);
                ReturnList.AddRange(UserGroups);

                return ReturnList;
            }
        }

        /// <summary>
        /// Observer display items, one per chosen observer, sorted by name and all typed as User.
        /// </summary>
        public List<BubbleContentItem> ObserverNames {
            get {
                List<BubbleContentItem> Users = new List<BubbleContentItem>();

                foreach (var observer in _observers) {
                    Users.Add(new BubbleContentItem
                        {
                            LeftText = observer.Name,
                            Id = observer.Id,
                            TypeId = (int)ResponsibleType.User
                        });
                }
                Users = Users.OrderBy(x => x.LeftText).ToList();
                return Users;
            }
        }

        public ResponsibleType SelectedType {
            get {
                return _selectedType;
            }
        }


        public void Initialize ()
        {
            // The general menu item wins; the task menu item is used only when none is selected,
            // and with neither the options stay empty and no entreprise filter applies.
            MenuItem mi = MenuItemModel.Current.SelectedMenuItem ?? TaskModel.Current.SelectedTaskMenuItem;
            // An empty filter means every entreprise of the master project is a candidate, minus
            // the exceptions.
            int[] filteredIds = new int[0];
            List<string> options = new List<string> (); 
            if (mi != null) {
                filteredIds = mi.FilteredEntreprises;
                // Each allowed flag adds its label, giving the order professions, user groups,
                // users; this order is what SelectType indices refer to.
                if (mi.AssigneeSetting.HasFlag(AssigneeSettingFlag.EntrepriseAllowed)) {
                    options.Add(TextProfessions);
                }
                if (mi.AssigneeSetting.HasFlag(AssigneeSettingFlag.UserGroupAllowed)) {
                    options.Add(TextUsergroups);
                }
                if (mi.AssigneeSetting.HasFlag(AssigneeSettingFlag.UsersAllowed)) {
                    options.Add(TextUsers);
                }

            }
            if (ProjectModel.Current.SelectedProject != null) {

                // Entreprises are fetched for the master project id as it stands, even when it is
                // zero.
                _entrepriseList = (List<Entreprise>) Helper.Current.EntrepriseGetAll(ProjectModel.Current.SelectedProject.MasterProjectId).Data;
                var mainProject = _entrepriseList.Where(x => x.ProjectId == ProjectModel.Current.SelectedProject.MasterProjectId);
                var exceptionList = Database.EntrepriseManager.Current.GetEntrepriseProjectExceptions(ProjectModel.Current.SelectedProject.MasterProjectId);
                if (filteredIds.Length == 0) {
                    // Entreprises with a project exception are dropped; the second OrderBy by the
                    // same key leaves the order by Name.
                    _entrepriseList = _entrepriseList.Where(x => exceptionList.FirstOrDefault(y => y.EntrepriseId == x.Id) == null)
                        .OrderBy(x => x.Name).OrderBy(x => x.Name).ToList();
                } else {
					_entrepriseList = _entrepriseList
						.Where(x => filteredIds.Any(y => y == x.Id) && exceptionList.FirstOrDefault(y => y.EntrepriseId == x.Id) == null)
						.OrderBy(x => x.Name).OrderBy(x => x.Name).ToList();
                }
                // mainProject is a deferred query over the unfiltered list captured before
                // reassignment. It is enumerated here, so master-project entreprises not already
                // present are appended after the sorted ones, bypassing filteredIds and the exception list.
                _entrepriseList.AddRange(mainProject.Where(x => !_entrepriseList.Any(y => y.Id == x.Id)).ToList());
                // A master project id of 0 means the project has no master, so the project's own
                // id is used to load users; for example master 0 and id 7 loads users of project
                // 7.
                var id = ProjectModel.Current.SelectedProject.MasterProjectId == 0 ? ProjectModel.Current.SelectedProject.Id : ProjectModel.Current.SelectedProject.MasterProjectId;
                _otherUserList = (List<OtherUser>)Helper.Current.OtherUserGet(id, true).Data;
                // OrderBy is stable, so the final order is by Fullname, with equal full names left
                // in Firstname order.
                _otherUserList = _otherUserList.OrderBy(x => x.Firstname).OrderBy(x => x.Fullname).ToList();

                // Observer option labels are the sorted full names, one per user, so their
                // positions match Users.
                _observerOptions = _otherUserList.Select(x => x.Fullname).ToArray();
            }

            _userGroupList = (List<UserGroup>) Helper.Current.UserGroupGet().Data;
                
            _userGroupList = _userGroupList.OrderBy(x => x.Name).ToList();
            // Reset on every call, so a second Initialize discards earlier selections before
            // reloading them from the task.
            _responsibles = new List<Responsible>();
            _observers = new List<Responsible>();
            _taskDeals = new List<TaskDeal>();
            _responsibleOptions = options.ToArray();
            if (TaskModel.Current.Task?.UserIds != null && TaskModel.Current.Task.UserIds.Count > 0)
            {
                // Users is rebuilt for each id looked up; ids with no matching candidate give null
                // and are dropped, so unknown ids silently vanish from the selection.
                _responsibles.AddRange(TaskModel.Current.Task.UserIds.Select(x => Users.FirstOrDefault(y => y.Id == x)).Where(x => x != null));
            }
            if (TaskModel.Current.Task?.UserGroupIds != null && TaskModel.Current.Task.UserGroupIds.Count > 0)
            {
                _responsibles.AddRange(TaskModel.Current.Task.UserGroupIds.Select(x => UserGroups.FirstOrDefault(y => y.Id == x)).Where(x => x != null));
            }
            if (TaskModel.Current.Task?.EntrepriseIds != null && TaskModel.Current.Task.EntrepriseIds.Count > 0)
            {
                // The stored objects come from the candidate projections, so their Selected flag
                // reflects the chosen list at lookup time rather than after seeding.
                _responsibles.AddRange(TaskModel.Current.Task.EntrepriseIds.Select(x => Professions.FirstOrDefault(y => y.Id == x)).Where(x => x != null));
            }
            if (TaskModel.Current.Task?.ObserverUserIds != null && TaskModel.Current.Task.ObserverUserIds.Count > 0)
            {
                // Observer ids are matched against all other users, not only the internal and
                // project-org ones that Observers offers.
                _observers.AddRange(TaskModel.Current.Task.ObserverUserIds.Select(x => Users.FirstOrDefault(y => y.Id == x)).Where(x => x != null));
            }
            // Sorting once after all three categories are added mixes them into one list ordered
            // by Name.
            _responsibles = _responsibles.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// A valid index sets the category whose label sits at that position; OBSERVER_INDEX picks
        /// observers; any other index, such as -1, resets to None; the new or unchanged type is
        /// returned.
        /// </summary>
        public ResponsibleType SelectType (int index)
        {
            if (index >= 0 && index < ResponsibleOptions.Length)
            {
                var selectedValue = ResponsibleOptions[index];
                // If the label at a valid index matches none of the three texts, no branch runs
                // and the previous type stays selected.
                if (selectedValue.Equals(TextProfessions))
                {
                    _selectedType = ResponsibleType.Profession;
                }
                else if (selectedValue.Equals(TextUsergroups))
                {
                    _selectedType = ResponsibleType.UserGroup;
                }
                else if (selectedValue.Equals(TextUsers))
                {
                    _selectedType = ResponsibleType.User;
                }
            }
            else if (index == OBSERVER_INDEX)
            {
                _selectedType = ResponsibleType.Observer;
            }
            else 
            {
                _selectedType = ResponsibleType.None;
            }

            return _selectedType;
        }

        /// <summary>
        /// Adds the candidate at position index of the current category's list to the chosen list
        /// and re-sorts it by Name; an index outside that list throws from the list indexer, and
        /// with None selected nothing is looked up.
        /// </summary>
        public void Select (int index)
        {
            Responsible selectedResponsible = null;
            switch (_selectedType)
            {
                case ResponsibleType.Profession:
                    selectedResponsible = Professions[index];
                    break;
                case ResponsibleType.User:
                    selectedResponsible = Users[index];
                    break;
                case ResponsibleType.UserGroup:
                    selectedResponsible = UserGroups[index];
                    break;
                case ResponsibleType.Observer:
                    selectedResponsible = Observers[index];
                    break;
            }
            // In the Order module the index is read against ProjectOrg and added to the
            // responsibles whatever category is selected, and the method returns before the
            // observer branch.
            if (MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order) {
                _responsibles.Add(ProjectOrg[index]);
                _responsibles = _responsibles.OrderBy(x => x.Name).ToList();
                return;
            }
            if (_selectedType == ResponsibleType.Observer)
            {
                _observers.Add(selectedResponsible);
                _observers = _observers.OrderBy(x => x.Name).ToList();
            } else {
                _responsibles.Add(selectedResponsible);
                _responsibles = _responsibles.OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Mirror of Select: finds the candidate at index, then removes the first chosen entry with
        /// the same Id and Type and re-sorts.
        /// </summary>
        public void Deselect (int index)
        {
            Responsible responsibleItem = null;
            switch (_selectedType)
            {
                case ResponsibleType.Profession:
                    responsibleItem = Professions[index];
                    break;
                case ResponsibleType.User:
                    responsibleItem = Users[index];
                    break;
                case ResponsibleType.UserGroup:
                    responsibleItem = UserGroups[index];
                    break;
                case ResponsibleType.Observer:
                    responsibleItem = Observers[index];
                    break;
            }
            if (MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order)
            {
                // When no chosen entry matches, FirstOrDefault yields null and that null is passed
                // to Remove.
                _responsibles.Remove(_responsibles.FirstOrDefault(x => x.Id == ProjectOrg[index].Id && x.Type == ProjectOrg[index].Type));
                _responsibles = _responsibles.OrderBy(x => x.Name).ToList();
                return;
            }
            if (_selectedType == ResponsibleType.Observer)
            {
                _observers.Remove(_observers.FirstOrDefault(x => x.Id == responsibleItem.Id && x.Type == responsibleItem.Type));
                _observers = _observers.OrderBy(x => x.Name).ToList();
            } else {
                _responsibles.Remove(_responsibles.FirstOrDefault(x => x.Id == responsibleItem.Id && x.Type == responsibleItem.Type));
                _responsibles = _responsibles.OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Bulk form of Select; only the observer list is cleared first, so for the other
        /// categories the indices are appended to what is already chosen and repeated indices add
        /// repeated entries.
        /// </summary>
        public void SetSelectedIndices (int[] indices)
        {
            if (_selectedType == ResponsibleType.Observer)
            {
                _observers.Clear();
            }
            // An empty array leaves the responsibles unchanged but, for observers, still leaves
            // the list cleared by the step above.
            if (indices.Length > 0)
            {
                switch (_selectedType)
                {
                    case ResponsibleType.Profession:
                        foreach (var index in indices)
                        {
                            _responsibles.Add(Professions[index]);
                        }
                        break;
                    case ResponsibleType.UserGroup:
                        foreach (var index in indices)
                        {
                            _responsibles.Add(UserGroups[index]);
                        }
                        break;
                    case ResponsibleType.User:
                        if (MenuItemModel.Current.SelectedMenuItem?.ModuleType == ModuleTypeEnum.Order) {
                            foreach (var index in indices) {
                                _responsibles.Add(ProjectOrg[index]);
                            }
                            break;
                        }
                        foreach (var index in indices)
                        {
                            _responsibles.Add(Users[index]);
                        }
                        break;
                    // Observer indices are read against Users, the full user list in Fullname
                    // order, which matches the order of ObserverOptions.
                    case ResponsibleType.Observer:
                        foreach (var index in indices)
                        {
                            _observers.Add(Users[index]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses the list by the current selected type, not by typeId; observers match on id
        /// alone, responsibles on id and type.
        /// </summary>
        public void RemoveById(int id, int typeId)
        {
            if (_selectedType == ResponsibleType.Observer)
            {
                // FindIndex returns -1 when nothing matches, and RemoveAt then throws
                // ArgumentOutOfRangeException.
                RemoveAtIndex(_observers.FindIndex(x => x.Id == id));
            }
            else
            {
                RemoveAtIndex(_responsibles.FindIndex(x => x.Id == id && (int)x.Type == typeId));
            }
        }

        /// <summary>
        /// Removes from the list that matches the current selected type, so the index must have
        /// been found in that same list.
        /// </summary>
        private void RemoveAtIndex(int index)
        {
            if (_selectedType == ResponsibleType.Observer)
            {
                _observers.RemoveAt(index);
            } else
            {
                _responsibles.RemoveAt(index);
            }
        }

        private List<Responsible> GetObserversWithExternals()
        {
            var returnObserverList = new List<Responsible>();
            // Selected is set by id only, since every observer is typed User.
            var externalObserver = _otherUserList.Where(x => x.MasterType == OtherUser.OtherUserMasterType.Internal).Select(x => new Responsible
            {
                Id = x.Id,
                Name = x.Fullname,
                Type = ResponsibleType.User,
                Selected = _observers.Any(y => y.Id == x.Id)
            }).ToList();
            var projectOrgObserver = _otherUserList.Where(x => x.MasterType == OtherUser.OtherUserMasterType.ProjectOrg).Select(x => new Responsible
            {
                Id = x.Id,
                Name = x.Fullname,
                Type = ResponsibleType.User,
                Selected = _observers.Any(y => y.Id == x.Id)
            }).ToList();
            foreach (var observer in externalObserver)
            {
                returnObserverList.Add(observer);
            }
            foreach (var observer in projectOrgObserver)
            {
                returnObserverList.Add(observer);
            }
            return returnObserverList;
        }

        /// <summary>
        /// -2 lies outside the range of valid option indices, so SelectType can tell it apart from
        /// a real option and from -1, which maps to None.
        /// </summary>
        public static int OBSERVER_INDEX = -2;
    }
}
