/*
 * Pairs a scheme with a response header so both arrive together for editing.
 */
namespace AppLibrary.Model
{
	public class SchemeResponseForEdit
	{
		public Scheme Scheme { get; set; }
		public SchemeResponseHeader Header { get; set; }

		public SchemeResponseForEdit()
		{
		}
    }
}
