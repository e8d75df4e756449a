using System.Collections.Generic;
using AppLibrary.Model;

namespace AppLibrary.Service
{
    /// <summary>
    /// Synchronous lookup of the input phrases of a master project, exposed as a lazily created
    /// singleton.
    /// </summary>
    public class PhraseService : BaseService
    {
        private static PhraseService _currentInstance;

        public static PhraseService Current
        {
            get
            {
                if (_currentInstance == null)
                    _currentInstance = new PhraseService();
                return _currentInstance;
            }
        }

        public Result GetPhrases(int masterProjectId)
        {
            var url = Constants.BaseUrl + "Phrase/GetByMasterProjectId/?masterProjectId=" + masterProjectId;
            return CreateGet<List<ProjectInputPhrase>>(url, Constants.DEFAULT_TIMEOUT, false);
        }
    }
}
