using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture;

namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Sender type of the messages that ask for a document or drawing to be mailed ("path", "name",
    /// "extension" of the downloaded file, sent from the device), or for reports that the server
    /// mails (KEY_IDS with KEY_REPORT). With neither, the recipients of the scheme response being
    /// saved are taken.
    /// </summary>
    public class SendMailModel : ViewModel
    {
        public const string KEY_IDS = "ids";
        public const string KEY_REPORT = "report";

        public enum ReportType
        {
            Scheme,
            Documentation,
            Task
        }

        public static string TextTitle => TextManager.Current.Get("App.SendMail", "Title");
        public static string TextRecipients => TextManager.Current.Get("App.SendMail", "Recipients");
        public static string TextSubject => TextManager.Current.Get("App.SendMail", "Subject");
        public static string TextMessage => TextManager.Current.Get("App.SendMail", "Message");
        public static string TextInvalidEmail => TextManager.Current.Get("App.SendMail", "AlertInvalidEmail");
        public static string TextSent => TextManager.Current.Get("App.SendMail", "MailSent");
        public static string TextNotSent => TextManager.Current.Get("App.SendMail", "AlertMailNotSent");

        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>
        {
            { "path", typeof(string) }, { "name", typeof(string) }, { "extension", typeof(string) },
            { KEY_IDS, typeof(List<int>) }, { KEY_REPORT, typeof(ReportType) }
        };

        public string FilePath { get; private set; }
        public string FileName { get; private set; }
        public string Extension { get; private set; }
        public List<int> Ids { get; private set; }
        public ReportType Report { get; private set; }

        public bool HasFile => !string.IsNullOrEmpty(FilePath);
        public bool HasReport => Ids != null && Ids.Count > 0;

        public override Task<bool> Initialize()
        {
            FilePath = Get<string>("path");
            FileName = Get<string>("name");
            Extension = Get<string>("extension");
            Ids = Get<List<int>>(KEY_IDS);
            Report = Get(KEY_REPORT, ReportType.Scheme);
            Loaded = true;
            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// Addresses may be separated by commas, semicolons, spaces or line breaks.
        /// </summary>
        public List<string> ParseRecipients(string text)
        {
            return (text ?? "").Split(new[] { ',', ';', ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public bool AreValid(List<string> recipients)
        {
            return recipients.Count > 0 && recipients.All(x => x.IndexOf('@') > 0 && x.LastIndexOf('.') > x.IndexOf('@'));
        }

        public async Task<bool> SendReport(List<string> recipients, string subject, string message)
        {
            var mail = new ServiceEmailRapport { ToEmails = recipients, Subject = subject, Message = message, Ids = Ids };
            Result result;
            switch (Report)
            {
                case ReportType.Documentation:
                    result = await DocumentationHelper.Current.SendDocumentationReport(mail);
                    break;
                case ReportType.Task:
                    result = await Helper.Current.SendTaskReport(mail);
                    break;
                default:
                    result = await Helper.Current.SendSchemeReport(mail);
                    break;
            }
            return result != null && result.Success;
        }

        /// <summary>
        /// The scheme response gets the recipients and is not prompted for them again.
        /// </summary>
        public void SetResponseRecipients(List<string> recipients)
        {
            QuestionResponseViewModel.Current.TurnOffEmailPromptForHeader(string.Join(";", recipients));
        }
    }
}
