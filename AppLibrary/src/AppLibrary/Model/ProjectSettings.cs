/*
 * Two per-project flags: QR search display and skipping scheme app functions.
 */
namespace AppLibrary.Model
{
	public class ProjectSettings
	{
		public bool ShowQRSearch { get; set; }
		public bool SkipSchemeAppFunctions { get; set; }

		public ProjectSettings()
		{
		}
    }
}
