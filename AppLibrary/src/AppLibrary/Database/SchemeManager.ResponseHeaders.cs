/*
 * Reads, updates and deletes rows of the SQLite table schemes_response_header and the
 * schemes_question_response rows linked to them. Each method opens its own connection from
 * mConnectionString and runs one command. Writes run inside a transaction that is committed after
 * the command. Any exception is turned into a Result with Success false and the exception text in
 * Message. Readers map each row column by column into a SchemeResponseHeader and then attach its
 * question responses by calling SchemeQuestionResponsesByHeader or
 * SchemeQuestionResponsesByHeaderNoResult. A question response's HeaderId can hold either a
 * header's local Id or its ServerId, so lookups and deletes check both keys.
 */
namespace AppLibrary.Database
{
    using AppLibrary.Model;
    using Mono.Data.Sqlite;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AppCenter.Crashes;
    using System;
    using AppLibrary;

    /// <summary>
    /// Class <c>SchemeManager</c> Base class that contains all methods for schemes.
    /// </summary>
    public partial class SchemeManager
    {
        /// <summary>
        /// Method that updates tasks within a scheme response header.
        /// </summary>
        /// <param name="oldTaskId">The oldTaskId<see cref="int"/>.</param>
        /// <param name="newTaskId">The newTaskId<see cref="int"/>.</param>
        /// <param name="status">The status<see cref="int"/>.</param>
        /// <returns>The <see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderUpdateTaskStatus(int oldTaskId, int newTaskId, int status)
        {
            // Covers the whole operation, from opening the connection to the commit, so callers
            // learn of a failure only through Result.Success and never through a thrown exception.
            try
            {

                // Each call gets a fresh connection. If ExecuteNonQuery throws, Commit is never
                // reached and the using blocks dispose the transaction and connection, so the
                // update is not kept.
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            // Binds the command to the transaction so that its write is covered by
                            // the Commit below.
                            command.Transaction = transaction;
                            // The status picks the statement. Below 5, only StatusId and TaskId
                            // change. At 5 or above, TaskCommentId is also set to the new task id.
                            // Example: status 5, oldTaskId 12, newTaskId 340 gives every row with
                            // TaskId 12 the values StatusId 5, TaskId 340 and TaskCommentId 340.
                            if (status < 5)
                            {
                                // Matching on TaskId updates every header linked to the old task,
                                // so several rows can change at once. If no row matches, the call
                                // still succeeds.
                                command.CommandText = "update schemes_response_header set StatusId=@StatusId, TaskId=@NewTaskId where TaskId=@OldTaskId;";
                                command.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = status;
                                command.Parameters.Add("OldTaskId", System.Data.DbType.Int32).Value = oldTaskId;
                                command.Parameters.Add("NewTaskId", System.Data.DbType.Int32).Value = newTaskId;
                            }
                            else
                            {
                                // The @NewTaskId placeholder appears twice in the statement, and
                                // the single NewTaskId parameter fills both.
                                command.CommandText = "update schemes_response_header set StatusId=@StatusId, TaskId=@NewTaskId, TaskCommentId=@NewTaskId where TaskId=@OldTaskId;";
                                command.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = status;
                                command.Parameters.Add("OldTaskId", System.Data.DbType.Int32).Value = oldTaskId;
                                command.Parameters.Add("NewTaskId", System.Data.DbType.Int32).Value = newTaskId;
                            }

                            // The affected-row count is discarded, so the caller cannot tell
                            // whether any header matched oldTaskId.
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }

                    }
                    connection.Close();
                }
                // Success true means only that no exception occurred, not that a row was changed.
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                // ToString includes the exception type and stack trace as well as its message.
                return new Result { Success = false, Message = ex.ToString() };
            }

        }

        /// <summary>
        /// Method that updates task comments within a scheme response header.
        /// </summary>
        /// <param name="oldTaskCommentId">The oldTaskCommentId<see cref="int"/>.</param>
        /// <param name="newTaskCommentId">The newTaskCommentId<see cref="int"/>.</param>
        /// <param name="status">The status<see cref="int"/>.</param>
        /// <returns>The <see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderUpdateTaskCommentStatus(int oldTaskCommentId, int newTaskCommentId, int status)
        {
            // Follows the same pattern as SchemeResponseHeaderUpdateTaskStatus but keys on
            // TaskCommentId. The status is written with no threshold branch.
            try
            {

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            // Example: oldTaskCommentId 8, newTaskCommentId 215, status 3 gives
                            // every row with TaskCommentId 8 the values StatusId 3 and
                            // TaskCommentId 215. TaskId stays untouched.
                            command.CommandText = "update schemes_response_header set StatusId=@StatusId, TaskCommentId=@NewTaskCommentId where TaskCommentId=@OldTaskCommentId;";
                            command.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = status;
                            command.Parameters.Add("OldTaskCommentId", System.Data.DbType.Int32).Value = oldTaskCommentId;
                            command.Parameters.Add("NewTaskCommentId", System.Data.DbType.Int32).Value = newTaskCommentId;

                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }

                    }
                    connection.Close();
                }
                // Returned even when no row had the old task comment id.
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Moves one header, found by its local Id, to another scheme by rewriting SchemeId.
        /// Question responses are linked through HeaderId rather than the scheme, so they stay
        /// attached to the header.
        /// </summary>
        internal Result SchemeResponseHeaderChangeScheme(int headerId, int newSchemeId)
        {
            try
            {

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            // Keys on the local Id, not ServerId. An id that matches no row leaves
                            // the table unchanged and still returns Success true.
                            command.CommandText = "update schemes_response_header set SchemeId=@SchemeId where Id=@HeaderId;";
                            command.Parameters.Add("SchemeId", System.Data.DbType.Int32).Value = newSchemeId;
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = headerId;

                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }

                    }
                    connection.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Overwrites the SendOrderToEmails text of one header, found by local Id, with the given
        /// string as it stands.
        /// </summary>
        internal Result SchemeResponseHeaderUpdateSendTo(int headerId, string sendOrderToEmails)
        {
            try
            {

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            command.CommandText = "update schemes_response_header set SendOrderToEmails=@SendOrderToEmails where Id=@HeaderId;";
                            // AddWithValue infers the parameter type from the string, whereas the
                            // id parameter is explicitly typed Int32.
                            command.Parameters.AddWithValue("SendOrderToEmails", sendOrderToEmails);
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = headerId;

                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }

                    }
                    connection.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Method that retrieves scheme response headers by scheme type.
        /// </summary>
        /// <param name="projectId">The projectId<see cref="int"/>.</param>
        /// <param name="schemeTypeId">The schemeTypeId<see cref="int"/>.</param>
        /// <param name="schemeIds">The schemeIds<see cref="List{int}"/>.</param>
        /// <returns>List os schemes filtered by type<see cref="Result"/>.</returns>
        internal Result GetSchemeResponseHeaderBySchemeType(int projectId, int schemeTypeId, List<int> schemeIds)
        {
            // Returns the project's headers that are not at StatusId 10 and are not tied to a task
            // or task comment. For each one it loads its question responses.
            try
            {
                // Stays empty when nothing matches. An empty list is still returned with Success
                // true.
                List<SchemeResponseHeader> schemeResponseHeaders = new List<SchemeResponseHeader>();

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        // A row qualifies if its MenuItemId equals schemeTypeId or its SchemeId is
                        // in schemeIds. A TaskId or TaskCommentId of NULL or 0 counts as unlinked.
                        // schemeIds is joined into the SQL text, so [3, 7] becomes "IN (3,7)". An
                        // empty list becomes "IN ()", which SQLite treats as matching nothing,
                        // leaving only the MenuItemId test. A null list makes string.Join throw,
                        // and the catch turns that into a failed Result.
                        command.CommandText = @"SELECT srh.*
                                            FROM schemes_response_header srh 
                                            WHERE (srh.MenuItemId=@SchemeTypeId OR srh.SchemeId IN (" + string.Join(",", schemeIds) + @")) AND srh.ProjectId=@ProjectId AND srh.StatusId != 10 AND (TaskId IS NULL OR TaskId = 0) AND (TaskCommentId IS NULL OR TaskCommentId = 0);";
                        command.Parameters.Add("SchemeTypeId", System.Data.DbType.Int32).Value = schemeTypeId;
                        command.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = projectId;

                        // Each row read produces one header. The reader stays open while the
                        // nested question lookups run.
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader header = new SchemeResponseHeader();
                                // Integer columns go through ToString and Convert.ToInt32. A NULL
                                // column becomes an empty string, which throws FormatException.
                                // The catch then discards the whole list and returns a failure.
                                header.Id = Convert.ToInt32(reader["Id"].ToString());
                                header.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                header.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                // Flag columns are true only when their text is exactly "1". Any
                                // other value, including NULL, gives false.
                                header.IsOverdue = reader["IsOverdue"].ToString().Equals("1");
                                header.PredefinedCheckPointId = Convert.ToInt32(reader["PredefinedCheckpointId"].ToString());
                                header.MenuItemId = Convert.ToInt32(reader["MenuItemId"].ToString());
                                header.DrawingRevId = Convert.ToInt32(reader["DrawingRevId"].ToString());
                                header.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                // Unlike SchemeResponseHeaderGetAll and SchemeResponseHeaderGet, a
                                // date that does not parse does not fail the call. Date keeps
                                // whatever value the new SchemeResponseHeader started with.
                                string dateString = reader["Datetime"].ToString();
                                DateTime date;
                                if (DateTime.TryParse(dateString, out date))
                                {
                                    header.Date = date;
                                }
                                header.Name = reader["Name"].ToString();
                                header.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                header.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                header.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                header.Done = reader["Done"].ToString().Equals("1");
                                header.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                header.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                header.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                header.HasAnsweredEmailPrompt = reader["HasAnsweredEmailPrompt"].ToString().Equals("1");
                                header.EmailRecipients = reader["EmailRecipients"].ToString();
                                if (header.SignedSignatureRules == null) { header.SignedSignatureRules = ""; }
                                int taskId;
                                // TryParse lets a NULL or non-numeric TaskId leave the property
                                // unset instead of throwing, unlike the integer columns above.
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    header.TaskId = taskId;
                                }
                                int taskCommentId;
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    header.TaskCommentId = taskCommentId;
                                }

                                List<SchemeQuestionResponse> questions;

                                // Question responses are looked up first under the header's
                                // ServerId, when it has one greater than 0. Example: ServerId 500
                                // with four responses stored under HeaderId 500 gives the header
                                // those four.
                                if (header.ServerId > 0)
                                {
                                    List<SchemeQuestionResponse> serverQuestions = SchemeQuestionResponsesByHeaderNoResult(header.ServerId);
                                    if (serverQuestions != null && serverQuestions.Count > 0)
                                    {
                                        header.Questions.AddRange(serverQuestions);
                                    }
                                }

                                // The local Id lookup contributes only when the ServerId lookup
                                // added nothing, so responses linked by local Id act as a
                                // fallback. Example: header Id 12 with ServerId 0 gets the
                                // responses stored under HeaderId 12.
                                questions = SchemeQuestionResponsesByHeaderNoResult(header.Id);
                                if (!header.Questions.Any() && questions != null && questions.Count > 0)
                                {
                                    header.Questions.AddRange(questions);
                                }

                                schemeResponseHeaders.Add(header);
                            }
                            reader.Close();
                        }
                    }
                    connection.Close();
                }

                // Data holds a List of SchemeResponseHeader, which callers cast back from object.
                return new Result { Success = true, Data = schemeResponseHeaders };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Method that deletes scheme response header by id.
        /// </summary>
        /// <param name="responseHeaderId">The responseHeaderId<see cref="int"/>.</param>
        /// <returns>The <see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderDelete(int responseHeaderId)
        {
            // Removes one header and every question response linked to it by either key, all in
            // one transaction, so either everything is removed or nothing is.
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            // The three statements run in order in a single command. The first
                            // removes responses whose HeaderId equals the header's ServerId, which
                            // the subquery reads from the header row. That is why it must run
                            // before the header itself is deleted in the third statement. Example:
                            // header Id 12 with ServerId 500 loses responses under HeaderId 500,
                            // then those under 12, then the header row.
                            command.CommandText = @"delete from schemes_question_response 
                                                where HeaderId=(SELECT srh.ServerId FROM schemes_response_header srh WHERE srh.Id=@HeaderId);";

                            // Removes the responses linked by local Id.
                            command.CommandText += @"delete from schemes_question_response where HeaderId=@HeaderId;";

                            command.CommandText += @"delete from schemes_response_header where Id=@HeaderId;";

                            // One parameter supplies @HeaderId to all three statements.
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = responseHeaderId;
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    connection.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes every header linked to one task comment by fetching them with
        /// SchemeResponseHeaderFromTaskCommentGet and calling SchemeResponseHeaderDelete on each
        /// one. Each delete runs in its own transaction.
        /// </summary>
        internal Result SchemeResponseHeadersDeleteForTaskComment(int taskCommentId)
        {
            // This method has no try block, unlike the others here, so an exception from the
            // lookup or the loop reaches the caller.
            List<SchemeResponseHeader> responseHeadersList = new List<SchemeResponseHeader>();
            Result response = SchemeResponseHeaderFromTaskCommentGet(taskCommentId);
            // The as cast yields a list only when Data holds a List of SchemeResponseHeader.
            responseHeadersList = response.Data as List<SchemeResponseHeader>;
            foreach (var responseHeader in responseHeadersList)
            {
                // The Result of each delete is not inspected, so one failed delete does not stop
                // the rest.
                SchemeResponseHeaderDelete(responseHeader.Id);
            }

            // Success true reflects only that the loop finished.
            return new Result { Success = true };
        }

        /// <summary>
        /// Method that deletes scheme responses previously sent to server and responses marked as deleted.
        /// </summary>
        /// <param name="responseHeaderId">The responseHeaderId<see cref="int"/>.</param>
        /// <returns>The response <see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderDeleteDoneSync(int responseHeaderId)
        {
            // The deletes are table-wide, selected by status alone, and run as one transaction.
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Four statements run in order. The first removes status 9 responses
                            // whose HeaderId matches the ServerId of a status 9 header. It needs
                            // those headers to still exist for the join, so it runs before they
                            // are deleted. The second removes all status 9 headers. The last two
                            // remove every status 10 response and header. Example: a status 9
                            // header with ServerId 500 loses its status 9 responses under HeaderId
                            // 500, while a status 7 response under 500 stays.
                            command.CommandText =
    @"DELETE FROM schemes_question_response
                                                WHERE Id in (
                                                    SELECT sqr.Id
                                                    FROM schemes_question_response sqr 
                                                    INNER JOIN schemes_response_header srh ON sqr.HeaderId = srh.ServerId
                                                    WHERE sqr.StatusId=9 AND srh.StatusId=9
                                                );";

                            command.CommandText += @"delete from schemes_response_header where StatusId=9;";
                            command.CommandText += @"delete from schemes_question_response where StatusId=10;";
                            command.CommandText += @"delete from schemes_response_header where StatusId=10;";
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = responseHeaderId;
                            // Mono.Data.Sqlite runs the statements of a multi-statement command
                            // text one after another.
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                        connection.Close();
                    }
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Performs only the first two steps of SchemeResponseHeaderDeleteDoneSync. It removes
        /// status 9 responses joined to status 9 headers by ServerId, then the status 9 headers,
        /// and leaves status 10 rows in place.
        /// </summary>
        internal Result SchemeResponseHeaderPartialDeleteDoneSync(int responseHeaderId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // The join runs before the header delete because it finds responses
                            // through the status 9 headers' ServerId.
                            command.CommandText =
    @"DELETE FROM schemes_question_response
                                                WHERE Id in (
                                                    SELECT sqr.Id
                                                    FROM schemes_question_response sqr 
                                                    INNER JOIN schemes_response_header srh ON sqr.HeaderId = srh.ServerId
                                                    WHERE sqr.StatusId=9 AND srh.StatusId=9
                                                );";

                            command.CommandText += @"delete from schemes_response_header where StatusId=9;";
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = responseHeaderId;
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                        connection.Close();
                    }
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Method that retrieves all scheme response headers.
        /// </summary>
        /// <returns>list of scheme response headers<see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderGetAll()
        {
            // Loads every header regardless of status, attaching each one's question responses. If
            // any column fails to convert, the catch returns a failure instead of a partial list.
            try
            {
                List<SchemeResponseHeader> schemeResponses = new List<SchemeResponseHeader>();
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "select * from schemes_response_header";
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader header = new SchemeResponseHeader();
                                header.Id = Convert.ToInt32(reader["Id"].ToString());
                                header.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                header.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                header.IsOverdue = reader["IsOverdue"].ToString().Equals("1");
                                header.PredefinedCheckPointId = Convert.ToInt32(reader["PredefinedCheckpointId"].ToString());
                                header.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                // DateTime.Parse throws on text it cannot parse, which fails the
                                // whole call, unlike the TryParse used in
                                // GetSchemeResponseHeaderBySchemeType.
                                header.Date = DateTime.Parse(reader["Datetime"].ToString());
                                header.Name = reader["Name"].ToString();
                                header.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                header.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                header.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                header.Done = reader["Done"].ToString().Equals("1");
                                header.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                header.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                header.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                header.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                header.HasAnsweredEmailPrompt = reader["HasAnsweredEmailPrompt"].ToString().Equals("1");
                                header.EmailRecipients = reader["EmailRecipients"].ToString();
                                if (header.SignedSignatureRules == null) { header.SignedSignatureRules = ""; }
                                int taskId;
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    header.TaskId = taskId;
                                }
                                int taskCommentId;
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    header.TaskCommentId = taskCommentId;
                                }

                                // Questions are looked up only by the local Id. Responses stored
                                // under the header's ServerId are not attached here.
                                Result resultQuestions = SchemeQuestionResponsesByHeader(header.Id);
                                if (resultQuestions.Success)
                                {
                                    // When the lookup fails, Questions keeps the value the new
                                    // SchemeResponseHeader started with.
                                    header.Questions = (List<SchemeQuestionResponse>)resultQuestions.Data;
                                }
                                schemeResponses.Add(header);
                            }
                            reader.Close();

                        }
                    }
                    connection.Close();
                    // Returning inside the using block still disposes the connection.
                    return new Result { Success = true, Data = schemeResponses };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Method that returns scheme response header by id.
        /// </summary>
        /// <param name="headerId">The headerId<see cref="int"/>.</param>
        /// <returns>The <see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderGet(int headerId, int serverId = 0)
        {
            // Fetches a single header with its question responses.
            try
            {
                SchemeResponseHeader header = null;
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        // A nonzero serverId takes priority, and headerId is then ignored.
                        // Example: SchemeResponseHeaderGet(12) matches Id 12, while
                        // SchemeResponseHeaderGet(0, 500) matches ServerId 500.
                        if (serverId != 0)
                        {
                            command.CommandText = "select * from schemes_response_header where ServerId=@HeaderId;";
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = serverId;
                        }
                        else
                        {
                            command.CommandText = "select * from schemes_response_header where Id=@HeaderId;";
                            command.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = headerId;
                        }

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            // Only the first matching row is read. If several rows share a
                            // ServerId, which one comes back depends on SQLite's row order.
                            if (reader.Read())
                            {
                                header = new SchemeResponseHeader();
                                header.Id = Convert.ToInt32(reader["Id"].ToString());
                                header.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                header.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                header.IsOverdue = reader["IsOverdue"].ToString().Equals("1");
                                header.PredefinedCheckPointId = Convert.ToInt32(reader["PredefinedCheckpointId"].ToString());
                                header.MenuItemId = Convert.ToInt32(reader["MenuItemId"].ToString());
                                header.DrawingRevId = Convert.ToInt32(reader["DrawingRevId"].ToString());
                                header.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                header.Date = DateTime.Parse(reader["Datetime"].ToString());
                                header.Name = reader["Name"].ToString();
                                header.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                header.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                header.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                header.Done = reader["Done"].ToString().Equals("1");
                                header.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                header.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                header.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                header.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                header.HasAnsweredEmailPrompt = reader["HasAnsweredEmailPrompt"].ToString().Equals("1");
                                header.EmailRecipients = reader["EmailRecipients"].ToString();
                                if (header.SignedSignatureRules == null) { header.SignedSignatureRules = ""; }
                                int taskId;
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    header.TaskId = taskId;
                                }
                                int taskCommentId;
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    header.TaskCommentId = taskCommentId;
                                }

                                // Questions are looked up by the local Id even when the header was
                                // found by ServerId.
                                Result resultQuestions = SchemeQuestionResponsesByHeader(header.Id);
                                if (resultQuestions.Success)
                                {
                                    header.Questions = (List<SchemeQuestionResponse>)resultQuestions.Data;
                                }
                            }
                            reader.Close();
                        }
                    }
                    connection.Close();
                    // A missing row gives Success false with Data null and no Message. An
                    // exception gives Success false with Message set, which lets callers tell the
                    // two apart.
                    return new Result { Success = header == null ? false : true, Data = header };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Method that returns scheme response headers ready to sync.
        /// </summary>
        /// <returns>A list of schemes ready to sync<see cref="Result"/>.</returns>
        internal Result SchemeResponseHeaderGetReadyForSync()
        {
            // Collects the headers that qualify for upload: StatusId 5, or StatusId 7 with
            // PartialUploadAllowed equal to 1. Each one comes with its question responses.
            try
            {
                List<SchemeResponseHeader> schemeResponses = new List<SchemeResponseHeader>();
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using( SqliteCommand command = connection.CreateCommand())
                    {
                        // Rows at StatusId 7 qualify only when PartialUploadAllowed is 1.
                        command.CommandText = "select * from schemes_response_header where statusId=5 OR (statusId = 7 AND PartialUploadAllowed=1);";
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader header = new SchemeResponseHeader();
                                header.Id = Convert.ToInt32(reader["Id"].ToString());
                                header.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                header.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                header.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                // Unlike the other readers, PredefinedCheckpointId is converted
                                // with StringExtensions.ToInt rather than Convert.ToInt32.
                                header.PredefinedCheckPointId = StringExtensions.ToInt(reader["PredefinedCheckpointId"].ToString());
                                header.MenuItemId = Convert.ToInt32(reader["MenuItemId"].ToString());
                                header.DrawingRevId = Convert.ToInt32(reader["DrawingRevId"].ToString());
                                header.IsOverdue = reader["IsOverdue"].ToString().Equals("1");
                                DateTime parsedDatetimeOut = System.DateTime.Now;
                                // On text it cannot parse, TryParse sets its out value to
                                // DateTime.MinValue, so Date becomes MinValue rather than the
                                // current time assigned above.
                                DateTime.TryParse(reader["Datetime"].ToString(), out parsedDatetimeOut);
                                header.Date = parsedDatetimeOut;
                                header.Name = reader["Name"].ToString();
                                header.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                header.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                header.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                header.Done = reader["Done"].ToString().Equals("1");
                                header.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                // SendOrderToEmails is read here, while
                                // GetSchemeResponseHeaderBySchemeType does not read it.
                                header.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                header.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                header.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                header.HasAnsweredEmailPrompt = reader["HasAnsweredEmailPrompt"].ToString().Equals("1");
                                header.EmailRecipients = reader["EmailRecipients"].ToString();
                                if (header.SignedSignatureRules == null) { header.SignedSignatureRules = ""; }
                                int taskId;
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    header.TaskId = taskId;
                                }
                                int taskCommentId;
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    header.TaskCommentId = taskCommentId;
                                }

                                // Questions are attached by local Id only, as in
                                // SchemeResponseHeaderGetAll.
                                Result resultQuestions = SchemeQuestionResponsesByHeader(header.Id);
                                if (resultQuestions.Success)
                                {
                                    header.Questions = (List<SchemeQuestionResponse>)resultQuestions.Data;
                                }
                                schemeResponses.Add(header);
                            }
                            reader.Close();
                        }
                    }
                    connection.Close();
                }
                // An empty list with Success true means no header currently qualifies for upload.
                return new Result { Success = true, Data = schemeResponses };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
    }
}
