namespace AppLibrary.Model
{
    /// <summary>
    /// Message of the login call; MustUpdate stops the login until the app is updated.
    /// </summary>
    public class LoginMessage
    {
        public bool MustUpdate { get; set; }
    }
}
