/*
 * Holds one filled-in scheme response: who, where and when it was made, its status, and the list
 * of question answers. Derived read-only values, the signed rule ids and the PDF link, are
 * excluded from JSON, as are two client-side flags. The copy constructor builds a new header for a
 * given task with a fresh copy of each answer. ServiceEmailRapport bundles recipients, subject,
 * message and ids.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
  public class SchemeResponseHeader
	{
		public int Id { get; set; }
		public int UserId { get; set; }
		public int SchemeId { get; set; }
		public int PredefinedCheckPointId { get; set; }
		public bool IsOverdue { get; set; }
		public int DrawingRevId { get; set; }
		public int ProjectId { get; set; }
		public DateTime Date { get; set; }
		public String Name { get; set; }
		public int MenuItemId { get; set; }
		public DateTime? RecievedDate { get; set; }
		public int EquipmentLogEntryId { get; set; }
		public double GpsX { get; set; }
		public double GpsY { get; set; }
		public bool Done { get; set; }
		public int StatusId { get; set; }
		public String UniqueId { get; set; }
		/// <summary>
		/// No own storage: reads and writes go through StatusId, which is the value serialized.
		/// </summary>
		[JsonIgnoreAttribute()]
		public SchemeResponseHeaderStatusType StatusType
		{
			get
			{
				return (SchemeResponseHeaderStatusType)StatusId;
			}
			set
			{
				StatusId = (int)value;
			}
		}
		public int ServerId { get; set; }
		public int QuestionCount { get; set; }
		public List<SchemeQuestionResponse> Questions { get; set; }
		public int TaskId { get; set; }
		public int TaskCommentId { get; set; }
		public String SendOrderToEmails { get; set; }
		public String SignedSignatureRules { get; set; }
        public int EntrepriseIdHat { get; set; }

        [JsonIgnoreAttribute()]
		public List<int> SignedIds
		{
			get
			{
				List<int> signedIds = new List<int>();
				// Parses the comma-separated SignedSignatureRules into ids, skipping entries that
				// fail to parse (TryParse yields 0) and the values 0 and -1: "3,x,0,7" gives [3,
				// 7]. A null string gives an empty list, and each read builds a new list.
				if (SignedSignatureRules != null)
				{
					string[] idSplit = SignedSignatureRules.Split(',');

					foreach (string idStr in idSplit)
					{
						int id = -1;
						Int32.TryParse(idStr, out id);
						if (id != -1 && id != 0)
						{
							signedIds.Add(id);
						}
					}
				}
				return signedIds;
			}
		}

		[JsonIgnoreAttribute()]
		public String GetPdfPath
		{
			get
			{
				// Fills the API key into Constants.BaseUri, then appends the scheme PDF action
				// with this header's Id as schemeId.
				return String.Format(String.Format(Constants.BaseUri, LoginHelper.Current.ApiKey) + "Scheme/GetSchemePdf/?schemeId=" + Id.ToString());
			}
		}

		[JsonIgnoreAttribute()]
		public bool PartialUploadAllowed { get; set; }
		public string EmailRecipients { get; set; }

		[JsonIgnore]
		public bool HasAnsweredEmailPrompt { get; set; }

		public SchemeResponseHeader()
		{
			Questions = new List<SchemeQuestionResponse>();
		}

		/// <summary>
		/// TaskId comes from the argument, not the source; Id, ServerId, UniqueId, DrawingRevId,
		/// EquipmentLogEntryId, EmailRecipients and other unlisted members keep defaults.
		/// headerToCopy.Questions must be non-null, and each answer is rebuilt with the response
		/// copy constructor so the two lists share no items.
		/// </summary>
		public SchemeResponseHeader(SchemeResponseHeader headerToCopy, int taskId)
		{

			Date = headerToCopy.Date;
			Done = headerToCopy.Done;
			GpsX = headerToCopy.GpsX;
			GpsY = headerToCopy.GpsY;
			MenuItemId = headerToCopy.MenuItemId;
			Name = headerToCopy.Name;
			ProjectId = headerToCopy.ProjectId;
			QuestionCount = headerToCopy.QuestionCount;
			SchemeId = headerToCopy.SchemeId;
			PredefinedCheckPointId = headerToCopy.PredefinedCheckPointId;
			SendOrderToEmails = headerToCopy.SendOrderToEmails;
			SignedSignatureRules = headerToCopy.SignedSignatureRules;
			StatusId = headerToCopy.StatusId;
			TaskCommentId = headerToCopy.TaskCommentId;
			UserId = headerToCopy.UserId;
			TaskId = taskId;

			List<SchemeQuestionResponse> questionList = new List<SchemeQuestionResponse>();
			foreach (SchemeQuestionResponse sqr in headerToCopy.Questions)
			{
				SchemeQuestionResponse responseCopy = new SchemeQuestionResponse(sqr);
				questionList.Add(responseCopy);
			}
			Questions = questionList;
		}
	}

	public class ServiceEmailRapport
	{
		public List<string> ToEmails { get; set; }
		public string Subject { get; set; }
		public string Message { get; set; }

		public List<int> Ids { get; set; }

		/// <summary>
		/// Both lists start empty so recipients and ids can be added directly.
		/// </summary>
		public ServiceEmailRapport()
		{
			ToEmails = new List<string>();
			Ids = new List<int>();
		}
	}
}
