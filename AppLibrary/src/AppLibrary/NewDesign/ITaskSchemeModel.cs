/*
 * Base for task models holding status schemes: reports whether a choice among them exists and
 * passes a chosen scheme to the shared scheme model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;


namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;

	public abstract class ITaskSchemeModel
	{
		public bool HasMultipleSchemes
		{
			get
			{
				// True for more than one scheme or any optional one; a single required scheme
				// gives false.
				if (SchemesForStatus.Count > 1 || SchemesForStatus.Any (x => ! x.Required)) {
					return true;
				}

				return false;
			}
		}

		public virtual bool AllRequiredSchemesAnswered { get; set; }
		public virtual List<TaskStatusScheme> SchemesForStatus {get;set;}
		public virtual List<TaskStatusScheme> AnsweredSchemesForStatus  {get;set;}

		public async Task SelectSchemeForTask(int index)
		{
			SchemeModel.Current.Mode = SchemeMode.FromTask;
			// Null unless this instance is a TaskCommentModel.
			QuestionResponseViewModel.Current.CommentModel = this as TaskCommentModel;
			// The index must be in range or the list indexer throws.
			SchemeModel.Current.AddScheme (SchemesForStatus [index].Scheme);
			await SchemeModel.Current.SelectScheme (new MinimalSchemeData(SchemesForStatus [index].Scheme), false, true);
		}
	}
}
