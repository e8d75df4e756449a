/*
 * Builds the server URLs for documentation lists, folders, headers, media uploads and PDF reports,
 * and passes each to BaseService's CreateGet or CreatePost with the default timeout. Every method
 * returns the Result that call produces, so Success, Data and Message reach the caller unchanged.
 * There are two exceptions. DownloadReport fetches the PDF bytes itself, and DocumentationGet
 * rewrites the returned map before handing it back. Callers use the shared instance through
 * Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Model;
using System.Net;
using AppLibrary.Service;

namespace AppLibrary.Service
{
    /// <summary>
    /// Synchronous documentation client, built on BaseService with a lazily created singleton.
    /// </summary>
    public class DocumentationServiceOld : BaseService
    {
        /// <summary>
        /// Backing field for Current. It is static, so every caller shares the one instance once it
        /// exists.
        /// </summary>
        static DocumentationServiceOld cCurrentInstance;

        public static DocumentationServiceOld Current
        {
            get
            {
                // Unlocked lazy creation, so concurrent first calls may build more than one
                // instance.
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new DocumentationServiceOld();
                }
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// from and to are placed into the query string exactly as given. The type argument tells
        /// CreateGet to read the reply as a list of DocumentationHeader.
        /// </summary>
        public AppLibrary.Model.Result DocumentationGetMy(int projectId, int from, int to)
        {
            var url = Constants.BaseUrl + String.Format("Documentation/GetDocumentations/?projectId={0}&from={1}&to={2}", projectId, from, to);
            return base.CreateGet<List<AppLibrary.Model.DocumentationHeader>>(url, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Same query shape as DocumentationGetMy; only the endpoint differs.
        /// </summary>
        public AppLibrary.Model.Result DocumentationGetAll(int projectId, int from, int to)
        {
            var url = Constants.BaseUrl + String.Format("Documentation/GetAllDocumentations/?projectId={0}&from={1}&to={2}", projectId, from, to);
            return base.CreateGet<List<AppLibrary.Model.DocumentationHeader>>(url, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// For docIds [3, 7] the URL ends in "?docIds=3&amp;docIds=7". An empty list leaves
        /// "?docIds=" with no value.
        /// </summary>
        public AppLibrary.Model.Result DownloadReport(List<int> docIds)
        {
            // Ids are repeated as docIds=1&docIds=2. The download uses WebClient with no
            // credentials and is not disposed.
            var url = Constants.BaseUrl + "Documentation/GetDocPdfByIds/?docIds=" + string.Join("&docIds=", docIds);
            Result result = new Result();
            try
            {
                // DownloadData blocks the calling thread until the whole PDF has arrived.
                byte[] bytes = new WebClient().DownloadData(url);
                result.Success = true;
                // On success Data holds the raw PDF bytes rather than a parsed object.
                result.Data = bytes;
            }
            catch (System.Exception e)
            {
                // Any exception is turned into a failed Result, so this method does not throw to
                // its caller.
                result.Success = false;
                // The full exception text goes into Message.
                result.Message = e.ToString();
            }
            return result;
        }

        public AppLibrary.Model.Result DocumentationSendRapport(ServiceEmailRapport mail)
        {
            // string.Format with no arguments returns the path unchanged. The reply is read as a
            // Result.
            var url = Constants.BaseUrl + string.Format("Documentation/SendDocPdf/");
            return base.CreatePost<Result>(url, mail, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result GetDocumentationFoldersByProject(int projectId)
        {
            var url = Constants.BaseUrl + "DocumentationFolder/GetByProjectId/?projectId=" + projectId;
            return base.CreateGet<List<DocumentationFolder>>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result GetAllDocumentationFolders()
        {
            var url = Constants.BaseUrl + "DocumentationFolder/GetAll/";
            return base.CreateGet<List<DocumentationFolder>>(url, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// The three header creators post the same DocumentationHeader body. They differ only in
        /// the endpoint and the query id that ties the new header to a folder, a scheme question
        /// response or a task.
        /// </summary>
        public AppLibrary.Model.Result CreateDocumentationHeaderGenerel(DocumentationHeader header, int documentationFolderId)
        {
            var url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderGenerel/?documentationFolderId=" + documentationFolderId;
            return base.CreatePost(url, header, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result CreateDocumentationHeaderScheme(DocumentationHeader documentation, int schemeQuestionReponseId)
        {
            var url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderSchemeQuestionResponse/?schemeQuestionReponseId=" + schemeQuestionReponseId;
            return base.CreatePost(url, documentation, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result CreateDocumentationHeaderTask(DocumentationHeader documentation, int taskId)
        {
            var url = Constants.BaseUrl + "Documentation/CreateDocumentationHeaderTask/?taskId=" + taskId;
            return base.CreatePost(url, documentation, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result CreateDocumentationImage(DocumentationImage img)
        {
            // The header id comes from the image itself, so DocumentationHeaderId must be set
            // before this call.
            var url = Constants.BaseUrl + "Documentation/AddDocumentationImage/?documentationHeaderId=" + img.DocumentationHeaderId;
            return base.CreatePost(url, img, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// This overload posts FileData to the bulk upload endpoint instead of one tied to a header
        /// id.
        /// </summary>
        public AppLibrary.Model.Result CreateDocumentationImage(FileData img)
        {
            var url = Constants.BaseUrl + "Documentation/ImageUpload/";
            return base.CreatePost(url, img, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result CreateDocumentationSound(DocumentationSound sound)
        {
            var url = Constants.BaseUrl + "Documentation/AddDocumentationSound/?documentationHeaderId=" + sound.DocumentationHeaderId;
            return base.CreatePost(url, sound, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// This overload posts FileData to the bulk upload endpoint and uses no header id from the
        /// payload.
        /// </summary>
        public AppLibrary.Model.Result CreateDocumentationSound(FileData sound)
        {
            var url = Constants.BaseUrl + "Documentation/SoundUpload/";
            return base.CreatePost(url, sound, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result CreateDocumentationText(DocumentationText text)
        {
            // The header id is taken from the text object, as with images and sounds.
            var url = Constants.BaseUrl + "Documentation/AddDocumentationText/?documentationHeaderId=" + text.DocumentationHeaderId;
            return base.CreatePost(url, text, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// The server maps keys to ints. An entry with value 0 has its key rewritten into an
        /// absolute GetImage URL; other entries pass through unchanged.
        /// </summary>
        public AppLibrary.Model.Result DocumentationGet(int documentationHeaderId)
        {
            var url = Constants.BaseUrl + "Documentation/ShowDocumentation/?documentationHeaderId=" + documentationHeaderId;
            var result = base.CreateGet<Dictionary<string, int>>(url, Constants.DEFAULT_TIMEOUT);
            if (result.Success)
            {
                var items = (Dictionary<string, int>)result.Data;
                // The rewritten entries go into a new dictionary because changing the dictionary
                // being enumerated would throw.
                var mydata = new Dictionary<string, int>();
                foreach (var item in items)
                {
                    // For example {"abc": 0, "note": 5} becomes {BaseUrl +
                    // "Documentation/GetImage?imageKey=abc": 0, "note": 5}.
                    if (item.Value == 0)
                    {
                        // Keys are put in the URL unescaped. Add throws if a rewritten key equals
                        // a key that is already present.
                        mydata.Add(Constants.BaseUrl + "Documentation/GetImage?imageKey=" + item.Key, item.Value);
                    }
                    else
                    {
                       mydata.Add(item.Key, item.Value); 
                    }
                }
                // Data is replaced only on success, so a failed call returns the result unchanged.
                result.Data = mydata;

            }
            return result;
        }

    }
}
