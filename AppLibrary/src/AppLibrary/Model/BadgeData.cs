/*
 * Holds badge counts for one menu item and turns per-status task counts into colour-grouped counts
 * for display. CreateFilteredCounts walks the non-zero TaskCount entries, subtracts the awaiting
 * count TaskManager reports for the selected project, and sums the remainder per status colour. It
 * then appends a local entry when LocalTaskCount is non-zero and stores the result in
 * FilteredTaskCounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.NewDesign;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
	public class BadgeData
	{
		public int MenuItemId;
		public int PredefinedCheckPointsAwaiting;
		public int PredefinedCheckPointsOverdue;
		public int PartialSchemeHeaders;
		public Dictionary<int, int> TaskCount;

		[JsonIgnore]
		public (string Color, int Count, string BlueHeader)[] FilteredTaskCounts;

		public int LocalTaskCount;

		public async System.Threading.Tasks.Task CreateFilteredCounts(List<TaskStatus> statuses)
		{
			var combinedStatuses = new Dictionary<string, int>();
			if (TaskCount != null)
			{
				foreach (var item in TaskCount.Where(x => x.Value != 0))
				{
					var (statusId, count) = item;
					var countAwaiting = await TaskManager.Current.GetStatusIdCount(NewDesign.ProjectModel.Current.SelectedProjectId, statusId);
					// Statuses missing from the list are dropped, and statuses sharing a colour
					// merge: counts 4 and 2 with awaiting 1 and 0 under one colour give 5.
					var status = statuses.FirstOrDefault(x => x.StatusId == statusId);
					if (status != null)
					{
						if (combinedStatuses.ContainsKey(status.Color))
						{
							combinedStatuses[status.Color] += count - countAwaiting;
						}
						else
						{
							combinedStatuses.Add(status.Color, count - countAwaiting);
						}
					}
				}
			}

			List<(string Color, int Count, string BlueHeader)> localBlueHeaderCounts = combinedStatuses.Select(x => (x.Key, x.Value, "")).ToList();

			if (LocalTaskCount != 0)
			{
				localBlueHeaderCounts.Add(("#00BBFF", LocalTaskCount, GeneralTexts.TextLocal ?? ""));
			}

			FilteredTaskCounts = localBlueHeaderCounts.Select(x => (x.Color, x.Count, x.BlueHeader)).ToArray();
		}
	}
}
