using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Holds the drawing folder tree of the long-pressed project, or else the selected one. It is
    /// shared through Current.
    /// </summary>
    public class DrawingModel
    {
        private static DrawingModel _current;

        public static DrawingModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new DrawingModel();
                }
                return _current;
            }
        }

        private DrawingModel()
        {
        }

        /// <summary>
        /// Null when no project is chosen or the drawings could not be loaded.
        /// </summary>
        public DrawingFolder DrawingFolder { get; private set; }

        public string TextSelectDrawing => TextManager.Current.Get("App.ChooseDrawing", "Title");

        /// <summary>
        /// Loads the root folder of the project. clearImages drops the image bytes, for a tree that
        /// is passed on as JSON to the next screen.
        /// </summary>
        public async Task LoadDrawings(bool clearImages = false)
        {
            DrawingFolder = null;
            Project project = ProjectModel.Current.LongPressProject ?? ProjectModel.Current.SelectedProject;
            if (project == null)
            {
                return;
            }

            Result result = await Helper.Current.GetDrawings(new DrawingFolder { Id = 0, MasterProjectId = project.MasterProjectId }, project.Id);
            if (result.Success)
            {
                DrawingFolder = result.Data as DrawingFolder;

                if (clearImages)
                {
                    foreach (Drawing drawing in Helper.Current.GetDrawingsRecursively(DrawingFolder))
                    {
                        drawing.Image = null;
                    }
                }
            }
        }
    }
}
