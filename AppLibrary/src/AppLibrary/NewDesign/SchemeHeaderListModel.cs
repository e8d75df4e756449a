/*
 * Builds a paged display list of scheme response headers, fetched from the server either for the
 * current user only or for everyone. Each Load call requests the next PAGE_SIZE headers after
 * serverHeaderCount, appends them to Headers and Items, and sets either ReloadAtIndex or IsLoaded.
 * The first Load also merges in the user's synced in-progress headers, unless the model was built
 * from a long press. LoadForDrawing instead replaces both lists with the full header set.
 * GetSelectedHeader maps an item id back to its header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;


namespace AppLibrary.NewDesign
{
	using Task = System.Threading.Tasks.Task;
	public class SchemeHeaderListModel
	{
		private const int PAGE_SIZE = 30;

		public static string TextNoRegistrations => TextManager.Current.Get("App.SchemeList", "NoSchemeRegistrations");
		
		public bool IsLoaded { get; private set; }

		private int schemeId;

		private bool mine;

		public int ReloadAtIndex { get; private set; }

		public List<ShowResponseItem> Items { get; private set; }
		
		public List<SchemeResponseHeaderMinimal> Headers { get; private set; }
		
		
		private bool hasLoadedPartialHeaders;

		private int serverHeaderCount;

		private bool _fromLongPressScheme;

		private List<SchemeResponseHeader> partialHeaders;

		public SchemeHeaderListModel(int schemeId, bool showOnlyMine, bool fromLongPressScheme = false)
		{
			this.schemeId = schemeId;
			this.mine = showOnlyMine;
			this.Headers = new List<SchemeResponseHeaderMinimal>();
			this.Items = new List<ShowResponseItem>();
			_fromLongPressScheme = fromLongPressScheme;
		}
		
		public async Task Load()
		{
			Result result;
			if (this.mine)
			{
				// The range follows serverHeaderCount, so the first call asks for 1 to 30 and the
				// next for 31 to 60.
				var resultListForShow = await Helper.Current.SchemeGetMyForShow(
					MenuItemModel.Current.SelectedMenuItem.Id, ProjectModel.Current.SelectedProjectId,
					serverHeaderCount + 1, serverHeaderCount + PAGE_SIZE, schemeId);
				result = resultListForShow;
			}
			else
			{
				var resultListForShow = await Helper.Current.SchemeGetAllForShow(MenuItemModel.Current.SelectedMenuItem.Id,
					ProjectModel.Current.SelectedProjectId, serverHeaderCount + 1, serverHeaderCount + PAGE_SIZE, schemeId);
				result = resultListForShow;
			}

			// Caches full names per call so that each user id is looked up only once.
			var userStrings = new Dictionary<int, string>();

			if (result.Success)
			{
				var schemes = (List<SchemeResponseHeaderMinimal>) result.Data;
				// A page shorter than PAGE_SIZE means the server has no more headers, so no
				// further reload point is set.
				if (schemes.Count == 0 || schemes.Count < PAGE_SIZE)
				{
					IsLoaded = true;
				}
				else
				{
					// This is computed before AddRange, so Headers.Count is still the old count.
					// For example, 30 headers arriving into an empty list give 27, three rows
					// before the end.
					ReloadAtIndex = Headers.Count + schemes.Count - 3;
				}

				Headers.AddRange(schemes);
				serverHeaderCount += schemes.Count;
				
				foreach (var header in schemes)
				{
					var userString = "";
					// A header with UserId 0 gets an empty name after the dash in its subtitle.
					if (header.UserId != 0)
					{
						if (userStrings.ContainsKey(header.UserId))
						{
							userString = userStrings[header.UserId];
						}
						else
						{
							userString = OtherUserManager.Current.GetFullNameById(header.UserId);
							userStrings.Add(header.UserId, userString);
						}
					}

					var item = new ShowResponseItem
					{
						Date = header.Date,
						Type = ResponseItemType.OnlineAndDone,
						Id = header.HeaderId,
						Title = header.UniqueId + "\n" + header.HeaderName,
						Subtitle = (header.Date.ToString("dd-MM-yyyy - HH:mm") + " - " + userString)
					};
					Items.Add(item);
				}
			}

			// The flag is set only when the call succeeds, so a failed fetch is retried on the
			// next Load.
			if (!hasLoadedPartialHeaders && !_fromLongPressScheme)
			{
				var result2 = await Helper.Current.GetSchemeResponseHeadersInProgress(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem.Id);
				result = result2;
				if (result.Success)
				{
					var responses = result.Data as List<SchemeResponseHeader>;
					partialHeaders = responses;
					// Only the logged-in user's in-progress headers are considered.
					foreach (var header in responses.Where(x => x.UserId == LoginModel.Current.UserId))
					{
						var userString = "";
						if (header.UserId != 0)
						{
							if (userStrings.ContainsKey(header.UserId))
							{
								userString = userStrings[header.UserId];
							}
							else
							{
								userString = OtherUserManager.Current.GetFullNameById(header.UserId);
								userStrings.Add(header.UserId, userString);
							}
						}

						var minHeader = new SchemeResponseHeaderMinimal(header);
						minHeader.HasAccess = true;
						
						//Server id will = 0 if it hasn't be synced yet, in which case we don't add it
						if (header.ServerId != 0)
						{
							// These are added to Headers but not to serverHeaderCount, so later
							// page ranges still count only server headers.
							Headers.Add(minHeader);
							
							Items.Add(new ShowResponseItem
							{
								Date = minHeader.Date,
								Type = ResponseItemType.OnlineAndDone,
								Id = minHeader.HeaderId,
								Title = minHeader.UniqueId + "\n" + minHeader.HeaderName,
								Subtitle = (minHeader.Date.ToString("dd-MM-yyyy - HH:mm") + " - " + userString)
							});
						}
					}

					hasLoadedPartialHeaders = true;
				}
			}

			// Merged entries are mixed into the page, so the whole list is re-sorted newest first
			// on every call.
			Items = Items.OrderByDescending(x => x.Date.Ticks).ToList();

		}

		public async Task LoadForDrawing()
		{
			Result result;
			if (this.mine)
			{
				// This requests the whole range in a single call instead of paging.
				var resultListForShow = await Helper.Current.SchemeGetMyForShow(
					MenuItemModel.Current.SelectedMenuItem.Id, ProjectModel.Current.SelectedProjectId,
					0, int.MaxValue, schemeId);
				result = resultListForShow;
			}
			else
			{
				var resultListForShow = await Helper.Current.SchemeGetAllForShow(MenuItemModel.Current.SelectedMenuItem.Id,
					ProjectModel.Current.SelectedProjectId, 0, int.MaxValue, schemeId);
				result = resultListForShow;
			}

			if (result.Success)
			{
				var schemes = (List<SchemeResponseHeaderMinimal>)result.Data;

				// The lists are replaced rather than appended to, and these items carry no Date
				// and no user name.
				Headers = schemes;
				serverHeaderCount = schemes.Count;
				
				Items = schemes.Select(x => new ShowResponseItem
				{
					Type = ResponseItemType.OnlineAndDone,
					Id = x.HeaderId,
					Title = x.HeaderName,
					Subtitle = x.Date.ToString("dd-MM-yyyy - HH:mm")
				}).ToList();
			}
		}

		public (SchemeResponseHeaderMinimal minHeader, SchemeResponseHeader header) GetSelectedHeader(int id)
		{
			var item = Items.FirstOrDefault(x => x.Id == id);
			// LocalAndPartial items are resolved from the in-progress headers by their Id, and all
			// other items from Headers by HeaderId.
			if (item.Type == ResponseItemType.LocalAndPartial)
			{
				return (null, partialHeaders.FirstOrDefault(x => x.Id == id));
			}

			return (Headers.FirstOrDefault(x => x.HeaderId == id), null);
		}

	}
}
