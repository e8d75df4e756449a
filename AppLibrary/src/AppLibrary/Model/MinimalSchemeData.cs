/*
 * Light copy of a scheme for lists. The constructor and the implicit conversion from Scheme copy
 * the same fields, id, name, app description, folder ids, partial-answer flag and question count.
 * They reset every counter, number and schedule to zero, empty or None. Both read SchemeFolderIds
 * and Questions, so a scheme with either null cannot be converted.
 */
using System;
using System.Linq;
using AppLibrary.NewDesign;

namespace AppLibrary.Model
{
	public struct MinimalSchemeData
	{
		public int Id;
		public string Name;
		public string Description;
		/// <summary>
		/// Open and closed task counts; both start at zero.
		/// </summary>
		public (int OpenTaskCount, int ClosedTaskCount) PredefinedCheckPointsCount;
		public int[] FolderIds;
		public bool HasDefaultValue;
		public bool AllowPartialAnswers;
		public int TotalQuestionCount;
		public string Number;
		public int Frequency;
		public FrequencyIntervals FrequencyInterval;
		public int ProjectId;
		public int NumberOfAnswers;
		public int ControlAmount;
		public bool ControlAmountOnSubProject;
		public bool NeedsLocalAnswers;

		public MinimalSchemeData(Scheme scheme)
		{
			Id = scheme.Id;
			Name = scheme.Name;
			Description = scheme.DescriptionApp;
			PredefinedCheckPointsCount = (0, 0);
			// ToArray copies the ids, so later changes to the scheme's folder list do not reach
			// this copy.
			FolderIds = scheme.SchemeFolderIds.ToArray();
			HasDefaultValue = false;
			AllowPartialAnswers = scheme.AllowPartialAnswers;
			TotalQuestionCount = scheme.Questions.Count;
			NumberOfAnswers = 0;
			ControlAmount = 0;
			ControlAmountOnSubProject = false;
			NeedsLocalAnswers = false;
			Number = "";
			Frequency = 0;
			FrequencyInterval = FrequencyIntervals.None;
			ProjectId = 0;
		}

		/// <summary>
		/// Lets a Scheme be assigned wherever this struct is expected; it must set the same fields
		/// as the constructor above.
		/// </summary>
		public static implicit operator MinimalSchemeData(Scheme scheme)
			=> new MinimalSchemeData
			{
				Id = scheme.Id,
				Name = scheme.Name,
				Description = scheme.DescriptionApp,
				PredefinedCheckPointsCount = (0, 0),
				FolderIds = scheme.SchemeFolderIds.ToArray(),
				HasDefaultValue = false,
				AllowPartialAnswers = scheme.AllowPartialAnswers,
				TotalQuestionCount = scheme.Questions.Count,
				NumberOfAnswers = 0,
				ControlAmount = 0,
				ControlAmountOnSubProject = false,
				NeedsLocalAnswers = false,
				Number = "",
				Frequency = 0,
				FrequencyInterval = FrequencyIntervals.None,	
				ProjectId = 0
			};

		/// <summary>
		/// None is the interval every fresh copy gets.
		/// </summary>
		public enum FrequencyIntervals
		{
			None,
			Hour,
			Day,
			Week,
			Month,
		}
	}
}
