using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    public class EquipmentVideoPlayerViewModel : ViewModel
    {
        protected override System.Collections.Generic.Dictionary<string, Type> ExpectedData => new System.Collections.Generic.Dictionary<string, Type>();
        #region Constants
        public const string URL_KEY = "url";
        #endregion

        #region Properties
        public string Url { get; private set; }
        #endregion

        #region Lifecycle
        public override Task<bool> Initialize()
        {
            // Because of this guard, a second Initialize keeps the embed URL that was already
            // built and does not parse that URL again.
            if (!Loaded)
            {
                Url = Get<string>(URL_KEY);
                if (!Url.StartsWith("https://", StringComparison.CurrentCulture) && !Url.StartsWith("http://", StringComparison.CurrentCulture))
                {
                    Url = "https://" + Url;
                }
                var uri = new Uri(Url);
                var query = HttpUtility.ParseQueryString(uri.Query);
                string videoId = string.Empty;
                if (query.AllKeys.Contains("v"))
                {
                    videoId = query["v"];
                }
                else
                {
                    videoId = uri.Segments.Last();
                }

                Url = $"https://www.youtube.com/embed/{videoId}";

                // The embed URL is never empty, so this is true whenever parsing succeeds, even
                // with an empty video id.
                if (!string.IsNullOrWhiteSpace(Url))
                {
                    Loaded = true;
                }
            }

            return Task.FromResult(Loaded);
        }
        #endregion
    }
}
