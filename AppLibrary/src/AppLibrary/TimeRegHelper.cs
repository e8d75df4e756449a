/*
 * Coordinates time registrations and clock-ins between the local store in TimeRegManager and the
 * server calls in TimeRegService, through one lazily created instance. The active clock-in is
 * cached after its first load or creation and dropped on delete. Registrations are saved locally
 * and marked ready for upload. UploadTimeReg then either updates one registration already on the
 * server or creates a batch there, reporting progress through Helper and removing the local copies
 * once the server accepts them. Settings come from the local store in offline mode; otherwise they
 * come from the server, with the local copy refreshed or used as fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.Model.TimeRegModel;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using ClockIn = AppLibrary.Model.TimeRegModel.ClockIn;


namespace AppLibrary
{
    public class TimeRegHelper
    {
        private static TimeRegHelper _currentInstance;

        private ClockIn _clockIn;

        public static TimeRegHelper Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new TimeRegHelper();
                }

                return _currentInstance;
            }
        }

        /// <summary>
        /// Loaded from the local store on first read and cached. If that lookup fails, the field
        /// stays null and the next read tries again.
        /// </summary>
        public ClockIn ClockIn
        {
            get
            {
                if (_clockIn == null)
                {
                    var ciResult = TimeRegManager.Current.GetActiveClockIn();
                    if (ciResult.Success)
                    {
                        _clockIn = (ClockIn) ciResult.Data;
                    }
                }

                return _clockIn;
            }
            private set { _clockIn = value; }
        }

        private TimeRegHelper()
        {
            
        }

        /// <summary>
        /// Opens a clock-in stamped with the current time for the project. On success the store
        /// returns the new Id, and the object is cached as the active clock-in.
        /// </summary>
        public Result ClockInCreate(int masterProjectId)
        {
            var clockIn = new ClockIn();
            clockIn.Date = DateTime.Now;
            clockIn.ProjectId = masterProjectId;
            var result = TimeRegManager.Current.CreateClockIn(clockIn);
            if (result.Success)
            {
                clockIn.Id = (int) result.Data;
                _clockIn = clockIn;
            }

            return result;
        }

        /// <summary>
        /// The cache is cleared before the delete and regardless of its result, so the next ClockIn
        /// read reloads from the store.
        /// </summary>
        public Result ClockInDelete(ClockIn clockIn)
        {
            _clockIn = null;
            return TimeRegManager.Current.DeleteClockIn(clockIn);
        }

        public async Task<Result> GetSettings(int masterProjectId)
        {
            Result result;
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                result = TimeRegManager.Current.GetSetting(masterProjectId);
            }
            else
            {
                result = new Result() {Success = true};
                result.Data = await TimeRegService.Current.GetSettings(masterProjectId);
                // A non-null server answer is tagged with the project and saved locally for later
                // offline use; a null answer falls back to the locally saved setting.
                if (result.Data != null)
                {
                    ((TimeRegSetting) result.Data).ProjectId = masterProjectId;
                    TimeRegManager.Current.SaveSetting((TimeRegSetting) result.Data);
                }
                else
                {
                    result = TimeRegManager.Current.GetSetting(masterProjectId);
                }
            }


            return result;
        }

        public Result GetActivities()
        {
            return TimeRegManager.Current.GetActivities();
        }

        /// <summary>
        /// Stamps the current user and resets the status to ready for upload, then updates a row
        /// that already has a local Id or inserts a new one.
        /// </summary>
        public Result SaveResponseLocal(TimeReg timeReg)
        {
            timeReg.UserId = LoginHelper.Current.UserId;
            timeReg.Status = 0;
            timeReg.ServerStatus = TimeReg.ServerStatusType.ReadyForUpload;
            if (timeReg.Id != 0)
            {
                return TimeRegManager.Current.UpdateResponse(timeReg);
            }
            else
            {
                return TimeRegManager.Current.SaveResponse(timeReg);
            }
        }

        /// <summary>
        /// A registration without a ServerId is first saved locally so it gets a local Id, then
        /// uploaded as a one-item batch. One already on the server is moved to the long-pressed
        /// project and sent through the update path.
        /// </summary>
        public async Task<Result> SaveResponseOnline(TimeReg timeReg)
        {
            if (timeReg.ServerId == 0)
            {
                var localSaveResult = SaveResponseLocal(timeReg);
                if (localSaveResult.Success)
                {
                    var result = (int) localSaveResult.Data;
                    // A value of -1 leaves the existing Id in place.
                    if (result != -1)
                    {
                        timeReg.Id = result;
                    }

                    var list = new List<TimeReg>();
                    list.Add(timeReg);
                    var uploadResult = await UploadTimeReg(list);
                    return uploadResult;
                }
                else
                {
                    // A failed local save is returned with MessageId set to -1000, and nothing is
                    // uploaded.
                    localSaveResult.MessageId = -1000;
                    return localSaveResult;
                }
            }
            else
            {
                timeReg.ProjectId = ProjectModel.Current.LongPressProject.Id;
                var updateResult = await UploadTimeReg(new List<TimeReg>(new[] {timeReg}));
                return updateResult;
            }
        }

        /// <summary>
        /// Server rows are deleted through the service and local-only rows from the store; a
        /// ServerId of 0 or less counts as local-only.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteRegistration(TimeReg registration)
        {
            if (registration.ServerId > 0)
            {
                await TimeRegService.Current.DeleteResponse(registration.ServerId);
            }
            else
            {
                await TimeRegManager.Current.DeleteTimeReg(registration.Id);
            }
        }

        /// <summary>
        /// Uploads every registration the local store returns, or passes on the store's failure.
        /// </summary>
        public async Task<Result> UploadTimeReg()
        {
            var getResponsesResult = TimeRegManager.Current.GetResponses();
            if (getResponsesResult.Success)
            {
                var result = await UploadTimeReg((List<TimeReg>) getResponsesResult.Data);
                return result;
            }
            else
            {
                return getResponsesResult;
            }
        }

        internal async Task<Result> UploadTimeReg(List<TimeReg> timeRegs)
        {
            // Only the first item decides the path. If it has a ServerId, only that item is
            // updated and the rest of the list is not sent.
            if (timeRegs.Count > 0 && timeRegs[0].ServerId != 0)
            {
                var result = await TimeRegService.Current.UpdateRegistration(timeRegs[0]);
                return result;
            }
            else
            {
                // Progress is reported at 0 before the create call and at 100 after it, whether or
                // not the call succeeded. An empty list also takes this path, with NumberOfTypes
                // 0.
                var us = new UploadState()
                {
                    NumberOfTypes = timeRegs.Count,
                    CurrentTypeNumber = 1,
                    Type = UploadState.FileType.TimeReg,
                    Procent = 0
                };

                Helper.Current.SendOnChunk(us);
                
                var serviceResult = await TimeRegService.Current.CreateResponse(timeRegs);
                var result = serviceResult;
                if (result.Success)
                {
                    // Local copies are removed only after the server accepts the batch, so
                    // registrations from a failed upload remain in the store for the next
                    // UploadTimeReg call.
                    TimeRegManager.Current.DeleteResponse(timeRegs.Select(x => x.Id).ToList());
                }

                us.Procent = 100;
                Helper.Current.SendOnChunk(us);
                // The new Result carries only Success and Data from the service result.
                return new Result() {Success = result.Success, Data = result.Data};
            }
        }
    }
}
