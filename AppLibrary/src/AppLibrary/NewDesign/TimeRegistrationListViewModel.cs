/*
 * Builds the list of time registrations for a project by merging locally stored entries with those
 * fetched from a service, sorting them newest first and giving each a start-time title and a
 * localized duration label. Setup fills the registrations and settings fields on a background
 * task, so it must complete before the list, count or create-button properties give meaningful
 * values. ShowCreateButton reads the settings that Setup loads. An option-menu index is mapped to
 * an edit, delete or cancel event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Model.TimeRegModel;
using AppLibrary.Service;

namespace AppLibrary.NewDesign {
    using Task = System.Threading.Tasks.Task;
    public class TimeRegistrationListViewModel {
    
        #region Properties

        /// <summary>
        /// Null until Setup runs; Registrations and RegistrationCount turn that into an empty list
        /// or zero.
        /// </summary>
        private List<TimeReg> registrations;

        private TimeRegSetting settings;

		public static string TextTitle => TextManager.Current.Get("App.TimeReg","TimeRegistrations");
	
		public static string TextDuration => TextManager.Current.Get("App.TimeReg","Duration");

		public static string TextHours => TextManager.Current.Get("App.TimeReg","Hours");

		public static string TextHour => TextManager.Current.Get("App.TimeReg","Hour");

		public static string TextMinutes => TextManager.Current.Get("App.TimeReg","Minutes");

		public static string TextMinute => TextManager.Current.Get("App.TimeReg","Minute");

        public static string TextNoRegistrations => TextManager.Current.Get("App.TimeReg","NoRegistrations");

		public static string TextSureToDelete => TextManager.Current.Get("App.TimeReg","SureToDelete");

		public static string TextLocal => TextManager.Current.Get("App.TimeReg","Local");

        public List<TimeReg> Registrations =>
            registrations ?? new List<TimeReg>();

        public int RegistrationCount =>
            registrations?.Count ?? 0;

        public TimeRegSetting Settings =>
            settings;

        public bool ShowCreateButton =>
            settings.Mode != TimeRegSetting.TimeRegMode.None;

        public string[] Options => new[] {
			GeneralTexts.TextEdit,
			GeneralTexts.TextDelete
		};

        public enum TimeRegistrationOptionEvent {
			Cancel,
			Edit,
			Delete
		}

        #endregion

        public TimeRegistrationListViewModel() {
        }

        public async Task<bool> Setup() {

            await Task.Run(async () => {

                //Grab Local registrations from local db
                registrations = TimeRegManager.Current.GetResponseList();

                //Grab remote registrations
                var remoteRegs = await TimeRegService.Current.GetRegistrations(ProjectModel.Current.LongPressProject.Id);
                if(remoteRegs != null) {
                    foreach(var reg in remoteRegs) {
                        // Copying Id into ServerId gives remote entries a nonzero ServerId, which
                        // the label loop below uses to tell them from local ones.
                        reg.ServerId = reg.Id;
                    }
                    registrations.AddRange(remoteRegs);
                }

                //Sort descending by starttime
                registrations = registrations.OrderByDescending(x => x.Start.Ticks).ToList();
				
                if (registrations != null) {
					foreach (TimeReg timereg in registrations) {
						// Splits the total, e.g. 135 minutes gives minutes 15 and hours (135 - 15)
						// / 60 = 2, labelled "Duration: 2 Hours 15 Minutes ".
						int minutes = timereg.Minutes % 60;
						int hours = (timereg.Minutes - minutes) / 60;
						// A ServerId of zero marks an entry that exists only locally, so its title
						// gets the localized local suffix.
						if (timereg.ServerId == 0) {
							timereg.TitleLabel = timereg.Start.ToString("dd-MM-yyyy - HH:mm") + " (" + TextLocal + ")";
						} else {
							timereg.TitleLabel = timereg.Start.ToString("dd-MM-yyyy - HH:mm");
						}
						timereg.DetailLabel = GenerateLabel(hours, minutes);
					}
				}

                // Settings are fetched by the master project id, while the registrations above
                // used the project's own Id.
                int projectId = ProjectModel.Current.LongPressProjectMasterProjectId;

                Result result;
                result = await TimeRegHelper.Current.GetSettings(projectId);
                // On failure settings keeps its previous value.
                if (result.Success) {
                    settings = (TimeRegSetting)result.Data;
                }

            });


            return registrations != null;
        }

        public TimeRegistrationOptionEvent SelectionOption(int index) {
			// Any index outside Options, including a negative one, gives Cancel; index 0 maps to
			// Edit and 1 to Delete because the comparison uses the same texts Options builds.
			if(index >= 0 && index < Options.Length) {
				string textValue = Options[index];
				if(textValue.Equals(GeneralTexts.TextEdit)) {
					return TimeRegistrationOptionEvent.Edit;
				} else if (textValue.Equals(GeneralTexts.TextDelete)) {
					return TimeRegistrationOptionEvent.Delete;
				}
			}
			return TimeRegistrationOptionEvent.Cancel;
		}

        /// <summary>
        /// This does not remove the entry from the registrations list.
        /// </summary>
        public async Task DeleteRegistration(TimeReg registration) {
            await TimeRegHelper.Current.DeleteRegistration(registration);
        }

        #region Helpers

        /// <summary>
        /// The singular unit is used only for exactly 1, and a zero part is left out, so 0 hours
        /// and 0 minutes yields just the "Duration: " prefix; each written part ends with a space.
        /// </summary>
        private string GenerateLabel(int hours, int minutes) {

            string label = TextDuration + ": ";

            if(hours > 0) {
                if(hours == 1) {
                    label += string.Format("{0} {1} ", hours, TextHour);
                } else {
                    label += string.Format("{0} {1} ", hours, TextHours);
                }
            }

            if (minutes > 0) {
                if (minutes == 1) {
                    label += string.Format("{0} {1} ", minutes, TextMinute);
                } else {
                    label += string.Format("{0} {1} ", minutes, TextMinutes);
                }
            }

            return label;

        }

        #endregion
    
    }
}
