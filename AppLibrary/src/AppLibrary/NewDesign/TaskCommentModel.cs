/*
 * Manages one task comment written while a task's status is being set, together with the status
 * schemes the comment must answer. Init must run first. It registers the instance as
 * QuestionResponseViewModel.Current.CommentModel, then loads an existing comment, reuses a draft
 * or creates and stores a new comment, and then loads the status's schemes and marks the ones
 * already answered. SaveLocally and SaveOnline check the status's requirements for documentation
 * and comment text. They then store or upload the comment and, when its status differs from the
 * task's, send a status-changed callback. SaveOptions turns the save settings into choices, and
 * SaveOptionClicked maps a chosen index back to a save mode. The finalizer removes the
 * registration if it still points here.
 */
using AppLibrary.Model;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.Task;
using AppLibrary.ViewModels.NewDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static AppLibrary.NewDesign.TaskCommentModel;
using Task = System.Threading.Tasks.Task;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace AppLibrary.NewDesign
{
    public class TaskCommentModel : ITaskSchemeModel
    {
        public bool HasScheme => schemes != null && schemes.Count > 0;
        private List<TaskStatusScheme> schemes;
        public TaskComment comment;

        ~TaskCommentModel()
        {
            if (QuestionResponseViewModel.Current.CommentModel == this)
                QuestionResponseViewModel.Current.CommentModel = null;
        }

        /// <summary>
        /// True when every required scheme has Answered set. A required scheme that is answered
        /// leaves SchemesForStatus, or is found in AnsweredSchemesForStatus if it allows more
        /// answers. Contains matches the same objects because both lists are filtered from schemes.
        /// </summary>
        public override bool AllRequiredSchemesAnswered
        {
            get
            {
                return SchemesForStatus.Where(x => x.Required && !AnsweredSchemesForStatus.Contains(x)).Count() == 0;
            }
        }

        /// <summary>
        /// Answered single-answer schemes drop out, while schemes allowing multiple answers stay
        /// offered after being answered.
        /// </summary>
        public override List<TaskStatusScheme> SchemesForStatus => schemes.Where(x => !x.Answered || x.AllowMultipleAnswers).ToList();

        public override List<TaskStatusScheme> AnsweredSchemesForStatus => schemes.Where(x => x.Answered).ToList();

        public enum ActionType
        {
            StatusChangedServer,
            StatusChangedLocal
        }
        public int StatusId { get; private set; }
        public TaskStatus TaskStatus { get; private set; }
        /// <summary>
        /// The draft is loaded even when an existing comment id is given, but it is used only when
        /// existingCommentId is 0 or less.
        /// </summary>
        public async Task Init(int statusId, int existingCommentId = -1)
        {
            StatusId = statusId;
            TaskStatus = Helper.Current.TaskStatusGetById(StatusId);
            QuestionResponseViewModel.Current.CommentModel = this;

            TaskComment draft = Database.TaskManager.Current.GetDraft(TaskViewModel.Current.TaskId, statusId);
            // If loading the existing comment fails, comment keeps its earlier value, which is
            // null on a first call, and then Init stops with no schemes.
            if(existingCommentId > 0)
            {
                Result r = Database.TaskManager.Current.GetTaskComment(existingCommentId);
                if (r.Success)
                    comment = r.Data as TaskComment; 
                if (comment == null)
                {
                    schemes = new List<TaskStatusScheme>();
                    return;
                }
            }
            else
            if (draft == null)
            {
                comment = new TaskComment
                {
                    TaskId = TaskViewModel.Current.TaskId,
                    StatusId = statusId > 0 ? statusId : TaskViewModel.Current.StatusId,
                    UserId = LoginHelper.Current.User.UserId,
                    UserName = LoginHelper.Current.User.Name
                };
            }
            else
                comment = draft;
            // Runs for new and draft comments and for an existing comment that loaded.
            ProjectModel.Current.TaskCommentProjectId = TaskViewModel.Current.ProjectId;

            if (ProjectModel.Current.SelectedProject == null)
            {
                Project selectedProject = await ProjectHelper.ProjectGet(TaskViewModel.Current.ProjectId);
                if(selectedProject != null)
                    ProjectModel.Current.SelectedProject = selectedProject;
            }

            // A comment is created in storage only when it is new, meaning no draft and no
            // existing id. It takes its Id from the create result before TaskCommentId and the
            // scheme lookups use it.
            await Task.Run(() =>
            {
                if (draft == null && existingCommentId <= 0)
                {
                    Result r = Helper.Current.TaskCommentCreate(comment);
                    comment.Id = (int)r.Data;
                }
                TaskModel.Current.TaskCommentId = comment.Id;
                
                schemes = (List<TaskStatusScheme>)Helper.Current.TaskStatusSchemeGetByStatus(StatusId).Data;
                List<SchemeResponseHeader> headers = Database.SchemeManager.Current.SchemeResponseHeaderFromTaskCommentGet(comment.Id).GetData<List<SchemeResponseHeader>>();
                // Counts stored response headers per SchemeId, for example two headers for a
                // scheme give AnswerCount 2 and Answered true. With no headers, the flags on the
                // loaded schemes are left unchanged.
                if (headers.Count > 0)
                {
                    foreach (TaskStatusScheme scheme in schemes)
                    {
                        scheme.AnswerCount = headers.Count(x => x.SchemeId == scheme.SchemeId);
                        scheme.Answered = scheme.AnswerCount > 0;
                    }
                }
            });
        }

        /// <summary>
        /// Returns Error before changing anything when the status requires documentation that is
        /// missing or text that is blank. A status that is not found skips both checks.
        /// </summary>
        public async Task<TaskSaveResult> SaveLocally(string text, bool isDraft = false)
        {
            TaskStatus ts = Helper.Current.TaskStatusGetById(StatusId);
            if (ts != null)
            {
                if (ts.RequireDocumentation && !DocumentationModel.Current.HasDocumentation)
                    return TaskSaveResult.Error;

                if (ts.RequireComment && string.IsNullOrWhiteSpace(text))
                    return TaskSaveResult.Error;
            }

            // Clears documentation that is present but empty before the comment is saved.
            if (!DocumentationModel.Current.HasDocumentation)
                DocumentationModel.Current.Delete();

            await Task.Run(async () =>
            {
                comment.Comment = text;
                comment.IsDraft = isDraft;
                comment.Datetime = DateTime.Now;
                // DidChangeStatus compares the comment's status with the task's current one, which
                // is also recorded as PreviousStatusId.
                comment.DidChangeStatus = !(comment.StatusId == TaskViewModel.Current.StatusId);
                comment.PreviousStatusId = TaskViewModel.Current.StatusId;
                comment.ProjectId = TaskViewModel.Current.ProjectId;

                Helper.Current.TaskCommentUpdate(comment);

                DocumentationModel.Current.CleanUp(false);

                // In Global mode the selected project is cleared here, so the later null check
                // skips clearing counts.
                if (MenuItemModel.Current.Mode == MenuItemModelMode.Global)
                    ProjectModel.Current.SelectedProject = null;

                // Both branches send StatusChangedLocal with the task id. Only a draft with a
                // changed status also clears project counts and sets ShouldRefresh.
                if (comment.StatusId != TaskViewModel.Current.StatusId && !isDraft)
                {
                    ViewModels.ViewModelMessageController.ViewModelResult viewModelResult = new ViewModelMessageController.ViewModelResult().AddData(TaskListViewModel.TASK_ID_KEY, TaskViewModel.Current.TaskId);
                    await ViewModels.ViewModelMessageController.TriggerAsyncCallback(typeof(TaskCommentModel), ActionType.StatusChangedLocal, viewModelResult);
                }
                else if (comment.StatusId != TaskViewModel.Current.StatusId)
                {
                    ViewModels.ViewModelMessageController.ViewModelResult viewModelResult = new ViewModelMessageController.ViewModelResult().AddData(TaskListViewModel.TASK_ID_KEY, TaskViewModel.Current.TaskId);
                    await ViewModels.ViewModelMessageController.TriggerAsyncCallback(typeof(TaskCommentModel), ActionType.StatusChangedLocal, viewModelResult);

                    if (ProjectModel.Current.SelectedProject != null)
                        await ProjectModel.Current.ClearCountsForSelectedProject(TaskViewModel.Current.ProjectId);

                    MenuItemModel.Current.ShouldRefresh = true;
                }
            });
            return TaskSaveResult.Ok;
        }

        /// <summary>
        /// Uses the same checks as SaveLocally but returns false instead of Error. Nothing is
        /// uploaded when a check fails.
        /// </summary>
        public async Task<bool> SaveOnline(string text)
        {
            TaskStatus ts = Helper.Current.TaskStatusGetById(StatusId);
            if (ts != null)
            {
                if (ts.RequireDocumentation && !DocumentationModel.Current.HasDocumentation)
                    return false;

                if (ts.RequireComment && string.IsNullOrWhiteSpace(text))
                    return false;
            }

            if (!DocumentationModel.Current.HasDocumentation)
                DocumentationModel.Current.Delete();

            comment.Comment = text;
            comment.Datetime = DateTime.Now;

            Result result = await Helper.Current.TaskCommentUpload(comment, 1, 1);

            // The project id is read before Global mode clears SelectedProject.
            int projectId = ProjectModel.Current.SelectedProject.Id;

            if (MenuItemModel.Current.Mode == MenuItemModelMode.Global)
                ProjectModel.Current.SelectedProject = null;

            // The callback, paging reset and documentation cleanup run whatever the upload result.
            // Only the return value reflects it.
            if (comment.StatusId != TaskViewModel.Current.StatusId)
            {
                ViewModels.ViewModelMessageController.ViewModelResult viewModelResult = new ViewModelMessageController.ViewModelResult().AddData(TaskListViewModel.TASK_ID_KEY, TaskViewModel.Current.TaskId);
                await ViewModels.ViewModelMessageController.TriggerAsyncCallback(typeof(TaskCommentModel), ActionType.StatusChangedServer, viewModelResult);

                if (ProjectModel.Current.SelectedProject != null)
                    await ProjectModel.Current.ClearCountsForSelectedProject(projectId);

                MenuItemModel.Current.ShouldRefresh = true;
            }
            ProjectModel.Current.ClearPaging();
            DocumentationModel.Current.CleanUp(false);

            return result.Success;
        }

        /// <summary>
        /// schemeId must belong to the loaded schemes. Each save raises AnswerCount by one, for
        /// example from 1 to 2, and records the latest header id.
        /// </summary>
        public void SchemeSaved(int schemeId, int headerId)
        {
            TaskStatusScheme scheme = schemes.FirstOrDefault(x => x.SchemeId == schemeId);
            scheme.Answered = true;
            scheme.AnswerCount++;
            scheme.HeaderId = headerId;
        }

        /// <summary>
        /// Links the documentation to this comment's id, so Init must have set the comment.
        /// </summary>
        public void SetDocumentation()
        {
            DocumentationModel.Current.SetResponseId(comment.Id, DocumentationType.Task);
            DocumentationModel.Current.SetTaskCommentId(comment.Id);
        }

        public async Task<bool> UpdateForScheme()
        {
            Result result = new Result();
            await Task.Run(() =>
            {
                result = Helper.Current.TaskCommentForSchemeUpdate(comment);
            });
            return result.Success;
        }

        /// <summary>
        /// Removes the comment's documentation, the comment itself and its scheme response headers,
        /// in that order, on a worker thread.
        /// </summary>
        public async Task Delete()
        {
            await Task.Run(() =>
            {
                DocumentationModel.Current.Delete();
                Helper.Current.TaskCommentDelete(comment.Id);
                Helper.Current.SchemeResponseHeadersDeleteForTaskComment(comment.Id);
            });
        }

        /// <summary>
        /// ShowOnSave gives Local, plus Server unless offline mode is on. Otherwise AlwaysLocal or
        /// offline mode gives only Local, AlwaysServer gives only Server, and any other mode gives
        /// an empty array.
        /// </summary>
        public string[] SaveOptions
        {
            get
            {
                List<string> options = new List<string>();
                if(SettingsValues.StandardSaveMode == SettingsValues.SaveMode.ShowOnSave)
                {
                    options.Add(GeneralTexts.TextSaveLocally);
                    if (SettingsHelper.Current.OfflineModeEnabled)
                        return options.ToArray();
                    options.Add(GeneralTexts.TextSaveOnServer);
                }
                else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysLocal || SettingsHelper.Current.OfflineModeEnabled)
                    options.Add(GeneralTexts.TextSaveLocally);
                else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysServer)
                    options.Add(GeneralTexts.TextSaveOnServer);

                return options.ToArray();
            }
        }

        /// <summary>
        /// Compares the option text rather than its position, so the index must come from the
        /// current SaveOptions. Indexes out of range or unknown texts give None.
        /// </summary>
        public SaveMode SaveOptionClicked(int index)
        {
            if (index >= 0 && index < SaveOptions.Length)
            {
                var option = SaveOptions[index];
                if (option.Equals(GeneralTexts.TextSaveLocally))
                    return SaveMode.Local;
                else if (option.Equals(GeneralTexts.TextSaveOnServer))
                    return SaveMode.Server;
            }
            return SaveMode.None;
        }
    }
}
