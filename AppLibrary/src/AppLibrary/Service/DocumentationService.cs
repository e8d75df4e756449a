/*
 * Calls the server's Documentation endpoints: listing headers, creating headers, texts, images and
 * sounds, fetching the items of a header, and downloading or mailing reports. One instance is
 * reached through Current, and the CancellationTokenSource created with it supplies the token for
 * each Get and PostWithProgress call. Methods build a URL or path with query values and delegate
 * to the inherited Get, CreatePost and PostWithProgress helpers; only DownloadReport makes its own
 * request, through WebClient.
 */
using AppLibrary.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Android.OS;
using System.Net;
using System.Net.Http;

namespace AppLibrary.Service
{
	public class DocumentationService : BaseServiceAsync
	{
		/// <summary>
		/// One token source shared by every token-taking call of this instance, so cancelling it
		/// would stop them all together.
		/// </summary>
		private readonly CancellationTokenSource DefaultCts;

		private static DocumentationService _currentInstance;

		/// <summary>
		/// Created on first access and returned on each later access; the private constructor
		/// leaves this as the only way to get an instance.
		/// </summary>
		public static DocumentationService Current
		{
			get
			{
				if (_currentInstance == null)
				{
					_currentInstance = new DocumentationService();
				}

				return _currentInstance;
			}
		}

		private DocumentationService()
		{
			this.DefaultCts = new System.Threading.CancellationTokenSource();
		}

		/// <summary>
		/// from and to are passed to the server unchanged; this differs from DocumentationGetAll
		/// only in the endpoint name.
		/// </summary>
		public async Task<List<DocumentationHeader>> DocumentationGetMy(int projectId, int menuItemId, int from, int to)
		{
			string url = string.Format("{0}Documentation/GetDocumentations/?projectId={1}&menuItemId={2}&from={3}&to={4}", Constants.BaseUrl, projectId, menuItemId, from, to);

			var docs = await Get<List<DocumentationHeader>>(url, Constants.DEFAULT_TIMEOUT, DefaultCts.Token, false);

			return docs;
		}

		public async Task<List<DocumentationHeader>> DocumentationGetAll(int projectId, int menuItemId, int from, int to)
		{
			string url = string.Format("{0}Documentation/GetAllDocumentations/?projectId={1}&menuItemId={2}&from={3}&to={4}", Constants.BaseUrl, projectId, menuItemId, from, to);

			var docs = await Get<List<DocumentationHeader>>(url, Constants.DEFAULT_TIMEOUT, DefaultCts.Token, false);

			return docs;
		}

		public async Task<Result> DownloadReport(List<int> docIds)
		{
			// Each id becomes its own docIds parameter, e.g. ids 3 and 7 give ?docIds=3&docIds=7;
			// an empty list leaves a single empty docIds=.
			string url = Constants.BaseUrl + "Documentation/GetDocPdfByIds/?docIds=" + String.Join("&docIds=", docIds);
			var res = new Result();
			try
			{
				// A new WebClient is used with no Authorization header added, and the reply
				// arrives as raw bytes stored in Data.
				var data = await new System.Net.WebClient().DownloadDataTaskAsync(url);

				res.Success = true;
				res.Data = data;
			}
			catch(Exception e)
			{
				res.Success = false;
				// Message holds the full exception text including the stack trace, not just the
				// message.
				res.Message = e.ToString();
			}
			return res;
		}

		public async Task<bool> DocumentationSendRapport(ServiceEmailRapport mail)
		{
			string url = Constants.BaseUrl + string.Format("Documentation/SendDocPdf/");

			// The mail object is posted as JSON and the awaited reply is a bool.
			var mailResult = await CreatePost<bool>(url, mail, Constants.DEFAULT_TIMEOUT);

			return mailResult;
		}

		/// <summary>
		/// Creates a header under a folder and yields the new id from the reply; the Scheme and
		/// Task variants differ only in endpoint and the id they attach.
		/// </summary>
		public async Task<int> CreateDocumentationHeaderGenerel(DocumentationHeader header, int documentationFolderId)
		{
			string url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderGenerel/?documentationFolderId=" + documentationFolderId.ToString();

			var headerid = await CreatePost<int>(url, header, Constants.DEFAULT_TIMEOUT);

			return headerid;
		}

		public async Task<int> CreateDocumentationHeaderScheme(DocumentationHeader documentation, int schemeQuestionReponseId)
		{
			string url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderSchemeQuestionResponse/?schemeQuestionReponseId=" + schemeQuestionReponseId.ToString();

			var headerid = await CreatePost<int>(url, documentation, Constants.DEFAULT_TIMEOUT);

			return headerid;
		}

		public async Task<int> CreateDocumentationHeaderTask(DocumentationHeader documentation, int taskCommentId)
		{
			// taskCommentId is sent under the query name taskId.
			string url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderTask/?taskId=" + taskCommentId.ToString();

			var headerid = await CreatePost<int>(url, documentation, Constants.DEFAULT_TIMEOUT);

			return headerid;
		}

		public async Task<bool> CreateDocumentationImage(FileData docItem, byte[] image, UploadState state)
		{
			// The description is URL encoded; the extension is concatenated as is. The date uses
			// the sortable "s" format, e.g.
			// 2020-05-01T13:45:00, and the crc32 lets the server compare against the received
			// bytes.
			string cmdText = "Documentation/AddDocumentationImage/?headerId=" + docItem.HeaderId.ToString() + "&extension=" + docItem.FileExtenstion + "&description=" + Uri.EscapeDataString(docItem.Description ?? string.Empty) + "&date=" + docItem.Datetime.ToString("s") + "&crc32=" + Crc32.Compute(image).ToString();

			// The bytes go out as the request body, with upload progress reported through state.
			var success = await PostWithProgress(cmdText, image, state, this.DefaultCts.Token, true);

			return success;
		}

		public async Task<bool> CreateDocumentationSound(FileData docItem, byte[] sound, UploadState state)
		{

			// Same as CreateDocumentationImage but without a description parameter.
			string cmdText = "Documentation/AddDocumentationSound/?headerId=" + docItem.HeaderId.ToString() + "&extension=" + docItem.FileExtenstion + "&date=" + docItem.Datetime.ToString("s") + "&crc32=" + Crc32.Compute(sound).ToString();

			var success = await PostWithProgress(cmdText, sound, state, this.DefaultCts.Token, true);

			return success;
		}

		public async Task<int> CreateDocumentationText(DocumentationText text)
		{
			string url = Constants.BaseUrl + "Documentation/AddDocumentationText/?documentationHeaderId=" + text.DocumentationHeaderId.ToString();

			var textId = await CreatePost<int>(url, text, Constants.DEFAULT_TIMEOUT);

			return textId;
		}

		public async Task<List<DocumentationItem>> DocumentationGet(int documentationHeaderId)
		{
			string url = Constants.BaseUrl + "Documentation/ShowDocumentationV2/?documentationHeaderId=" + documentationHeaderId.ToString();

			var baseAdresse = await Get<List<DocumentationItem>>(url, Constants.DEFAULT_TIMEOUT, DefaultCts.Token, false);
			var answer = new List<DocumentationItem>();

			foreach (var di in baseAdresse)
			{
				// Items whose type matches none of the three cases are left out of the answer.
				switch ((Constants.DocumentationType)di.type)
				{
					case Constants.DocumentationType.Image:
						// For images uid is a key, turned into a full GetImage URL.
						answer.Add(new DocumentationItem(Constants.BaseUrl + "Documentation/GetImage?imageKey=" + di.uid, di.description, di.type));
						break;
					case Constants.DocumentationType.Text:
						// Text items keep uid unchanged.
						answer.Add(new DocumentationItem(di.uid, di.description, di.type));
						break;
					case Constants.DocumentationType.File:
						// A file uid holds two parts joined by &|&; the second becomes fileKey and
						// the first is appended after the separator again, e.g. x&|&y yields
						// GetFile?fileKey=y&|&x. A uid without the separator makes array[1] throw
						// IndexOutOfRangeException.
						var array = di.uid.Split(new string[] { "&|&" }, StringSplitOptions.None);
						var file = array[1];
						answer.Add(new DocumentationItem(Constants.BaseUrl + "Documentation/GetFile?fileKey=" + file + "&|&" + array[0], di.description, di.type));
						break;
				}
			}

			return answer;
		}
	}
}
