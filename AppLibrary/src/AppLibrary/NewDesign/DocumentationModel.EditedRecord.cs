/*
 * Keeps one shared instance that tracks a single current documentation header (_currentDocId) and
 * the photos, sketches, sound, text note and drawing marking attached to it. A header is chosen or
 * created through SetResponseId and CreateForResponseId, which cache a response or task id to
 * header id per DocumentationType, or through SelectDone and SelectFailed, which pick from the
 * list that HasItemsInProgress loads. AddPhoto, AddSignature, UpdateText and OnSketchResult attach
 * media, and the count properties query the store again on every read. SaveLocally and
 * SaveOnServer finish the header; Delete, CleanUp and CleanUpForNew reset the shared state. Most
 * members read _currentDocId, so a header must be selected or created before media calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Database;
using AppLibrary.Model;
using Android.Locations;
using System.Data;
using static AppLibrary.Model.AddDocumentationMapModel;
using AppLibrary.ViewModels.NewDesign;
using Android.Util;
using ixdaNix.Utils;

namespace AppLibrary.NewDesign
{
	using Task = System.Threading.Tasks.Task;
	using SaveMode = AppLibrary.SettingsValues.SaveMode;
	public partial class DocumentationModel
	{
		#region Dictionaries to store one docunumentation per response
		/// <summary>
		/// The four per-type maps go from a response or task id to the header id found or created
		/// for it, so returning to the same response reuses its header. SetResponseId fills them,
		/// CreateForResponseId overwrites entries, Delete removes the current entry and
		/// CleanUp(true) empties them.
		/// </summary>
		private Dictionary<int, int> _taskDocumentationIds = null;
		private Dictionary<int, int> _schemeDocumentationIds = null;
		private Dictionary<int, int> _schemeQuestionDocumentationIds = null;
		private Dictionary<int, int> _documentationIds = null;
		/// <summary>
		/// Maps a gallery index to the media id of the image shown there. ImageForIndex and
		/// AddSignature fill it, and DeleteForIndex needs an entry before it will delete an image.
		/// </summary>
		private Dictionary<int, int> imageIds = null;
		private Dictionary<int, int> sketchIds = null;
		#endregion
		/// <summary>
		/// True only after SelectDone or SelectFailed reopened an existing header; Create and
		/// CleanUp set it back to false.
		/// </summary>
		private bool _isOld = false;
		/// <summary>
		/// Zero means no header is selected. The count getters then return 0 or false without
		/// querying, and the media-adding methods call Create first.
		/// </summary>
		private int _currentDocId = 0;
		/// <summary>
		/// Set by SelectImage and read by DeleteFromSelectedIndex, GetSelectedImage and
		/// ClearSelectedBytearray.
		/// </summary>
		private int _selectedIndex = 0;
		/// <summary>
		/// Holds the id last given to SetResponseId or taken from the current task. Create writes
		/// it into a new header as TaskId or ResponseId, and Delete uses it to drop the cache
		/// entry.
		/// </summary>
		private int _currentResponseId = 0;
		private static DocumentationModel _current;
		private string[] _autoCompletionData;

		/// <summary>
		/// Created on first read and then reused, so every caller shares the same selection, caches
		/// and dictionaries.
		/// </summary>
		public static DocumentationModel Current
		{
			get
			{
				if (_current == null)
				{
					_current = new DocumentationModel();
				}
				return _current;
			}
		}

		/// <summary>
		/// Only the four per-type maps are allocated here; imageIds and the byte caches are created
		/// lazily when first needed.
		/// </summary>
		private DocumentationModel()
		{
			_taskDocumentationIds = new Dictionary<int, int>();
			_schemeDocumentationIds = new Dictionary<int, int>();
			_schemeQuestionDocumentationIds = new Dictionary<int, int>();
			_documentationIds = new Dictionary<int, int>();
		}
		//Text
		public string TextExit { get { return TextManager.Current.Get("App.General", "End"); } }
		/// <summary>
		/// Each text property does a new TextManager lookup on every read, so the strings follow
		/// the current language.
		/// </summary>
		public string TextSaveDocumentation { get { return TextManager.Current.Get("App.Documentation", "SaveDocumentation"); } }
		public string TextXOutOfY { get { return TextManager.Current.Get("App.General", "XOutOfY"); } }
		public string TextUploadingDocumentation { get { return TextManager.Current.Get("App.Documentation", "UploadingDocumentation"); } }
		public string TextAlertInfo { get { return TextManager.Current.Get("App.Alerts", "TitleInfo"); } }
		public string TextAlertAbort { get { return TextManager.Current.Get("App.Documentation", "AlertAbort"); } }
		public string TextTitleDocumentationType { get { return TextManager.Current.Get("App.DocumentationFolder", "Title"); } }
		public string TextAddDocumentation { get { return TextManager.Current.Get("App.Documentation", "TitleAdd"); } }
		public string TextDocumentationAdded { get { return TextManager.Current.Get("App.SchemeQuestion", "DocumentationAdded"); } }
		public string TextPictures { get { return TextManager.Current.Get("App.Documentation", "Pictures"); } }
		public string TextSketches { get { return TextManager.Current.Get("App.Documentation", "Sketches"); } }
		public string TextDictations { get { return TextManager.Current.Get("App.Documentation", "Dictations"); } }
		public string TextNote { get { return TextManager.Current.Get("App.Documentation", "Note"); } }
		public string TextFailed { get { return TextManager.Current.Get("App.AwaitingOrFailed", "HeaderNotDoneDocumentation"); } }
		public string TextDone { get { return TextManager.Current.Get("App.AwaitingOrFailed", "HeaderDoneDocumentation"); } }
		public string TextCreateNew { get { return TextManager.Current.Get("App.AwaitingOrFailed", "BtnCreateNew"); } }
		public string TextTitleDeletePhoto { get { return TextManager.Current.Get("App.Documentation", "AlertDeleteImageTitle"); } }
		public string TextAlertDeletePhoto { get { return TextManager.Current.Get("App.Documentation", "AlertDeleteImageText"); } }
		public string TextAddAPhoto { get { return TextManager.Current.Get("App.Documentation", "AddAPhoto"); } }
		public string TextAddASketch { get { return TextManager.Current.Get("App.Documentation", "AddASketch"); } }
		public string TextMarkOnDrawing { get { return TextManager.Current.Get("App.Documentation", "MarkOnDrawing"); } }
		public string TextAddASound { get { return TextManager.Current.Get("App.Documentation", "RecordDictation"); } }
		public string TextAddANote { get { return TextManager.Current.Get("App.Documentation", "AddANote"); } }
		public string TextDocumentation { get { return TextManager.Current.Get("App.TaskDocumentation", "Title"); } }
		public string TextMarkOnMap { get { return TextManager.Current.Get("App.DrawOnMap", "Title"); } }
		public string TextSelectDocumentation { get { return TextManager.Current.Get("App.Documentation", "SelectDocumentation"); } }
		public string TextSelectDocumentationFolder { get { return TextManager.Current.Get("App.DocumentationFolder", "Title"); } }
		public string TextMarking { get { return TextManager.Current.Get("App.Documentation", "DrawingMarking"); } }
		public string TextShowImage { get { return TextManager.Current.Get("App.Documentation", "ShowImage"); } }
		public string TextGoBack { get { return TextManager.Current.Get("App.Documentation", "GoBack"); } }
		public string TextDelete { get { return GeneralTexts.TextDelete; } }
		public string TextMaxImages { get { return TextManager.Current.Get("App.Documentation", "ImageLimitReached"); } }
		public string TextSureToDelete { get { return TextManager.Current.Get("App.Documentation", "AlertDeleteBack"); } }



       	/// <summary>
       	/// Static, unlike the other texts, so it can be read without going through Current.
       	/// </summary>
       	public static string TextSelectRegistration { get { return TextManager.Current.Get("App.DrawingOverview", "TitleChooseMarking"); } }

		/// <summary>
		/// The flag stays set until CleanUp clears it; while it is set, TextsOptions includes the
		/// drawing-marking option.
		/// </summary>
		public void SetToSchemeQuestionMode()
		{
			InSchemeQuestionMode = true;
		}
		public bool InSchemeQuestionMode { get; private set; } = false;
		/// <summary>
		/// Callers map a picked index back to an action, so the order matters. In scheme-question
		/// mode the marking option is inserted fourth, which moves the note from index 3 to index
		/// 4.
		/// </summary>
		public string[] TextsOptions
		{
			get
			{
				if (InSchemeQuestionMode)
				{
					return new string[] { TextPictures, TextSketches, TextDictations, TextMarkOnDrawing, TextNote };
				}
				else
				{
					return new string[] { TextPictures, TextSketches, TextDictations, TextNote };
				}
			}
		}

		public string TextPhotoSheetTitle
		{
			get { return TextManager.Current.Get("App.General", "ChooseAction"); }
		}

		public string[] PhotoTexts
		{
			get
			{
				return
					new string[] { TextManager.Current.Get("App.Documentation", "OptionTakeImage"), TextManager.Current.Get("App.Documentation", "OptionChooseImage") };
			}
		}
		public string TextChooseEntreprise { get { return TextManager.Current.Get("App.General", "ChooseEntreprise"); } }


		//Sheets Texts
		public string TextCancel { get { return TextManager.Current.Get("App.General", "Cancel"); } }
		public string TextChooseAction { get { return TextManager.Current.Get("App.General", "ChooseAction"); } }
		/// <summary>
		/// Built from StandardSaveMode. AskSaveMode online gives [local, server, cancel], but when
		/// offline mode is on it returns [local] alone, with no cancel entry. AlwaysLocal gives
		/// [local, cancel] and AlwaysServer gives [server, cancel].
		/// </summary>
		public string[] SaveOptions
		{
			get
			{
				List<string> list = new List<string>();
				if (SettingsValues.StandardSaveMode == SaveMode.AskSaveMode)
				{
					list.Add(GeneralTexts.TextSaveLocally);
					if (SettingsHelper.Current.OfflineModeEnabled)
					{
						return list.ToArray();
					}
					list.Add(GeneralTexts.TextSaveOnServer);
				}
				else if (SettingsValues.StandardSaveMode == SaveMode.AlwaysLocal)
				{
					list.Add(GeneralTexts.TextSaveLocally);
				}
				else if (SettingsValues.StandardSaveMode == SaveMode.AlwaysServer)
				{
					list.Add(GeneralTexts.TextSaveOnServer);
				}
				list.Add(TextManager.Current.Get("App.General", "Cancel"));
				return list.ToArray();
			}
		}
		public DocumentationType TypeMode { get; set; }
		public IDocumentationListener Listener { get; set; }


		/// <summary>
		/// Each count property queries the store again. A row is added only for a non-zero count,
		/// and the marking row always shows "1" because at most one marking is checked.
		/// </summary>
		public List<BubbleContentItem> BubbleContentItems
		{
			get
			{
				List<BubbleContentItem> items = new List<BubbleContentItem>();

				if (ImageCount > 0)
				{
					items.Add(new BubbleContentItem { LeftText = TextManager.Current.Get("App.Documentation", "Pictures"), RightText = ImageCount + "" });
				}
				if (TextCount > 0)
				{
					items.Add(new BubbleContentItem { LeftText = TextManager.Current.Get("App.Documentation", "Note"), RightText = TextCount + "" });
				}
				if (SketchCount > 0)
				{
					items.Add(new BubbleContentItem { LeftText = TextManager.Current.Get("App.Documentation", "Sketches"), RightText = SketchCount + "" });

				}
				if (SoundCount > 0)
				{
					items.Add(new BubbleContentItem { LeftText = TextManager.Current.Get("App.Documentation", "Dictations"), RightText = SoundCount + "" });
				}
				if (HasDrawingMarking)
				{
					items.Add(new BubbleContentItem { LeftText = TextManager.Current.Get("App.Documentation", "DrawingMarking"), RightText = "1" });
				}
				return items;
			}
		}

		public int ImageCount
		{
			get
			{
				// Returns 0 without a store query when no header is selected; the other count
				// getters do the same.
				if (_currentDocId == 0)
				{
					return 0;
				}
				return DocumentationHelper.Current.DocumentationMediaCountByType(_currentDocId, "image", true);
			}
		}
		public int TextCount
		{
			get
			{
				if (_currentDocId == 0)
				{
					return 0;
				}
				return DocumentationHelper.Current.DocumentationMediaCountByType(_currentDocId, "text", false);
			}
		}

		public int SketchCount
		{
			get
			{
				if (_currentDocId == 0)
				{
					return 0;
				}
				// Sketches are counted through a separate helper call instead of the type-based
				// media count.
				return DocumentationHelper.Current.SketchCount(_currentDocId);
			}
		}

		public int SoundCount
		{
			get
			{
				if (_currentDocId == 0)
				{
					return 0;
				}
				return DocumentationHelper.Current.DocumentationMediaCountByType(_currentDocId, "sound", false);
			}
		}
		public bool HasDrawingMarking
		{
			get
			{
				if (_currentDocId == 0)
				{
					return false;
				}

				// Looks up a marked drawing keyed by the header id and the Documentation marking
				// type. A successful lookup that returns null data counts as no marking.
				Result r = DrawingManager.Current.GetMarkedDrawingByResponse(_currentDocId, (int)MarkingTypes.Documentation);

				if (r.Success && r.Data != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public bool HasDocumentation
		{
			get
			{
				if (_currentDocId == 0)
				{
					return false;
				}

				// textId is checked alongside TextCount, so a note whose id UpdateText has
				// recorded also counts. Evaluation stops at the first non-empty kind, so the later
				// store queries are skipped.
				return ImageCount > 0 || TextCount > 0 || textId != 0 || SoundCount > 0 || SketchCount > 0 ||HasDrawingMarking;
			}
		}

		public bool HasItemsInProgress
		{
			get
			{
				// Besides answering, this stores the list in doneOrFailed. TitlesDone,
				// TitlesFailed, DateForFailed, DeleteLocal, SelectDone and SelectFailed all read
				// that list, so this must run first. It also requires a selected project.
				Result r = DocumentationHelper.Current.DocumentationGetWaitingOrFailed(ProjectModel.Current.SelectedProject.Id);
				doneOrFailed = (List<Documentation>)r.Data;
				return ((List<Documentation>)r.Data).Count > 0;
			}
		}
		List<Documentation> doneOrFailed;
		public List<String> TitlesDone
		{
			get
			{
				// Takes the StatusId 5 entries in list order. Index i here is the same record as
				// index i in SelectDone and DeleteLocal, because they filter the same list the
				// same way.
				return doneOrFailed.Where(x => x.StatusId == 5).Select(x => x.DocumentationName).ToList();
			}
		}
		public List<String> TitlesFailed
		{
			get
			{
				// Takes the StatusId 1 entries. A blank name is replaced by "Documentation_" plus
				// the Datetime in the "dd-MM-yyy" pattern, the same pattern DateForFailed uses, so
				// the fallback title and the date shown for it match.
				return doneOrFailed.Where(x => x.StatusId == 1).Select(x => string.IsNullOrWhiteSpace(x.DocumentationName) ? "Documentation_" + x.Datetime.ToString("dd-MM-yyy") : x.DocumentationName).ToList();
			}
		}

		/// <summary>
		/// Runs on the thread pool and picks the record with the same filter as the title lists, so
		/// the indexes line up. The record is deleted from the store and removed from doneOrFailed,
		/// so later entries move down one index. An out-of-range index makes ElementAt throw inside
		/// the task.
		/// </summary>
		public async Task DeleteLocal(bool done, int index)
		{
			await Task.Run(() =>
			{
				Documentation d = null;
				if (done)
				{
					d = doneOrFailed.Where(x => x.StatusId == 5).ElementAt(index);

				}
				else
				{
					d = doneOrFailed.Where(x => x.StatusId == 1).ElementAt(index);
				}
				DocumentationManager.Current.DocumentationDelete(d.Id);
				doneOrFailed.Remove(d);
			});
		}

		public List<string> DateForFailed
		{
			get
			{
				// Index-aligned with TitlesFailed because both filter doneOrFailed on StatusId 1
				// in the same order.
				return doneOrFailed.Where(x => x.StatusId == 1).Select(x => x.Datetime.ToString("dd-MM-yyy")).ToList();
			}
		}

		public bool IsInvalid
		{
			get { return _currentDocId == 0; }
		}
		public bool IsOld
		{
			get
			{
				return _isOld;
			}
		}

		public string[] EntrepriseStrings
		{
			get
			{
				// EntrepriseStrings and Entreprises each run their own query. AddEntreprise
				// indexes into Entreprises, so an index taken from these names matches only while
				// both queries return the same order.
				List<Entreprise> entreprises = Helper.Current.GetMyEntreprises(ProjectModel.Current.SelectedProject.MasterProjectId);
				return entreprises.Select(x => x.Name).ToArray();
			}
		}

		public List<Entreprise> Entreprises
		{
			get
			{
				List<Entreprise> entreprises = Helper.Current.GetMyEntreprises(ProjectModel.Current.SelectedProject.MasterProjectId);
				return entreprises;
			}
		}

		public bool HasEntreprise
		{
			get
			{
				// Reads the header again on each access; an EntrepriseId of 0 means no enterprise
				// is assigned.
				Result r = DocumentationManager.Current.DocumentationGet(_currentDocId);
				if (r.Success && r.Data != null)
				{
					Documentation d = r.Data as Documentation;
					return d.EntrepriseId != 0;
				}
				return false;
			}
		}

		/// <summary>
		/// As a side effect this fills the folder cache, which is why CleanUpForNew awaits it.
		/// </summary>
		public async Task<bool> HasMultipleFolders()
		{
			List<DocumentationFolder> l = await DocumentationFolders();
			return l.Count > 1;
		}

		List<DocumentationFolder> documentationFolders;
		/// <summary>
		/// Loaded once and kept until CleanUp sets it to null. The selected project is preferred
		/// over the long-press project. If the call fails or neither project is set, the cache
		/// stays null and null is returned, so the next call tries again.
		/// </summary>
		public async Task<List<DocumentationFolder>> DocumentationFolders()
		{
			if (documentationFolders == null)
			{
				if (ProjectModel.Current.SelectedProject != null)
				{
					Result r = await Helper.Current.DocumentationFoldersGet(ProjectModel.Current.SelectedProject.MasterProjectId);
					Console.WriteLine("1: " + r.Success);
					if (r.Success)
					{
						documentationFolders = r.Data as List<DocumentationFolder>;
					}
				}
				else if (ProjectModel.Current.LongPressProject != null) 
				{
					Result r = await Helper.Current.DocumentationFoldersGet(ProjectModel.Current.LongPressProject.MasterProjectId);
					Console.WriteLine("2: " + r.Success);
					if (r.Success)
					{
						documentationFolders = r.Data as List<DocumentationFolder>;
					}
				}
			}
			return documentationFolders;
		}

		/// <summary>
		/// Zero means no folder is chosen; Create copies this value into a new header's TypeId.
		/// </summary>
		int _selectedFolderId = 0;
		public int SelectedFolderId
		{
			get
			{
				// Falls back to the first cached folder and remembers it. This reads
				// documentationFolders directly, so DocumentationFolders must have loaded the list
				// first.
				if (_selectedFolderId == 0)
				{
					DocumentationFolder folder = documentationFolders.FirstOrDefault();
					if (folder != null)
					{
						_selectedFolderId = folder.Id;
					}
				}
				return _selectedFolderId;
			}
		}

		/// <summary>
		/// Stores the chosen folder and, when a header exists, writes the folder id into its TypeId
		/// so the saved header records the choice.
		/// </summary>
		public async void SelectFolder(int index)
		{
			_selectedFolderId = documentationFolders[index].Id;


			Result r = DocumentationManager.Current.DocumentationGet(_currentDocId);
			if (r.Success && r.Data != null)
			{
				Documentation doc = r.Data as Documentation;
				doc.TypeId = _selectedFolderId;
				DocumentationManager.Current.DocumentationUpdate(doc);
			}
		}

		public ExitMode SaveOptionSelect(int index)
		{
			// SaveOptions is rebuilt on each access, and the chosen label is matched by text
			// against the SaveOnServer and SaveLocal strings. An out-of-range index or any other
			// label, such as cancel, gives Cancel. For example, with AlwaysServer index 0 gives
			// Server and index 1 gives Cancel.
			if (index >= 0 && index < SaveOptions.Length)
			{
				string s = SaveOptions[index];
				if (s.Equals(TextManager.Current.Get("App.General", "SaveOnServer")))
				{
					return ExitMode.Server;
				}
				else if (s.Equals(TextManager.Current.Get("App.General", "SaveLocal")))
				{
					return ExitMode.Local;
				}
				else
				{
					return ExitMode.Cancel;
				}
			}
			else
			{
				return ExitMode.Cancel;
			}
		}

		public string Text
		{
			get
			{
				string text = "";
				// Returns the content of the first text media item, or "" when the lookup fails or
				// finds none. It queries the store on every read, and SaveLocally and SaveOnServer
				// each read it twice.
				Result r = DocumentationManager.Current.DocumentationMediaGet(_currentDocId, "text");
				if (r.Success && r.Data != null)
				{
					List<DocumentationBase> l = r.Data as List<DocumentationBase>;
					if (l.Count > 0)
					{
						text = (l.FirstOrDefault() as DocumentationText).Content;
					}
				}
				return text;
			}
		}

		public int RotationForIndex(int index)
		{
			// Returns 0 when nothing exists at the index.
			DocumentationImage img = DocumentationHelper.Current.GetForIndex(_currentDocId, index, "image") as DocumentationImage;
			return img == null ? 0 : img.Rotation;
		}
		public DocumentationImage GetFullDocumentationImageFromIndex(int index, bool isSketch = false)
		{
			return DocumentationHelper.Current.GetForIndex(_currentDocId, index, "image", isSketch) as DocumentationImage;
		}
		public void DeleteById(int id)
		{
		}
		public bool ImageCurrentlyRotating(int index)
		{
			// Reports false when no image exists at the index, so callers need no null check.
			DocumentationImage img = DocumentationHelper.Current.GetForIndex(_currentDocId, index, "image") as DocumentationImage;
			if (img == null)
			{
				return false;
			}
			return img.Rotating;
		}


		private Dictionary<int, byte[]> imagesBytearrays;
		private Dictionary<int, byte[]> sketchesBytearrays;
		/// <summary>
		/// Bytes are cached per index, separately for images and sketches, and a cached entry is
		/// returned until ClearSelectedBytearray or CleanUp removes it. The media id of an image
		/// goes into imageIds under the same index. Returns null when nothing exists at the
		/// index.
		/// </summary>
		public byte[] ImageForIndex(int index, bool isSketch)
		{
			if (imagesBytearrays == null)
			{
				imagesBytearrays = new Dictionary<int, byte[]>();
			}
			if (sketchesBytearrays == null)
			{
				sketchesBytearrays = new Dictionary<int, byte[]>();
			}
			// A cached entry is returned without any store query; images and sketches are looked
			// up in separate caches because the same index can hold one of each.
			if (!isSketch && imagesBytearrays.ContainsKey(index))
			{
				return imagesBytearrays[index];
			}
			if (isSketch && sketchesBytearrays.ContainsKey(index))
			{
				return sketchesBytearrays[index];
			}

			DocumentationImage img = null;

			if(!isSketch)
			img = DocumentationHelper.Current.GetForIndex(_currentDocId, index, "image") as DocumentationImage;
			else
			 img = DocumentationHelper.Current.GetSketchForIndex(_currentDocId, index, "image") as DocumentationImage;
			


			if (img != null)
			{

				if (imageIds == null)
				{
					imageIds = new Dictionary<int, int>();
				}
				// Only image ids are recorded here; sketch lookups cache bytes but leave imageIds
				// unchanged.
				if (!isSketch && !imageIds.ContainsKey(index))
				{
					imageIds.Add(index, 0);
				}
				if (!isSketch)
				{
					imageIds[index] = img.Id;
				}
				if (!isSketch)
				{
					// The ContainsKey checks above ensure the index is absent at this point, so
					// Add cannot hit an existing key.
					imagesBytearrays.Add(index, img.Content);
				}
				else
				{
					sketchesBytearrays.Add(index, img.Content);
				}
				return img.Content;
			}
			return null;
		}
		public void DeleteFromSelectedIndex(bool isSketch = false)
		{
			// The media id is looked up again through the store for the selected index; imageIds
			// is not used.
			int imgId = GetFullDocumentationImageFromIndex(_selectedIndex,isSketch).Id;
			DocumentationHelper.Current.DocumentationMediaDelete(imgId);
		}
		public bool DeleteForIndex(int index, bool isSketch = false)
		{
			// An image is deleted only if imageIds has an entry for the index, which ImageForIndex
			// or AddSignature must have recorded; otherwise this returns false without deleting.
			// On success the id mapping is dropped and ClearSelectedBytearray removes cached bytes
			// at the selected index.
			if ((imageIds != null && imageIds.ContainsKey(index) && !isSketch) || (sketchIds != null && index < sketchIds.Count && isSketch))
			{
				Result r = DocumentationHelper.Current.DocumentationMediaDelete(isSketch ? sketchIds[index] : imageIds[index]);
				if (!isSketch)
				{
					imageIds.Remove(index);
				}
				else
				{
					sketchIds.Remove(index);
				}
				ClearSelectedBytearray();
				return r.Success;
			}
			return false;
		}

		public int CurrentDocId
		{
			get
			{
				return _currentDocId;
			}
		}
		public int CurrentImageIndex
		{
			get
			{
				return _selectedIndex;
			}
		}

		public void SelectImage(int index)
		{
			_selectedIndex = index;
		}
		public DocumentationImage GetSelectedImage(bool isSketch)
		{
			if (isSketch)
			{
				return DocumentationHelper.Current.GetSketchForIndex(_currentDocId, _selectedIndex, "image") as DocumentationImage;
			}
			else
			{
				return DocumentationHelper.Current.GetForIndex(_currentDocId, _selectedIndex, "image", false) as DocumentationImage;
			}
		}
		//Used for autocomplete
		public string[] AutoCompletionData
		{
			get
			{
				return _autoCompletionData;
			}
		}

		public void Create()
		{
			// Refreshes the autocompletion list on every call, but creates a header only when none
			// is selected, so repeated calls do not add headers.
			_autoCompletionData = SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Documentation);

			if (_currentDocId == 0)
			{
				// ProjectId is -1 without a selected project; otherwise the task view's ProjectId
				// is used when it is non-zero, else the selected project's id. With selected
				// project 12 and task view 0 the result is 12; with task view 30 it is 30.
				// MenuItemId follows the same rule.
				Documentation doc = new Documentation()
				{
					DocumentationName = "",
					ProjectId = ProjectModel.Current.SelectedProject == null ? -1 : (TaskViewModel.Current.ProjectId == 0 ? ProjectModel.Current.SelectedProject.Id : TaskViewModel.Current.ProjectId),
					Datetime = DateTime.Now,
					MenuItemId = MenuItemModel.Current.SelectedMenuItem == null ? -1 : (TaskViewModel.Current.MenuItemId == 0 ? MenuItemModel.Current.SelectedMenuItem.Id : TaskViewModel.Current.MenuItemId),
					TypeId = _selectedFolderId
				};

				// The position is copied from the shared GPS instance at creation time and is not
				// updated afterward.
				doc.GpsX = ixdaNix.Utils.GPSLocation.Instance.GpsX;
				doc.GpsY = ixdaNix.Utils.GPSLocation.Instance.GpsY;

				//TASK
				if (TypeMode == DocumentationType.Task)
				{
					// In task mode the header is linked to the task through _currentResponseId,
					// and the task's selected menu item replaces the menu item chosen above.
					doc.TaskId = _currentResponseId;

					if (TaskModel.Current.SelectedTaskMenuItem != null)
					{
						doc.MenuItemId = TaskModel.Current.SelectedTaskMenuItem.Id;
					}
				}
				if(branoVik.NetworkManager.IsConnected && TypeMode == DocumentationType.Documentation)
				{
					// Blocks the calling thread until the folder list is loaded or read from
					// cache. Exactly one folder is chosen automatically; with several, TypeId
					// keeps _selectedFolderId.
					List<DocumentationFolder> thisDocumentationFolders = Task.Run(() => DocumentationFolders()).Result;
					if (thisDocumentationFolders != null && thisDocumentationFolders.Count <= 1 && thisDocumentationFolders.Count>0)
					{
						doc.TypeId = thisDocumentationFolders.FirstOrDefault().Id;
					}
				}

				if(TypeMode == DocumentationType.Scheme || TypeMode == DocumentationType.SchemeQuestion)
                {
					// Scheme and scheme-question headers are linked to their response through
					// ResponseId instead of TaskId.
					doc.ResponseId = _currentResponseId;
                }

				// The store returns the new header id, which from now on selects the header for
				// every other member.
				_currentDocId = DocumentationHelper.Current.Create(doc);
				_isOld = false;
			}
		}

		public void SetTaskCommentId(int commentId)
		{
			// Expects a selected header and writes the comment id into it directly.
			Result documentationResult = DocumentationManager.Current.DocumentationGet(_currentDocId);

			Documentation documentation = documentationResult.Data as Documentation;
			documentation.TaskCommentId = commentId;
			DocumentationManager.Current.DocumentationUpdate(documentation);
		}

		public void SetResponseId(int responseId, DocumentationType type = DocumentationType.Documentation, bool createIfNotExists = true)
		{
			// textId is reset because the note belongs to the header that was previously selected.
			TypeMode = type;
			textId = 0;
			_currentResponseId = responseId;
			// This empty map is used only when the type matches no case, and entries added to it
			// are then lost.
			Dictionary<int, int> dict = new Dictionary<int, int>();
			switch (type)
			{
				case DocumentationType.Documentation:
					dict = _documentationIds;
					break;
				case DocumentationType.Scheme:
					dict = _schemeDocumentationIds;
					break;
				case DocumentationType.SchemeQuestion:
					dict = _schemeQuestionDocumentationIds;
					break;
				case DocumentationType.Task:
					dict = _taskDocumentationIds;
					break;
			}

			// On a cache miss the Documentation type returns with _currentDocId at 0 and caches
			// nothing, so Create runs later on the first media add. The other types look the
			// header up by response or task, create one when allowed, and cache the result. A 0
			// cached with createIfNotExists false is then reused without another query.
			if (!dict.ContainsKey(responseId))
			{
				_currentDocId = 0;

				if (type == DocumentationType.Documentation)
				{
					return;
				}

				if (type == DocumentationType.Scheme || type == DocumentationType.SchemeQuestion)
				{
					Result r = DocumentationHelper.Current.DocumentationFromResponse(responseId);
					if (r.Success && r.Data != null)
					{
						DocumentationHeader docHeader = r.Data as DocumentationHeader;

						if (docHeader != null)
						{
							_currentDocId = docHeader.Id;
						}
					}
					else if (createIfNotExists)
					{
						Create();
					}
				}
				else
				{
					Result r = DocumentationHelper.Current.DocumentationFromTask(responseId);
					if (r.Success && r.Data != null)
					{
						DocumentationHeader docHeader = r.Data as DocumentationHeader;

						if (docHeader != null)
						{
							_currentDocId = docHeader.Id;
						}
					}
					else if (createIfNotExists)
					{
						Create();
					}
				}

				dict.Add(responseId, _currentDocId);
			}
			else
			{
				_currentDocId = dict[responseId];
			}
		}

		public void CreateForResponseId(int responseId = 0, DocumentationType type = DocumentationType.Documentation)
		{
			// A responseId of 0 means use the response currently selected in
			// QuestionResponseViewModel.
			if (responseId == 0)
			{
				responseId = QuestionResponseViewModel.Current.SelectedResponseId;
			}

			SetResponseId(responseId, type);

			// Always writes the map entry, which is how the Documentation type, skipped by
			// SetResponseId, gets cached. The stored value may be 0 if no header was found or
			// created.
			switch (type)
			{
				case DocumentationType.Documentation:
					_documentationIds[responseId] = _currentDocId;
					break;
				case DocumentationType.Scheme:
					_schemeDocumentationIds[responseId] = _currentDocId;
					break;
				case DocumentationType.SchemeQuestion:
					_schemeQuestionDocumentationIds[responseId] = _currentDocId;
					break;
				case DocumentationType.Task:
					_taskDocumentationIds[responseId] = _currentDocId;
					break;
			}
		}




		public bool SelectDone(int index)
		{
			// Indexes the StatusId 5 entries of doneOrFailed. An out-of-range index returns false
			// and keeps the previous header, though the autocompletion list has already been
			// refreshed.
			try
			{
				_autoCompletionData = SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Documentation);
				_currentDocId = doneOrFailed.Where(x => x.StatusId == 5).ToList()[index].Id;
				_isOld = true;
				return true;
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
		}
		public bool SelectFailed(int index)
		{
			// Same as SelectDone but for StatusId 1 entries, matching the indexes of TitlesFailed.
			try
			{
				_autoCompletionData = SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Documentation);
				_currentDocId = doneOrFailed.Where(x => x.StatusId == 1).ToList()[index].Id;
				_isOld = true;
				return true;
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
		}



		public int AddPhoto(byte[] image, bool upload = true, DateTime? date = null)
		{
			// In task mode the current task id becomes the response id before Create runs, so the
			// new header is linked to that task.
			if (_currentDocId == 0)
			{
				if (TypeMode == DocumentationType.Task)
				{
					if (TaskModel.Current.CurrentTaskId != 0)
					{
						_currentResponseId = TaskModel.Current.CurrentTaskId;
					}
				}

				Create();
			}

			DocumentationImage img = new DocumentationImage()
			{
				DocumentationHeaderId = _currentDocId,
				Content = image,
				Extension = "jpg",
				Type = "image",
				ShouldNotBeUploaded = !upload
			};
			// The listener is told before the media is stored, so it runs even if the store call
			// fails.
			if (Listener != null)
			{
				Listener.OnPhotoAdded();
			}
			Result r = Helper.Current.DocumentationMediaCreate(img, date);

			img = null;
			image = null;

			// Returns the new media id that the store puts in Data; AddSignature records it in
			// imageIds.
			return (int)r.Data;
		}

		public event Action OnSignatureUpdate;

		public void AddSignature(byte[] image, byte[] croppedImage = null)
		{
			// Replaces what is at indexes 0 and 1. The full image is stored with upload disabled
			// at 0, and the cropped image is stored for upload at 1. DeleteForIndex removes older
			// entries when imageIds recorded them, which also lets the Adds below find the keys
			// free.
			DeleteForIndex(0);
			DeleteForIndex(1);
			if (imageIds == null)
			{
				imageIds = new Dictionary<int, int>();
			}
			imageIds.Add(0, AddPhoto(image, false));
			imageIds.Add(1, AddPhoto(croppedImage, true));

		}

		/// <summary>
		/// Media id of the text note, with 0 meaning none. HasDocumentation reads it, and
		/// SetResponseId and CleanUp reset it.
		/// </summary>
		int textId;
		public void UpdateText(string text)
		{
			if (_currentDocId == 0)
			{
				Create();
			}

			// The stored note is looked up each time rather than trusting textId, so edits made
			// since the last call are seen.
			DocumentationText docText = Helper.Current.GetTextForDocId(_currentDocId);
			if(docText != null)
            {
				textId = docText.Id;
            }
            else
            {
				textId = 0;
            }
			// Three cases: no stored note and non-empty text creates one; a stored note and
			// non-empty text updates its content; empty text deletes the note and resets textId.
			if (textId == 0 && !string.IsNullOrEmpty(text))
			{
				DocumentationText documentationText = new DocumentationText()
				{
					DocumentationHeaderId = _currentDocId,
					Content = text,
					Datetime = DateTime.Now,
					Type = "text"
				};

				textId = (int)Helper.Current.DocumentationMediaCreate(documentationText).Data;
				documentationText.Id = textId;
			}
			else if (!string.IsNullOrEmpty(text))
			{
				docText.Content = text;
				Helper.Current.DocumentationMediaUpdate(docText);
			}
			else
			{
				Helper.Current.DocumentationMediaDelete(textId);

				textId = 0;
			}
		}

		public void AddEntreprise(int index)
		{
			// The index refers to a new Entreprises query, so it must come from a list built in
			// the same order.
			Result r = DocumentationManager.Current.DocumentationGet(_currentDocId);
			if (r.Success)
			{
				Documentation d = r.Data as Documentation;
				d.EntrepriseId = Entreprises[index].Id;

				DocumentationManager.Current.DocumentationUpdate(d);
			}
		}

		public event Action<UploadMessage> OnUploadState;

		public bool SaveLocally()
		{
			// A non-blank note is stored as an autocompletion suggestion for later notes.
			if (!string.IsNullOrWhiteSpace(Text))
			{
				SettingsManager.Current.CreateAutoCompletionValueForType(AutoCompletionTypes.Documentation, Text);
			}

			Result r = DocumentationManager.Current.DocumentationGet(_currentDocId);
			if (r.Success)
			{
				// Pushes the location points to the drawing overview, then names the header after
				// the location text before saving it locally.
				LocationModel.Current.AddPointsToDrawingOverview();

				Documentation doc = r.Data as Documentation;
				doc.DocumentationName = LocationModel.Current.Text;
				DocumentationHelper.Current.DocumentationSaveLocal(doc,true);

				// The location text is stored under the combined Location and Documentation flags,
				// so it is suggested in both places.
				SettingsManager.Current.CreateAutoCompletionValueForType(AutoCompletionTypes.Location | AutoCompletionTypes.Documentation, LocationModel.Current.Text);
				return true;
			}

			return false;
		}


		public async Task<bool> SaveOnServer()
		{
			if (!string.IsNullOrWhiteSpace(Text))
			{
				await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Documentation, Text);
			}
			// Subscribed before the upload so progress is forwarded through OnChunk, and removed
			// once the upload finishes.
			Helper.Current.OnChunk += OnChunk;

			Result r = DocumentationManager.Current.DocumentationGet(_currentDocId);
			if (r.Success)
			{
				SettingsManager.Current.CreateAutoCompletionValueForType(AutoCompletionTypes.Location | AutoCompletionTypes.Documentation, LocationModel.Current.Text);
				LocationModel.Current.AddPointsToDrawingOverview();
				Documentation doc = r.Data as Documentation;
				// The local save runs before the name is set, so the name is passed to the upload
				// call but is not included in this local save. Images and sketches are reported
				// together as one count.
				DocumentationHelper.Current.DocumentationSaveLocal(doc,true);
				doc.DocumentationName = LocationModel.Current.Text;
				Result uploadResult = await DocumentationHelper.Current.DocumentationUploadNew(doc, ImageCount + SketchCount, SoundCount, TextCount, 1, 1);
				Helper.Current.OnChunk -= OnChunk;
				return uploadResult.Success;
			}

			return false;
		}
		public event Action OnSketchesUpdate;
		public void OnSketchResult(byte[] data, byte[] croppedData)
		{
			// Uses _currentDocId without calling Create, so a header must already exist.
			// OnSketchesUpdate is raised once the sketch is stored.
			DocumentationImage img = new DocumentationImage()
			{
				DocumentationHeaderId = _currentDocId,
				Content = data,
				IsSketch = true,
				Datetime = DateTime.Now,
				Extension = "jpg",
				Type = "image"
			};

			Helper.Current.DocumentationMediaCreate(img);
			OnSketchesUpdate();

		}


		public void Delete()
		{
			// Media, drawing marking and map drawing are removed by header id before the header
			// itself, then the cache entry for the current response is dropped.
			DocumentationManager.Current.DocumentationMediaDeleteFromHeader(_currentDocId);
			DrawingManager.Current.DeleteMarkedDrawingByResponse(_currentDocId, (int)MarkingTypes.Documentation);
			MapDrawingManager.Current.DeleteByResponse(_currentDocId, (int)MarkingTypes.Documentation);

			DocumentationManager.Current.DocumentationDelete(_currentDocId);

			switch (TypeMode)
			{
				case DocumentationType.Documentation:
					if (_documentationIds.ContainsKey(_currentResponseId))
						_documentationIds.Remove(_currentResponseId);
					break;
				case DocumentationType.Scheme:
					if (_schemeDocumentationIds.ContainsKey(_currentResponseId))
						_schemeDocumentationIds.Remove(_currentResponseId);
					break;
				case DocumentationType.SchemeQuestion:
					if (_schemeQuestionDocumentationIds.ContainsKey(_currentResponseId))
						_schemeQuestionDocumentationIds.Remove(_currentResponseId);
					break;
				case DocumentationType.Task:
					if (_taskDocumentationIds.ContainsKey(_currentResponseId))
						_taskDocumentationIds.Remove(_currentResponseId);
					break;
			}
			// CleanUp runs without dictionaries, so entries for other responses remain cached.
			CleanUp();
		}

		protected void OnChunk(UploadState state)
		{
			// The TextXOutOfY format gets the current file number and the total followed by the
			// type name, plural when the total exceeds 1. Example: file 2 of 5 gives "2" and "5 "
			// plus the plural name. The percentage is truncated to an int.
			OnUploadState(new UploadMessage { Progress = (int)state.Procent, Title = "", Message = string.Format(TextXOutOfY, state.CurrentFileNumber, (state.TotalOfFiles) + " " + state.Type.GetName(state.TotalOfFiles > 1)) });
		}

		public void CleanUp(bool withDictionaries = false)
		{
			// Resets the selection. With withDictionaries the response-to-header maps are also
			// emptied. The folder cache is set to null so DocumentationFolders reloads, and the
			// marking id becomes -1.
			if (imageIds != null)
				imageIds.Clear();
			_currentResponseId = 0;
			_currentDocId = 0;
			_isOld = false;
			textId = 0;
			LocationModel.Current.MarkingId = -1;
			if (withDictionaries)
			{
				if (_documentationIds != null)
					_documentationIds.Clear();
				if (_taskDocumentationIds != null)
					_taskDocumentationIds.Clear();
				if (_schemeDocumentationIds != null)
					_schemeDocumentationIds.Clear();
				if (_schemeQuestionDocumentationIds != null)
					_schemeQuestionDocumentationIds.Clear();
			}
			documentationFolders = null;
			InSchemeQuestionMode = false;
			imagesBytearrays = null;
			sketchesBytearrays = null;
		}

		public void ClearTaskIds()
		{
			if (_taskDocumentationIds != null)
				_taskDocumentationIds.Clear();
		}

		public async Task CleanUpForNew(bool withDictionaries = false)
		{
			// Resets, then loads the folder cache again so SelectedFolderId has a list to read.
			// The byte caches are set to null again after the await, dropping anything cached
			// while the folders were loading.
			CleanUp(withDictionaries);
			await HasMultipleFolders();
			imagesBytearrays = null;
			sketchesBytearrays = null;
		}


		public void ClearSelectedBytearray()
		{
			// Removes both the image and sketch bytes at the selected index, so the next
			// ImageForIndex call reloads them from the store.
			if (imagesBytearrays != null && imagesBytearrays.ContainsKey(CurrentImageIndex))
			{
				imagesBytearrays.Remove(CurrentImageIndex);
			}
			if (sketchesBytearrays != null && sketchesBytearrays.ContainsKey(CurrentImageIndex))
			{
				sketchesBytearrays.Remove(CurrentImageIndex);
			}
		}
	}
}
