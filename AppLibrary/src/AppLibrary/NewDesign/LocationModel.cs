/*
 * Holds the shared state of the location step, where the item being placed (a documentation, a
 * scheme response or a task, picked by Mode) gets a text, a marking on a drawing or a marking on a
 * map. Setup must run first: it reads the selected menu item and project, loads any stored
 * markings, the drawing tree, the map URL and the auto-completion list, and sets which options are
 * shown and required. The UI then reads the Text* labels and visibility flags, writes Text and
 * markings through this class, and checks CanContinue before going on. CleanUp resets the
 * instance, and can also delete both markings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign {
	using Task = System.Threading.Tasks.Task;
	public class LocationModel  {
		/// <summary>
		/// Created on first access to Current and shared after that; the constructor is private, so
		/// this is the only instance.
		/// </summary>
		static LocationModel _current;

		public static LocationModel Current{
			get{
				if(_current == null){
					_current = new LocationModel();
				}
				return _current;
			}
		}

		/// <summary>
		/// Set by Setup when the loaded drawing folder has drawings; CanContinue uses it to choose
		/// between the "no drawings" and "mark the drawing" error texts.
		/// </summary>
		bool hasDrawings = false;

		/// <summary>
		/// Written by CanContinue when it returns false and exposed through Error.
		/// </summary>
		string lastErrorMessage;

		/// <summary>
		/// Holds the scheme text while no response header exists yet; the Text getter falls back to
		/// it in Scheme mode.
		/// </summary>
		string _predefinedText;

		bool _hideMap = false;
		bool _hideDrawing = false;
		bool _mandatoryDrawingMarking = false;

		bool _drawingRequired = false;
		bool _textRequired = false;

		string _mapUrl;

		DrawingFolder _drawingFolder;
		DocumentationFolder _documentationFolder;

		/// <summary>
		/// A value of -1 means no drawing marking and -1 for _mapMarkingId means no map marking;
		/// Setup, the Delete methods and CleanUp all reset to -1.
		/// </summary>
		int _markingId;
		int _mapMarkingId;

		string[] _autoCompletionData = null;

		private LocationModel() {}

		public string TextSheetTitle {
			get { return TextManager.Current.Get("App.General", "ChooseOption"); }
		}

		public string TextEditMarking {
			get { return TextManager.Current.Get("App.Placement", "EditMarking"); }
		}

		public string TextReplaceMarking {
			get { return TextManager.Current.Get("App.Placement", "ReplaceMarking"); }
		}

		public string TextClearMarking {
			get { return TextManager.Current.Get("App.Placement", "DeleteMarking"); }
		}

		public string[] TextDrawingSheetTexts {
			get { return new string[]{TextEditMarking, TextClearMarking}; }
		}

		public string[] TextMapSheetTexts {
			get { return new string[]{TextReplaceMarking, TextClearMarking}; }
		}

		public string TextCancel{
			get{ return TextManager.Current.Get("App.General", "Cancel"); }
		}

		public string TextDescribeLocation {
			get { return TextManager.Current.Get("App.Placement", "DescribeLocation"); }
		}

		public string TextMarkOnDrawing{
			get { return TextManager.Current.Get("App.Placement", "MarkOnDrawing"); }
		}

		public string TextMarkOnMap{
			get { return TextManager.Current.Get("App.Placement", "MarkOnMap"); }
		}

		public string TextWhereAreYou{
			get {
				if(MenuItemModel.Current.SelectedMenuItem!= null && !string.IsNullOrWhiteSpace(MenuItemModel.Current.SelectedMenuItem.TerminologyLocationText)){
					return MenuItemModel.Current.SelectedMenuItem.TerminologyLocationText;
				}

				return TextManager.Current.Get("App.Placement", "WhereAreYou");
			}
		}

		public string TextContinue{
			get{ return TextManager.Current.Get("App.Placement", "Continue"); }
		}
			
		public string TextSkip{
			get{ return TextManager.Current.Get("App.SchemeQuestion", "BtnSkip"); }
		}

		public string TextError{
			get{ return TextManager.Current.Get("App.Alerts", "TitleError"); }
		}

		public string TextMandatoryDrawing{
			get { return TextManager.Current.Get("App.Documentation", "MandatoryDrawingMarking"); }
		}

		public string TextMandatoryText{
			get { return TextManager.Current.Get("App.Documentation", "MandatoryText"); }
		}

		/// <summary>
		///  the amount visible options, based on the configuration
		/// </summary>
		/// <value>The option count.</value>
		public int OptionCount{
			get{
				// With both map and drawing shown this gives 4; hiding the map gives 3, and hiding
				// both gives 2.
				var count = 2; // default is always describe + skip

				if(!HideMap)
					count++;

				if(!HideDrawing)
					count++;

				return count;
			}
		}

		/// <summary>
		/// Index 0 of the drawing sheet returns true (edit), index 1 returns false (delete), and
		/// any other index returns null, so callers can tell a cancel from a choice.
		/// </summary>
		public bool? DrawingOptionSelected(int index){
			if(index >= 0 && index < TextDrawingSheetTexts.Length)
			{
				var text = TextDrawingSheetTexts[index];

				if(text == TextEditMarking) // edit marking
					return true;

				return false; // delete marking
			}

			return null;
		}

		/// <summary>
		/// Same scheme as DrawingOptionSelected for the map sheet: 0 means replace, 1 means delete,
		/// out of range gives null.
		/// </summary>
		public bool? MapOptionSelected(int index){
			if(index >= 0 && index < TextMapSheetTexts.Length)
			{
				var text = TextMapSheetTexts[index];

				if(text == TextReplaceMarking)
					return true;

				return false; // delete marking on map
			}

			return null;
		}

		/// <summary>
		/// Reading this has a side effect: on failure it sets the message returned by Error.
		/// </summary>
		public bool CanContinue {
			get {
				// Read once, because in Documentation mode the Text getter loads the record on
				// each access.
				var text = this.Text;

				// Passes when the drawing rule holds (no drawing required, or a marking exists)
				// and the text rule holds (no text required, or a non-blank text without an
				// underscore plus today's date in dd-MM-yyyy form). Example: drawing required with
				// _markingId 5 and text "Hall 2" gives true.
				if(
					(_drawingRequired && _markingId != -1 || !_drawingRequired) &&
					(_textRequired && !string.IsNullOrWhiteSpace(text) && !text.Contains("_" + DateTime.Now.ToString("dd-MM-yyyy")) || !_textRequired)) //legacy check
				{
					return true;
				}

				// A missing required marking is reported before a missing text; the text message
				// quotes the same prompt that TextWhereAreYou shows.
				if(_drawingRequired && _markingId == -1){
					if(_drawingRequired && !hasDrawings){
						lastErrorMessage = TextManager.Current.Get("App.Documentation", "DrawingRequiredNoDrawings");
					}else{
						lastErrorMessage = TextManager.Current.Get("App.Documentation", "MandatoryDrawingMarking");	
					}
				}else{
					lastErrorMessage = TextManager.Current.Get("App.Documentation", "MandatoryText") + " '" + TextWhereAreYou +"'";
				}
					
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating this instance has any kind of data. (skip text which isnt filled)
		/// </summary>
		/// <value><c>true</c> if this instance has data; otherwise, <c>false</c>.</value>
		public bool HasData{
			get{
				// Any drawing or map marking counts as data even when the text is empty.
				if(HasMapMarking || HasMarking)
					return true;

				if(!String.IsNullOrEmpty(Text)){
					return !Text.Contains("_" + DateTime.Now.ToString("dd-MM-yyyy"));
				}

				return false;
			}
		}

		public string Error{
			get{ return lastErrorMessage; }
		}

		public PlacementMode Mode{ get; set; }

		public bool HideMap{
			get{
				// Once a drawing marking exists the map option is hidden, and HideDrawing does the
				// same for a map marking, so only one kind of marking is offered at a time.
				return (_hideMap || (_markingId != -1));
			}
		}

		public bool HideDrawing{
			get{
				return (_hideDrawing || (_mapMarkingId != -1));
			}
		}

		public DrawingFolder DrawingFolder{
			get{ return _drawingFolder; }
			set{ _drawingFolder = value; }
		}

		public DocumentationFolder DocumentationFolder{
			get{ return _documentationFolder; }
		}

		/// <summary>
		/// Reading this changes shared state: when creating from a drawing it clears the current
		/// drawing's image, and when the tree holds exactly one drawing it makes that drawing
		/// current; both cases return false so no folder list is shown.
		/// </summary>
		public bool HasDrawingFolders{
			get{
				var drawings = Helper.Current.GetDrawingsRecursively(DrawingFolder);
				if(DrawingOverviewModel.Current.CreateFromDrawing && DrawingOverviewModel.Current.CurrentDrawing != null){
					DrawingOverviewModel.Current.CurrentDrawing.Image = null;
					return false;
				}

				if(drawings.Count == 1){
					DrawingOverviewModel.Current.CurrentDrawing = drawings.FirstOrDefault();

					return false;
				}
					
				return true;
			}
		}

		public bool HasMarking{
			get{ return _markingId != -1; }
		}

		public bool HasMapMarking{
			get{ return _mapMarkingId != -1; }
		}

		public bool IsOld{
			get{
				switch (Mode) {
				case PlacementMode.Documentation:
					return DocumentationModel.Current.IsOld;
				case PlacementMode.Scheme:
					return QuestionResponseViewModel.Current.IsOld;
				default:
					return false;
				}
			}
		}

		public string Text{
			get{
				// Stays empty for any mode without a source, and in Scheme mode when neither a
				// header nor a predefined text exists.
				var name = "";

				if(Mode == PlacementMode.Documentation){
					var result = DocumentationManager.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId);

					if(result.Success && result.Data != null){
						name = (result.Data as Documentation).DocumentationName;
					}
				}else if(Mode == PlacementMode.Scheme){

					if(QuestionResponseViewModel.Current.CurrentHeader != null){
						return QuestionResponseViewModel.Current.CurrentHeader.Name;
					}
					name = _predefinedText ?? name;
				}else if(Mode == PlacementMode.Task){
					if(TaskModel.Current.Task != null){
						return TaskModel.Current.Task.Name;
					}
				}

				return name;
			}
			set{ 
				// Each branch writes the text back to the record the getter reads it from and
				// stores the record; in Task mode with no task the value is dropped.
				if(Mode == PlacementMode.Documentation){
					var result = DocumentationManager.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId);

					if(result.Success && result.Data != null){
						var doc = result.Data as Documentation;

						doc.DocumentationName = value;

						DocumentationManager.Current.DocumentationUpdate(doc);
					}
				}else{
					if(Mode == PlacementMode.Scheme){
						if(QuestionResponseViewModel.Current.CurrentHeader != null){
							QuestionResponseViewModel.Current.PlacementTextForTask = value;
							QuestionResponseViewModel.Current.CurrentHeader.Name = value;

							Helper.Current.SchemeResponseHeaderUpdateOnlyHeader(QuestionResponseViewModel.Current.CurrentHeader);
						}else{
							// With no header yet, the text is kept in this instance, and Text reads it back.
							_predefinedText = value;
						}
					}else if (Mode == PlacementMode.Task){
						if(TaskModel.Current.Task != null){
							TaskModel.Current.Task.Name = value;
							Helper.Current.TaskUpdateOnlyTask(TaskModel.Current.Task);
						}
					}
				}
			}
		}

		public Drawing Drawing{ get; set; }

		public int MarkingId{
			get{ return _markingId; }
			set{ _markingId = value; }
		}

		public int MapMarkingId{
			get{ return _mapMarkingId; }
			set{ _mapMarkingId = value; }
		}

		public string MapUrl{
			get{ return _mapUrl; }
		}

		/// <summary>
		/// Looked up by MarkingId on each access, so it reflects the stored record and is null when
		/// none matches.
		/// </summary>
		public MarkedDrawing MarkedDrawing{
			get{
				return DrawingManager.Current.GetMarkedDrawingById(MarkingId);
			}
		}

		public string[] AutoCompletionData{
			get{ return _autoCompletionData; }
		}

		/// <summary>
		/// The flags start hidden and mandatory and are only opened up further down when a menu
		/// item is selected and a project is chosen; with no selected menu item everything stays
		/// hidden.
		/// </summary>
		public async Task Setup(PlacementMode mode = PlacementMode.None){
			_hideMap = true;
			_hideDrawing = true;
			_mandatoryDrawingMarking = true;

			if(mode != PlacementMode.None)
				Mode = mode;

			// When the drawing overview is creating from a drawing the existing marking id is
			// kept, so a marking made there survives Setup.
			if(!DrawingOverviewModel.Current.CreateFromDrawing)
				_markingId = -1;
			
			_mapMarkingId = -1;

			if(MenuItemModel.Current.SelectedMenuItem != null){
				// Overwritten by one of the branches below; a task menu item takes precedence over
				// the general menu item, and Documentation mode overrides both.
				var selectedType = MenuItemType.Scheme;

				if(TaskModel.Current.SelectedTaskMenuItem != null){
					selectedType = TaskModel.Current.SelectedTaskMenuItem.Type;
				}else{
					selectedType = MenuItemModel.Current.SelectedMenuItem.Type;
				}

				if(mode == PlacementMode.Documentation)
					selectedType = MenuItemType.Documentation;

				// When this setting is on, every case uses an empty suggestion list instead of
				// loading one.
				bool autoCompletionDisabled = await SettingsManager.Current.GetValueForKey<bool>("disable_suggestions");

				switch (selectedType) {
				case MenuItemType.Documentation:

					if(autoCompletionDisabled){
						_autoCompletionData = new string[]{};
					}else{
						_autoCompletionData = await SettingsManager.Current.GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Documentation);
					}
				
					// The number passed here is the type id used to find stored markings for the
					// current row.
					await SetupExistingMarking(100);
					break;
				case MenuItemType.SchemeWithDescription:

					if(autoCompletionDisabled){
						_autoCompletionData = new string[]{};
					}else{
						_autoCompletionData = await SettingsManager.Current.GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Scheme);
					}
				
					await SetupExistingMarking(1);
					break;
				case MenuItemType.Assignment:
					if(autoCompletionDisabled){
						_autoCompletionData = new string[]{};
					}else{
						_autoCompletionData = await SettingsManager.Current.GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Task);
					}

					await SetupExistingMarking(400);
					break;
				default:
					_autoCompletionData = new string[]{};
					break;
				}

				if(ProjectModel.Current.SelectedProject != null){
					var r = ProjectHelper.ProjectGetMapUrl(ProjectModel.Current.SelectedProject.MasterProjectId);

					// A successful lookup lets the menu item's AllowMapMarking decide visibility,
					// replacing the empty-URL check on the line before.
					if(r.Success){
						_mapUrl = (string)r.Data;
						_hideMap = string.IsNullOrWhiteSpace(_mapUrl);

						if(TaskModel.Current.SelectedTaskMenuItem != null){
							_hideMap = !TaskModel.Current.SelectedTaskMenuItem.AllowMapMarking;
						}else{
							_hideMap = !MenuItemModel.Current.SelectedMenuItem.AllowMapMarking;
						}
					}

					// Falls back to the master project's URL, then the project's URL, then an
					// empty string.
					if(String.IsNullOrWhiteSpace(_mapUrl)){
						_mapUrl = ProjectModel.Current.SelectedMasterProject?.MapUrl ?? ProjectModel.Current.SelectedProject?.MapUrl ?? "";
					}

					if(TaskModel.Current.SelectedTaskMenuItem != null){
						_hideDrawing = !TaskModel.Current.SelectedTaskMenuItem.ShowLocation;
						_mandatoryDrawingMarking = !TaskModel.Current.SelectedTaskMenuItem.MandatoryDrawingMarking;
					}else{
						_hideDrawing = !MenuItemModel.Current.SelectedMenuItem.ShowLocation;
						_mandatoryDrawingMarking = MenuItemModel.Current.SelectedMenuItem.MandatoryDrawingMarking;
					} 

					// drawings
					_drawingFolder = new DrawingFolder(){ Id = 0, MasterProjectId = ProjectModel.Current.SelectedProject.MasterProjectId};

					Result drawResult = null;

					// The drawing tree is fetched on the thread pool from a root folder with Id 0
					// for the master project.
					await Task.Run(async () => {
						drawResult = await Helper.Current.GetDrawings(_drawingFolder, ProjectModel.Current.SelectedProject.Id);
					});

					if(drawResult.Success){
						_drawingFolder = drawResult.Data as DrawingFolder;

						// A tree holding a single drawing and no subfolders preselects that
						// drawing and loads its image bytes.
						if(_drawingFolder.Drawings.Count == 1 &&  _drawingFolder.Folders.Count == 0){
							Drawing = _drawingFolder.Drawings[0];
							var currentImageResult = await Helper.Current.GetDrawingData(Drawing, false);
								
							if(currentImageResult.Success){
								Drawing.Image = (byte[])currentImageResult.Data;
							}
						}

						_drawingFolder = (DrawingFolder)drawResult.Data;

						hasDrawings = _drawingFolder.Drawings.Count > 0;

						// In these cases visibility is recomputed from content: a non-empty tree
						// shows the drawing option, an empty one hides it. Example: _hideDrawing
						// true and two drawings gives false.
						if(_hideDrawing || _mandatoryDrawingMarking){
							_hideDrawing = (_drawingFolder.Folders.Count == 0 && _drawingFolder.Drawings.Count == 0);
						}
					}

					_drawingRequired = MenuItemModel.Current.SelectedMenuItem.MandatoryDrawingMarking;
					_textRequired = MenuItemModel.Current.SelectedMenuItem.MandatoryPlacementText;

				
					// documentations
					var folderResult = await Helper.Current.DocumentationFoldersGet(ProjectModel.Current.SelectedProject.MasterProjectId);
						
					if(folderResult.Success){
						var folders = folderResult.Data as List<DocumentationFolder>;

						// Null when the project has no documentation folders.
						_documentationFolder = folders.FirstOrDefault();
					}
				}
			}
		}

		/// <summary>
		/// Finds the stored drawing and map markings for the current row and type id; a failed
		/// lookup leaves the matching id unchanged.
		/// </summary>
		async Task SetupExistingMarking(int typeId){
			// The row id comes from the document, the task or the scheme response header,
			// depending on Mode.
			var currentId = Mode == PlacementMode.Documentation ? DocumentationModel.Current.CurrentDocId : Mode == PlacementMode.Task ? TaskModel.Current.CurrentTaskId : QuestionResponseViewModel.Current.HeaderId;
			var result = DrawingManager.Current.GetMarkedDrawingByResponse(currentId, typeId);

			if(result.Success){
				if(result.Data != null){
					var d = (result.Data as MarkedDrawing);

					_markingId = d.Id;
					Drawing = DrawingManager.Current.GetDrawing(d.DrawingUId).Data as AppLibrary.Model.Drawing;
				}else{
					_markingId = -1;
					Drawing = null;
				}
			}

			result = MapDrawingManager.Current.GetByResponse(currentId, typeId);

			if(result.Success){
				if(result.Data != null){
					_mapMarkingId = (result.Data as AppLibrary.Model.MapDrawing).Id;
				}else{
					_mapMarkingId = -1;
				}
			}

			// not save by drawing overview
			if(_markingId == -1 && DrawingOverviewModel.Current.CurrentMarking != null && DrawingOverviewModel.Current.CurrentDrawing != null){
				var marking = new MarkedDrawing(){
					DrawingUId = DrawingOverviewModel.Current.CurrentDrawing.UId,
					Image = null,
					RowId = currentId,
					TypeId = typeId,
					Coordinates = MarkedDrawing.PointsToCoords(DrawingOverviewModel.Current.CurrentMarking.Points),
					WithLines = DrawingOverviewModel.Current.CurrentMarking.DrawLines
				};

				DrawingOverviewModel.Current.CurrentMarking = null;
				DrawingOverviewModel.Current.CurrentDrawing = null;

				var res = Helper.Current.SaveMarkedDrawing(marking, -1);
				MarkingId = (int)res.Data;
			}
		}

		/// <summary>
		/// Needs an existing marking: it rewrites the stored record found through MarkingId with
		/// the new points.
		/// </summary>
		public void UpdateCoordinates(List<System.Drawing.Point> newPoints, bool withLines = false){  
			var currentDrawing = MarkedDrawing;
			currentDrawing.Coordinates = MarkedDrawing.PointsToCoords(newPoints);
			currentDrawing.WithLines = withLines;

			Helper.Current.UpdateMarkedDrawing(currentDrawing);
		}

		/// <summary>
		/// Rebuilds the coordinates from the drawing's own points and always stores it without
		/// lines.
		/// </summary>
		public void UpdateCoordinatesByMarkedDrawing(MarkedDrawing drawing){
			drawing.Coordinates = MarkedDrawing.PointsToCoords(drawing.Points);
			drawing.WithLines = false;

			Helper.Current.UpdateMarkedDrawing(drawing);
		}

		/// <summary>
		/// Keeps the points as the marking of the item being placed: the stored marking is moved
		/// when it is on the same drawing, otherwise a new one replaces it.
		/// </summary>
		public void SaveMarking(Drawing drawing, List<System.Drawing.Point> points, bool withLines){
			// A marking on the same drawing is moved in place; one on another drawing is deleted
			// first and a new one is stored below.
			if(HasMarking && MarkedDrawing != null && MarkedDrawing.DrawingUId == drawing.UId){
				UpdateCoordinates(points, withLines);
				return;
			}
			if(HasMarking)
				DeleteMarking();

			var rowId = Mode == PlacementMode.Documentation ? DocumentationModel.Current.CurrentDocId : Mode == PlacementMode.Task ? TaskModel.Current.CurrentTaskId : QuestionResponseViewModel.Current.HeaderId;
			// TypeId comes from Mode, with None stored as Scheme.
			var marking = new MarkedDrawing(){ DrawingUId = drawing.UId, RowId = rowId, TypeId = Mode == PlacementMode.None ? (int)PlacementMode.Scheme : (int)Mode, Coordinates = MarkedDrawing.PointsToCoords(points), WithLines = withLines };
			_markingId = (int)Helper.Current.SaveMarkedDrawing(marking, -1).Data;
			Drawing = drawing;
		}

		/// <summary>
		/// Hands the current marking's points and line setting to the drawing overview so it can
		/// show them.
		/// </summary>
		public void AddPointsToDrawingOverview(){
			if(MarkedDrawing != null){
				DrawingOverviewModel.Current.CurrentPoints.Add(new SharedModel.MarkingData(){ DrawLines = MarkedDrawing.WithLines, Points = MarkedDrawing.Points});
			}
		}

		public void DeleteMapMarking(){
			MapDrawingManager.Current.Delete(_mapMarkingId);
			_mapMarkingId = -1;
		}

		public void DeleteMarking(){
			DrawingManager.Current.DeleteMarkedDrawing(_markingId);
			_markingId = -1;
		}

		/// <summary>
		/// With delete set, both stored markings are removed before the ids are reset. Mode,
		/// _textRequired, _mandatoryDrawingMarking and the auto-completion list keep their values.
		/// </summary>
		internal void CleanUp(bool delete = false){
			if(delete){
				DeleteMapMarking();
				DeleteMarking();
			}

			_predefinedText = "";
			lastErrorMessage = "";
			_hideMap = false;
			_hideDrawing = false;
			_drawingFolder = null;
			_documentationFolder = null;
			Drawing = null;
			_markingId = -1;
			_mapMarkingId = -1;
			_drawingRequired = false;
			_mapUrl = null;
		}
	}
}
