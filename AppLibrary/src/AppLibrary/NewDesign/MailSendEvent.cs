/*
 * Mail send events: Error at zero, then Sent and ReadyForMail.
 */
namespace AppLibrary.NewDesign
{
    public enum MailSendEvent
    {
        Error,
        Sent,
        ReadyForMail
    }
}
