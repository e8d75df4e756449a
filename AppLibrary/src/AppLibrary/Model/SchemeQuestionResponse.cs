/*
 * Records one answer to a scheme question, with its comment, date and status, and turns the stored
 * value into display text by answer type. Status maps StatusId to the shared header status enum in
 * both directions and is kept out of JSON. The copy constructor duplicates the answer content for
 * reuse under another record.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
	public class SchemeQuestionResponse
	{
		public int Id { get; set; }
		public int ClientId { get; set; }
		public int HeaderId { get; set; }
		public int QuestionId { get; set; }
		public bool Skipped { get; set; }
		public String Value { get; set; }
		[JsonIgnoreAttribute()]
		public string ValueToShow { get; set; }
		public String Comment { get; set; }
		public DateTime AnswerDate { get; set; }
		public int ParentSchemeQuestionResponseId { get; set; }
		public int StatusId { get; set; }
		[JsonIgnoreAttribute()]
		public SchemeResponseHeaderStatusType Status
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
		public System.Collections.Generic.List<SchemeQuestionOptionResponse> Values { get; set; }

		/// <summary>
		/// A null answerTypeId returns Value unchanged. Types 1 and 2 map parsable booleans to
		/// Ja/Nej and OK/Ej OK, type 12 always shows a fixed text, and other types pass through as
		/// stored.
		/// </summary>
		public String GetAnswerValue(int? answerTypeId)
		{
			String ret = Value;
			if(answerTypeId != null)
			{
				switch ((int)answerTypeId)
				{
					case 1:
						bool BoolTry;
						if (Boolean.TryParse(ret, out BoolTry))
						{
							if (BoolTry)
								ret = "Ja";
							else
								ret = "Nej";
						}
						break;
					case 2:
						if (Boolean.TryParse(ret, out BoolTry))
						{
							if (BoolTry)
								ret = "OK";
							else
								ret = "Ej OK";
						}
						break;
					case 11:
						// Text before the first |%| separator is shown, so "a|%|b" displays "a";
						// otherwise the value is parsed as an equipment id and replaced by that
						// equipment's name from the selected project's equipment lists.
						if (ret.Contains("|%|"))
							ret = ret.Split(new string[] { "|%|" }, StringSplitOptions.None)[0];
						else
						{
							int id = Int32.Parse(ret);
							Equipment equip = NewDesign.ProjectModel.Current.SelectedProject.EquipmentLists.FirstOrDefault(x => x.Equipment.FirstOrDefault(y => y.Id == id) != null).Equipment.FirstOrDefault(x => x.Id == id);
							ret = equip.Name;
						}
						break;
					case 10:
						// Same as type 11, but a null or empty value is returned unchanged.
						if (ret != null && ret.Contains("|%|"))
							ret = ret.Split(new string[] { "|%|" }, StringSplitOptions.None)[0];
						else if(!String.IsNullOrEmpty(ret))
						{
							int id = Int32.Parse(ret);
							Equipment equip = NewDesign.ProjectModel.Current.SelectedProject.EquipmentLists.FirstOrDefault(x => x.Equipment.FirstOrDefault(y => y.Id == id) != null).Equipment.FirstOrDefault(x => x.Id == id);
							ret = equip.Name;
						}
						break;
					case 12:
						ret = "Vare eksisterer";
						break;
				}
			}
			return ret;
		}

		public SchemeQuestionResponse()
		{ }

		/// <summary>
		/// Copies header link, question, date, comment, status and value; Id, ClientId, ServerId,
		/// Skipped and Values keep their defaults.
		/// </summary>
		public SchemeQuestionResponse(SchemeQuestionResponse responseToCopy)
		{
			HeaderId = responseToCopy.HeaderId;
			AnswerDate = responseToCopy.AnswerDate;
			Comment = responseToCopy.Comment;
			ParentSchemeQuestionResponseId = responseToCopy.ParentSchemeQuestionResponseId;
			QuestionId = responseToCopy.QuestionId;
			StatusId = responseToCopy.StatusId;
			Value = responseToCopy.Value;
		}
	}
}
