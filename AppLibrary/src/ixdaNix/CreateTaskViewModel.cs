/*
 * Tags a create-task row as either the location or details view.
 */
using System;

namespace ixdaNix
{
	public class CreateTaskViewModel
	{
		public enum ViewModelType
		{
			Location,
			TaskDetails
		}

		public ViewModelType Type { get; set; }
	}
}
