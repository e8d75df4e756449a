/*
 * Holds a map point together with a task's minimal data as one settable pair.
 */
using AppLibrary.Model;
using AppLibrary.Service;
using GoogleMaps.LocationServices;

namespace AppLibrary.ViewModels.NewArchitecture.Overviews
{
    public class AnnotationTask
    {
        public GoogleMaps.LocationServices.MapPoint MapPoint { get; set; }
        public MinimalTaskData MinimalTaskData { get; set; }
    }
}
