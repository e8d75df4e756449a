/*
 * Maps an upload file type to a lowercase display word for the UI. Most names come from the
 * localized text manager, chosen by a section and key, with one key for a single item and another
 * for several. The map and time-registration types instead return fixed Danish literals, so they
 * do not follow the current language.
 */
using AppLibrary.Localization;
using System;

public static class EnumerationExtensions
{
    public static string GetName(this AppLibrary.UploadState.FileType fileType, bool multiple = false)
    {
        // Stays empty for any enum value without a case, so callers get an empty string rather
        // than an exception.
        var name = "";

        switch (fileType)
        {
            case AppLibrary.UploadState.FileType.Image: name = multiple ? TextManager.Current.Get("App.Documentation", "Pictures").ToLower() : TextManager.Current.Get("App.DocumentationCamera", "Title").ToLower(); break;
            case AppLibrary.UploadState.FileType.Sound: name = multiple ? TextManager.Current.Get("App.Documentation", "Sounds").ToLower() : TextManager.Current.Get("App.Documentation", "Sound").ToLower(); break;
            case AppLibrary.UploadState.FileType.Text: name = multiple ? TextManager.Current.Get("App.Documentation", "Notes").ToLower() : TextManager.Current.Get("App.Documentation", "Note").ToLower(); break;
            case AppLibrary.UploadState.FileType.Scheme: name = multiple ? TextManager.Current.Get("App.SyncContent", "Schemes").ToLower() : TextManager.Current.Get("App.General", "Scheme").ToLower(); break;
            case AppLibrary.UploadState.FileType.SchemeResponse: name = multiple ? TextManager.Current.Get("App.General", "SchemeResponses").ToLower() : TextManager.Current.Get("App.General", "SchemeResponse").ToLower(); break;
            // Both branches read the same key, so the plural flag makes no difference for
            // drawings.
            case AppLibrary.UploadState.FileType.Drawing: name = multiple ? TextManager.Current.Get("App.Documentation", "DrawingMarking").ToLower() : TextManager.Current.Get("App.Documentation", "DrawingMarking").ToLower(); break;
            case AppLibrary.UploadState.FileType.Map: name = multiple ? "kortmarkeringer" : "kortmarkering"; break;
            // The single-task title is a format template, so its {0} placeholder is removed before
            // lowercasing.
            case AppLibrary.UploadState.FileType.Deviation: name = multiple ? TextManager.Current.Get("App.TaskList", "Title").ToLower() : TextManager.Current.Get("App.ViewTask", "Title").Replace("{0}", "").ToLower(); break;
            case AppLibrary.UploadState.FileType.TimeReg: name = multiple ? "timeregistreringer" : "timeregistrering"; break;
        }

        return name;
    }

}
