/*
 * Plain data holder tying a scheme to a person string, an auto-fill mode and a required flag.
 */
namespace AppLibrary.SignatatureRule
{
    public class SignatureRule
    {
        public int Id { get; set; }
        public int SchemeId { get; set; }
        public string Person { get; set; }
        public AutoFillModes AutoFillMode { get; set; }
        public bool Required { get; set; }
    }

}
