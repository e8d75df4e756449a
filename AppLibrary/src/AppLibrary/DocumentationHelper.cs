/*
 * Creates, edits, validates and uploads documentation records with their images, sounds and text
 * notes, working between local database managers and a remote documentation service. The local
 * methods stamp the logged-in user and fixed status codes, then hand the record to
 * DocumentationManager, and most of them return that manager's Result unchanged.
 * DocumentationSaveLocal and DocumentationUploadNew both run ValidateDocumentation first. The
 * upload then creates the header on the server and stores the returned server id. Next it sends
 * images, sounds and texts in that order, deletes each local item as soon as the server accepts
 * it, and reports progress through Helper.Current.SendOnChunk. Most service calls catch
 * ServiceException and other exceptions and return them as failed Results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.Service;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary
{
    public class DocumentationHelper
    {
        const int UploadChunkSize = 65536;

        /// <summary>
        /// Backing field for the one instance, created on first use of Current.
        /// </summary>
        static DocumentationHelper cCurrentInstance;
        /// <summary>
        /// The getter creates the instance on its first read and returns that same object on every
        /// later read. Because the constructor is private, this property is the only way to get an
        /// instance.
        /// </summary>
        public static DocumentationHelper Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new DocumentationHelper();
                }
                return cCurrentInstance;
            }
        }

        DocumentationHelper()
        {

        }

        #region Local

        /// <summary>
        /// Sets the user to the logged-in user and StatusId to 1 before inserting, overwriting any
        /// values the caller set.
        /// </summary>
        public Result DocumentationCreate(Documentation report)
        {
            report.UserId = LoginHelper.Current.UserId;
            report.StatusId = 1;
            return DocumentationManager.Current.DocumentationCreate(report);
        }

        /// <summary>
        /// Same steps as DocumentationCreate, but it unboxes result.Data as an int without checking
        /// Success. If the created Result carries no int, the cast throws instead of returning a
        /// value.
        /// </summary>
        public int Create(Documentation report)
        {
            report.UserId = LoginHelper.Current.UserId;
            report.StatusId = 1;

            var result = DocumentationManager.Current.DocumentationCreate(report);
            return (int)result.Data;
        }

        public int GetMediaCount(int reportId)
        {
            return DocumentationManager.Current.MediaCountOnDocumentation(reportId);
        }

        /// <summary>
        /// Stamps the media with the current local time, replacing any Datetime the caller gave.
        /// </summary>
        public Result DocumentationMediaCreate(DocumentationBase input)
        {
            input.Datetime = DateTime.Now;

            return DocumentationManager.Current.DocumentationMediaCreate(input);
        }

        public Result DocumentationMediaUpdate(DocumentationBase input)
        {
            return DocumentationManager.Current.DocumentationMediaUpdate(input);
        }

        public Result DocumentationMediaGet(int reportId, string type)
        {
            return DocumentationManager.Current.DocumentationMediaGet(reportId, type);
        }

        /// <summary>
        /// Returns null both when the lookup fails and when Data is not a DocumentationBase,
        /// because the as cast yields null.
        /// </summary>
        public DocumentationBase GetForIndex(int reportId, int index, string type, bool isSketch = false)
        {
            var r = DocumentationManager.Current.GetForIndex(reportId, index, type, isSketch);
            if (r.Success)
            {
                return r.Data as DocumentationBase;
            }

            return null;
        }

        public DocumentationBase GetSketchForIndex(int reportId, int index, string type)
        {
            var r = DocumentationManager.Current.GetSketchForIndex(reportId, index, type);
            if (r.Success)
            {
                return r.Data as DocumentationBase;
            }

            return null;
        }

        public Result DocumentationMediaDelete(int inputId)
        {
            return DocumentationManager.Current.DocumentationMediaDelete(inputId);
        }

        /// <summary>
        /// Unboxes r.Data as an int without looking at Success. This relies on the manager always
        /// putting a count in Data.
        /// </summary>
        public int SketchCount(int reportId)
        {
            var r = DocumentationManager.Current.SketchCount(reportId);
            return (int)r.Data;
        }

        public int DocumentationMediaCountByType(int reportId, string type, bool withoutSketches = false)
        {
            var r = DocumentationManager.Current.DocumentationMediaCountByType(reportId, type, withoutSketches);
            return (int)r.Data;
        }

        public Result DocumentationGet(int documentationId)
        {
            return DocumentationManager.Current.DocumentationGet(documentationId);
        }

        public Result DocumentationGetLastFailed(int projectId)
        {
            return DocumentationManager.Current.DocumentationGetLastFailed(projectId);
        }

        public Result DocumentationGetWaitingOrFailed(int projectId)
        {
            return DocumentationManager.Current.DocumentationGetWaitingOrFailed(projectId);
        }

        /// <summary>
        /// Takes the enterprise id from the scheme header that ResponseId points to, so the lookup
        /// must return an int in Data. TypeId is forced to 0. StatusId is left as the caller set
        /// it.
        /// </summary>
        public Result DocumentationCreateFromScheme(Documentation report)
        {
            var entR = SchemeManager.Current.GetEntrepriseIdFromSchemeByHeaderId(report.ResponseId);
            report.UserId = LoginHelper.Current.UserId;
            report.TypeId = 0;
            report.EntrepriseId = (int)entR.Data;

            return DocumentationManager.Current.DocumentationCreate(report);
        }

        /// <summary>
        /// StatusId is not set here and stays as the caller set it. Datetime is overwritten with
        /// the current time.
        /// </summary>
        public Result DocumentationCreateFromTask(Documentation report)
        {
            report.UserId = LoginHelper.Current.UserId;
            report.TypeId = 0; //Main project report
            report.Datetime = DateTime.Now;

            return DocumentationManager.Current.DocumentationCreate(report);
        }

        public Result DocumentationDelete(int reportId)
        {
            return DocumentationManager.Current.DocumentationDelete(reportId);
        }

        /// <summary>
        /// Always overwrites UserId with the logged-in user, so an update reassigns ownership to
        /// whoever is logged in.
        /// </summary>
        public Result DocumentationUpdate(Documentation report)
        {
            report.UserId = LoginHelper.Current.UserId;
            return DocumentationManager.Current.DocumentationUpdate(report);
        }

        /// <summary>
        /// Saving this as local documentation
        /// readyForSync = true => upload when possible
        /// readyForSync = false => only online
        /// </summary>
        /// <returns>The documentation local.</returns>
        /// <param name="report">Report.</param>
        /// <param name="readyForSync">If set to <c>true</c> ready for sync.</param>
        public Result DocumentationSaveLocal(Documentation report, bool readyForSync)
        {
            // A record with no media at all is deleted instead of saved, and the deletion still
            // reports success. An empty draft therefore disappears rather than waiting for sync.
            var c = DocumentationManager.Current.MediaCountOnDocumentation(report.Id);
            if (c == 0)
            {
                DocumentationManager.Current.DocumentationDelete(report.Id);
                return new Result
                {
                    Success = true
                };
            }

            // Validation may fill in date, name and user on the in-memory report. Those fills
            // reach the database only through the DocumentationUpdate that follows.
            var validate = ValidateDocumentation(report);
            if (validate.Success)
            {
                // For example, readyForSync true gives status 5 and false gives 1. The same value
                // goes to the header and to every media item of the record, so both carry the same
                // status.
                int status = readyForSync ? 5 : 1;
                report.StatusId = status;

                DocumentationManager.Current.DocumentationUpdate(report);
                DocumentationManager.Current.DocumentationMediaUpdateStatus(report.Id, status);

                // Update marked drawings as well with correct status
                DrawingManager.Current.UpdateMarkedDrawingStatus(report.Id, report.Id, 100, 3);
                // Marked drawings and map drawings are re-keyed here from the local id to the
                // local id, with the fixed values 100 and 3. The upload later re-keys them to the
                // server id with 5.
                MapDrawingManager.Current.UpdateStatus(report.Id, report.Id, 100, 3);
                
                return new Result { Success = true };
            }

            // On a validation failure nothing is written, and the caller gets the validation
            // Result with its message.
            return validate;
        }

        public Result ReportCountFromResponse(int responseId)
        {
            return DocumentationManager.Current.DocumentationCountFromScheme(responseId);
        }

        public Result DocumentationFromResponse(int responseId)
        {
            // Success stays true when the list is empty. Data is then null, so callers must check
            // Data as well as Success.
            var r = DocumentationManager.Current.DocumentationGetForScheme(responseId);
            if (r.Success)
            {
                return new Result
                {
                    Success = true,
                    Data = ((List<Documentation>)r.Data).FirstOrDefault()
                };
            }

            return r;
        }

        public Result DocumentationFromTask(int taskId)
        {
            // Same unwrapping as DocumentationFromResponse, but the lookup goes through
            // TaskManager by task id. An empty list gives Success with null Data.
            var r = TaskManager.Current.DocumentationGetForTask(taskId);
            if (r.Success)
            {
                return new Result
                {
                    Success = true,
                    Data = ((List<Documentation>)r.Data).FirstOrDefault()
                };
            }

            return r;
        }

        public Result DocumentationFromTaskComment(int taskCommentId)
        {
            // Same as DocumentationFromTask, keyed by a task comment id instead.
            var r = TaskManager.Current.DocumentationGetForTaskComment(taskCommentId);
            if (r.Success)
            {
                return new Result
                {
                    Success = true,
                    Data = ((List<Documentation>)r.Data).FirstOrDefault()
                };
            }

            return r;
        }

        public Result DocumentationCountReadyForSync()
        {
            return DocumentationManager.Current.DocumentationCountReadyForSync();
        }

        /// <summary>
        /// Make sure the report is ok before uploading to server
        /// </summary>
        /// <returns>The documentation upload.</returns>
        /// <param name="report">Report.</param>
        public Result ValidateDocumentation(Documentation report)
        {
            // Success starts false and only stays false when ProjectId is 0. Every other path ends
            // with Success true, because both branches of the user check set it. The report is
            // changed in place, and callers persist it.
            var r = new Result { Success = false };

            // Every rule is applied in turn: a missing or more-than-ten-years-old date is replaced,
            // a missing name is filled in, a missing project fails and a missing user is set.
            if (report.Datetime.Ticks == 0 || report.Datetime < DateTime.Now.AddYears(-10))
            {
                // A default DateTime has Ticks 0 and is replaced here, and so is any date more
                // than ten years before now.
                report.Datetime = DateTime.Now;
                r.Success = true;
            }
            if (String.IsNullOrWhiteSpace(report.DocumentationName))
            {
                // The fallback name is "Documentation_" followed by today's date in dd-MM-yyyy
                // form.
                report.DocumentationName = "Documentation_" + DateTime.Today.ToString("dd-MM-yyyy");
                r.Success = true;
            }
            // This check comes after the date and name fills, so those fills are applied to the
            // object even when validation then fails.
            if (report.ProjectId == 0)
            {
                //ProjectId mangler
                r.Message = "Project not set";
                return r;
            }
            if (report.UserId == 0)
            {
                report.UserId = LoginHelper.Current.UserId;
                r.Success = true;
            }
            else
            {
                // An existing user id is kept. Either branch marks the report as valid.
                r.Success = true;
            }
            return r;
        }

        /// <summary>
        /// This upload is used for both online (sync now) and offline (sync later)
        /// Therefore there are different status set on the documentation
        /// 1 - Created local
        /// 10 - Completed
        /// </summary>
        /// <returns>The documentation upload.</returns>
        /// <param name="report">Report.</param>
        public async Task<Result> DocumentationUploadNew(Documentation report, int numberOfImg, int numberOfSounds, int numberOfTxt, int current, int total)
        {
            // Any failed validation stops the upload before anything is sent.
            var valid = ValidateDocumentation(report);
            if(!valid.Success)
            {
                return valid;
            }

            var r = new Result();

            // Status 10 marks a header that already exists on the server. If an earlier run failed
            // partway through the media, a record reloaded with status 10 skips header creation
            // and reuses its stored ServerId.
            if (report.StatusId < 10)
            {
                r = new Result();
                try
                {
                    // The branches are checked in order ResponseId, TaskCommentId, TaskId, then
                    // the general path with TypeId. For example, TaskCommentId 7 with TaskId 3
                    // takes the task-comment call with 7.
                    if (report.ResponseId > 0)
                    {
                        r.Data = await DocumentationService.Current.CreateDocumentationHeaderScheme(report, report.ResponseId);
                    }
                    else if (report.TaskCommentId > 0)
                    {
                        r.Data = await DocumentationService.Current.CreateDocumentationHeaderTask(report, report.TaskCommentId);
                    }
                    else if (report.TaskId > 0)
                    {
                        r.Data = await DocumentationService.Current.CreateDocumentationHeaderTask(report, report.TaskId);
                    }
                    else
                    {
                        r.Data = await DocumentationService.Current.CreateDocumentationHeaderGenerel(report, report.TypeId);
                    }
                    // A returned server id above 0 counts as success. r.Data must hold an int
                    // here.
                    r.Success = (int)r.Data > 0;
                }
                catch (ServiceException ex)
                {
                    r.Success = false;
                    r.MessageId = ex.Error.StatusCode;
                    r.Message = ex.Error.Message;
                }
                catch (Exception ex)
                {
                    r.Success = false;
                    r.MessageId = -1;
                    r.Message = "Ukendt fejl - " + ex.ToString();
                }

                if (!r.Success)
                {
                    return r;
                }

                // The server id, status 10, media status 5 and the re-keyed drawings are all saved
                // before any media is sent. The later drawing lookups use ServerId, so they depend
                // on this re-keying.
                int serverId = Convert.ToInt32(r.Data);
                report.ServerId = serverId;
                report.StatusId = 10; //Documentation created
                DocumentationManager.Current.DocumentationUpdate(report);
                DocumentationManager.Current.DocumentationMediaUpdateStatus(report.Id, 5);
                DrawingManager.Current.UpdateMarkedDrawingStatus(report.Id, report.ServerId, 100, 5);
                MapDrawingManager.Current.UpdateStatus(report.Id, report.ServerId, 100, 5);
            }

            Result rImg = null;
            // The image list is read on a thread-pool thread. rImg is assigned inside the lambda
            // and read only after the await finishes.
            await Task.Run(() =>
            {
                rImg = DocumentationManager.Current.DocumentationMediaGet(report.Id, "image");
            });
            
            if (!rImg.Success)
            {
                return rImg;
            }

            // A 1-based counter of uploaded files, used for progress. Skipped images do not
            // advance it, and it restarts at 1 for sounds and for texts.
            var currentlyAt = 1;

            foreach (DocumentationBase media in (List<DocumentationBase>)rImg.Data)
            {
                // The image list is expected to hold only DocumentationImage objects. Any other
                // type gives null from the as cast.
                var img = media as DocumentationImage;
                // Images flagged ShouldNotBeUploaded are removed locally without being sent, so
                // they also vanish once the upload runs.
                if (!img.ShouldNotBeUploaded)
                {
                    UploadState state = new UploadState
                    {
                        CurrentTypeNumber = current,
                        NumberOfTypes = total,
                        TotalOfFiles = numberOfImg,
                        Type = UploadState.FileType.Image,
                        Procent = 0,
                        CurrentFileNumber = currentlyAt
                    };

                    // Notify working at some item
                    Helper.Current.SendOnChunk(state);

                    // Each file gets a fresh GUID as its name, with Offset 0 and FileSize equal to
                    // the byte length of the content. HeaderId ties the file to the server header.
                    FileData fileData = new FileData
                    {
                        HeaderId = report.ServerId,
                        FileName = Guid.NewGuid().ToString(),
                        FileExtenstion = img.Extension,
                        FileSize = img.Content.Length,
                        Datetime = img.Datetime,
                        Description = img.Description,
                        Offset = 0
                    };

                    r = new Result();
                    try
                    {
                        // After the server accepts an image it is deleted locally at once. If a
                        // later item fails, only unsent media remain for the next attempt.
                        r.Success = await DocumentationService.Current.CreateDocumentationImage(fileData, img.Content, state);
                        if (r.Success)
                        {
                            DocumentationManager.Current.DocumentationMediaDelete(img.Id);

                            state = new UploadState
                            {
                                CurrentTypeNumber = current,
                                NumberOfTypes = total,
                                TotalOfFiles = numberOfImg,
                                Type = UploadState.FileType.Image,
                                Procent = 100,
                                CurrentFileNumber = currentlyAt
                            };
                            Helper.Current.SendOnChunk(state);
                        }
                        else
                        {
                            // A false reply from the service stops the whole upload with a fixed
                            // message. The current and remaining items stay stored locally.
                            r.Success = false;
                            r.MessageId = -1;
                            r.Message = "Der skete en ukendt fejl";
                            return r;
                        }
                    }
                    catch (ServiceException ex)
                    {
                        // The status code and message from the service error go back to the
                        // caller, and the rest of the upload is abandoned.
                        r.Success = false;
                        r.MessageId = ex.Error.StatusCode;
                        r.Message = ex.Error.Message;
                        return r;
                    }
                    catch (Exception ex)
                    {
                        r.Success = false;
                        r.MessageId = -1;
                        r.Message = "Ukendt fejl - " + ex.ToString();
                        return r;
                    }

                    currentlyAt++;
                }
                else
                {
                    DocumentationManager.Current.DocumentationMediaDelete(img.Id);
                }
            }

            // Sounds are read directly on the calling thread. Unlike images, they have no skip
            // flag, so every stored sound is sent.
            var rSound = DocumentationManager.Current.DocumentationMediaGet(report.Id, "sound");
			if(!rSound.Success)
			{
				return rSound;
			}
			currentlyAt = 1;

			foreach (DocumentationBase media in (List<DocumentationBase>)rSound.Data)
			{
				DocumentationSound sound = media as DocumentationSound;


                var state = new UploadState
                {
                    CurrentTypeNumber = current,
                    NumberOfTypes = total,
                    TotalOfFiles = numberOfSounds,
                    Type = UploadState.FileType.Sound,
                    Procent = 0,
                    CurrentFileNumber = currentlyAt
                };

                // Notify working at some item
                Helper.Current.SendOnChunk(state);


                // Sound files carry no Description. The other FileData fields follow the same
                // rules as for images.
                FileData fileData = new FileData
                {
                    HeaderId = report.ServerId,
                    FileName = Guid.NewGuid().ToString(),
                    FileExtenstion = sound.Extension,
                    FileSize = sound.Content.Length,
                    Datetime = sound.Datetime,
                    Offset = 0
                };

				r = new Result();
                try
                {
                    r.Success = await DocumentationService.Current.CreateDocumentationSound(fileData, sound.Content, state);
					if (r.Success)
					{
                        state = new UploadState
                        {
                            CurrentTypeNumber = current,
                            NumberOfTypes = total,
                            TotalOfFiles = numberOfSounds,
                            Type = UploadState.FileType.Sound,
                            Procent = 100,
                            CurrentFileNumber = currentlyAt
                        };
                        // The local sound is deleted before the 100% progress notice, in the same
                        // order as for images.
                        DocumentationManager.Current.DocumentationMediaDelete(sound.Id);

                        // Notify working at some item
                        Helper.Current.SendOnChunk(state);
                    }
					else
					{
						r.Success = false;
						r.MessageId = -1;
						r.Message = "Der skete en ukendt fejl";
						return r;
					}
                }
                catch (ServiceException ex)
                {
                    r.Success = false;
                    r.MessageId = ex.Error.StatusCode;
                    r.Message = ex.Error.Message;
                    return r;
                }
                catch (Exception ex)
                {
                    r.Success = false;
                    r.MessageId = -1;
                    r.Message = "Ukendt fejl - " + ex.ToString();
                    return r;
                }

                currentlyAt++;
			}

			// Text notes are the third and last media kind to be sent.
			var rTxt = DocumentationManager.Current.DocumentationMediaGet(report.Id, "text");
			if(!rTxt.Success)
			{
				return rTxt;
			}
			
			currentlyAt = 1;
			// Upload text (memo) if any
			foreach (DocumentationBase media in (List<DocumentationBase>)rTxt.Data)
			{
				DocumentationText text = media as DocumentationText;

                var state = new UploadState
                {
                    CurrentTypeNumber = current,
                    NumberOfTypes = total,
                    TotalOfFiles = numberOfTxt,
                    Type = UploadState.FileType.Text,
                    Procent = 0,
                    CurrentFileNumber = currentlyAt
                };

                // Notify working at some item
                Helper.Current.SendOnChunk(state);

				// The text object is given the server header id and sent as it is, without
				// wrapping it in FileData.
				text.DocumentationHeaderId = report.ServerId;
				r = new Result();

                try
                {
                    int resultId = await DocumentationService.Current.CreateDocumentationText(text);

                    // -1 from the service means the text was rejected. That failure returns a
                    // Result with neither message nor MessageId set.
                    if (resultId != -1)
					{                        
                        DocumentationManager.Current.DocumentationMediaDelete(text.Id);
					}
					else
					{
						return new Result
						{
							Success = false
						};
                    }

                    state = new UploadState
                    {
                        CurrentTypeNumber = current,
                        NumberOfTypes = total,
                        TotalOfFiles = numberOfTxt,
                        Type = UploadState.FileType.Text,
                        Procent = 100,
                        CurrentFileNumber = currentlyAt
                    };

                    // Notify working at some item
                    Helper.Current.SendOnChunk(state);
                }
				catch (ServiceException ex)
                {
                    r.Success = false;
                    r.MessageId = ex.Error.StatusCode;
                    r.Message = ex.Error.Message;
                    return r;
                }
                catch (Exception ex)
                {
                    r.Success = false;
                    r.MessageId = -1;
                    r.Message = "Ukendt fejl - " + ex.ToString();
                    return r;
                }

                currentlyAt++;
            }

            // Marked drawing
            var rDrawing = Helper.Current.GetMarkedDrawingByResponse(report.ServerId, 100);
            // The lookup is keyed by the server id with the value 100, matching the re-keying done
            // after the header was created. Null Data means there is no marked drawing to send.
            if (!rDrawing.Success)
            {
                return rDrawing;
            }

            if(rDrawing.Data != null)
            {
                var m = (MarkedDrawing)rDrawing.Data;
                // The drawing is sent with 1 and 1 as its progress position, and any failure ends
                // the upload before the local record is deleted.
                var uploadResult = await Helper.Current.UploadMarkedDrawing(m, 1, 1);
                if (!uploadResult.Success)
                {
                    return uploadResult;
                }
            }

            // Map drawing
            var rMaps = Helper.Current.GetMapDrawingByResponse(report.ServerId, 100);
            if (!rMaps.Success)
            {
                return rMaps;
            }

            // A map drawing without an image is skipped. Once both drawing steps pass, the local
            // header is deleted and that deletion's Result becomes the result of the upload.
            if (rMaps.Data != null)
            {
                var m = (MapDrawing)rMaps.Data;
                if (m.Image != null)
                {
                    var mapuploadResult = await Helper.Current.UploadMapDrawing(m, 1, 1);
                    if (!mapuploadResult.Success)
                    {
                        return mapuploadResult;
                    }
                }
            }

            // Documentation complete
            return DocumentationManager.Current.DocumentationDelete(report.Id);
        }

        /// <summary>
        /// Gets the documentation from server.
        /// </summary>
        /// <returns>The documentation from server.</returns>
        /// <param name="documentationHeaderId">ID of the Documentation header on the server.</param>
        public async Task<Result> DocumentationGetFromServer(int documentationHeaderId)
        {
            // Success is set whenever the service call returns without throwing, even if the
            // returned list is null or empty.
            var r = new Result();

            try
            {
                var list = await DocumentationService.Current.DocumentationGet(documentationHeaderId);
                r.Success = true;
                r.Data = list;
            }
            catch (ServiceException ex)
            {
                r.Success = false;
                r.MessageId = ex.Error.StatusCode;
                r.Message = ex.Error.Message;
            }
            catch (Exception ex)
            {
                r.Success = false;
                r.MessageId = -1;
                r.Message = "Ukendt fejl - " + ex.ToString();
            }

            return r;
        }

        public async Task<Result> DocumentationGetMyForShow(int projectId, int menuItemId, int from, int to)
        {
            var r = new Result();

            try
            {
                r.Data = await DocumentationService.Current.DocumentationGetMy(projectId, menuItemId, from, to);
                // Success is set only when data came back. A null reply leaves Success at its
                // initial value, with no message.
                if(r.Data != null)
                {
                    r.Success = true;
                }
            }
            catch (ServiceException ex)
            {
                r.Success = false;
                r.MessageId = ex.Error.StatusCode;
                r.Message = ex.Error.Message;
            }
            catch (Exception ex)
            {
                r.Success = false;
                r.MessageId = -1;
                r.Message = "Ukendt fejl - " + ex.ToString();
            }

            return r;
        }

        public async Task<Result> DocumentationGetAllForShow(int projectId, int menuItemId, int from, int to)
        {
            var r = new Result();

            try
            {
                // Same handling as DocumentationGetMyForShow, but the call fetches every user's
                // documentation instead of only the current user's.
                r.Data = await DocumentationService.Current.DocumentationGetAll(projectId, menuItemId, from, to);
                if (r.Data != null)
                {
                    r.Success = true;
                }
            }
            catch (ServiceException ex)
            {
                r.Success = false;
                r.MessageId = ex.Error.StatusCode;
                r.Message = ex.Error.Message;
            }
            catch (Exception ex)
            {
                r.Success = false;
                r.MessageId = -1;
                r.Message = "Ukendt fejl - " + ex.ToString();
            }

            return r;
        }


        /// <summary>
        /// Requests a report with the id's for the reports selected in my report list
        /// </summary>
        /// <param name="idList">List of id's for all reports requested</param>
        /// <returns></returns>
        public async Task<Result> DownloadDocumentationReport(List<int> idList)
        {
            // No exceptions are caught here, so service errors propagate to the caller. The
            // service's Result is returned as is.
            var r = await DocumentationService.Current.DownloadReport(idList);

            return r;
        }

        /// <summary>
        /// Sends a report to employee emails, and response email, if any
        /// </summary>
        /// <param name="mail">Mail.</param>
        public async Task<Result> SendDocumentationReport(ServiceEmailRapport mail)
        {
			var r = new Result();
			try
			{
                // Success only means that the call finished without throwing.
                await DocumentationService.Current.DocumentationSendRapport(mail);
			    r.Success = true;
			}
			catch (ServiceException ex)
			{
				r.Success = false;
				r.MessageId = ex.Error.StatusCode;
				r.Message = ex.Error.Message;
			}
			catch (Exception ex)
			{
				r.Success = false;
				r.MessageId = -1;
				r.Message = "Ukendt fejl - " + ex.ToString();
			}

			return r;
        }

        /// <summary>
        /// Copies by pointing each fetched media object at the target header and creating it again.
        /// Images, sounds and texts are handled in that order. A failed fetch stops the copy, and
        /// kinds copied before it stay copied.
        /// </summary>
        public Result CopyDocMedia(int fromDocId, int toDocId)
        {
            // images
            var r = DocumentationManager.Current.DocumentationMediaGet(fromDocId, "image");
            if(!r.Success)
            {
                return r;
            }
            foreach(DocumentationBase media in (List<DocumentationBase>)r.Data)
            {
                media.DocumentationHeaderId = toDocId;
                DocumentationManager.Current.DocumentationMediaCreate(media);
            }

			// sound
            r = DocumentationManager.Current.DocumentationMediaGet(fromDocId, "sound");
			if (!r.Success)
			{
				return r;
			}
			foreach (DocumentationBase media in (List<DocumentationBase>)r.Data)
			{
				media.DocumentationHeaderId = toDocId;
                DocumentationManager.Current.DocumentationMediaCreate(media);
			}

			// txt
			r = DocumentationManager.Current.DocumentationMediaGet(fromDocId, "text");
			if (!r.Success)
			{
				return r;
			}
			foreach (DocumentationBase media in (List<DocumentationBase>)r.Data)
			{
				media.DocumentationHeaderId = toDocId;
                DocumentationManager.Current.DocumentationMediaCreate(media);
			}

            return new Result { Success = true };
        }
        #endregion
    }

    /// <summary>
    /// Describes one file sent to the server. The upload fills every field except Buffer, always
    /// with Offset 0 and FileSize equal to the byte length of the content.
    /// </summary>
    public class FileData
    {
        public int HeaderId { get; set; } //Id returned from server on the documentation header

        //Filedata
        public string FileName { get; set; }
        public string FileExtenstion { get; set; }
        public DateTime Datetime { get; set; }
        public string Description { get; set; }
        public string Buffer { get; set; }
        public long Offset { get; set; }
        public long FileSize { get; set; }
    }

    public class ProjectInputPhrase
    {
        public int Id { get; set; }
        public int MasterProjectId { get; set; }
        public string Phrase { get; set; }
        public int MenuItemId { get; set; }
        public List<int> EntrepriseIds { get; set; }

        /// <summary>
        /// Starts EntrepriseIds as an empty list, so callers can add ids without a null check.
        /// </summary>
        public ProjectInputPhrase()
        {
            EntrepriseIds = new List<int>();
        }
    }

    /// <summary>
    /// A progress snapshot passed to Helper.Current.SendOnChunk. During an upload each media item
    /// gets a new object with Procent 0 before sending and another with Procent 100 after success.
    /// The type position comes from the caller's current and total values.
    /// </summary>
    public class UploadState
    {
        public enum FileType
        {
            Image,
            Sound,
            Text,
            Deviation,
            Scheme,
            SchemeResponse,
            Drawing,
            Database,
            Map,
            TimeReg
        };

        /// <summary>
        /// Total of files e.g documentation has 3 images
		/// </summary>
		/// <value>The total of files.</value>
        public int TotalOfFiles { get; set; }
        /// <summary>
        /// Current file number
		/// </summary>
		/// <value>The current file number.</value>
        public int CurrentFileNumber { get; set; }
        
		/// <summary>
		/// Total of types e.g 2
		/// 1 part for images
		/// 2 part for text (notes)
		/// </summary>
		/// <value>The number of types.</value>
		public int NumberOfTypes { get; set; }
		/// <summary>
 		/// Active type
		/// </summary>
		/// <value>The current type number.</value>
		public int CurrentTypeNumber { get; set; }
        
        /// <summary>
        /// Procent on current file
        /// </summary>
        /// <value>The procent on the current file.</value>
        public float Procent { get; set; }
        /// <summary>
        /// The documentation upload only uses Image, Sound and Text.
        /// </summary>
        public FileType Type { get; set; }


    }
}
