/*
 * Tags a child row as location or documentation, which selects its view type.
 */
using System;
namespace ixdaNix
{
    public class CreateDocumentationViewModel
    {
        public ViewModelType Type { get; set; }

        public CreateDocumentationViewModel()
        {
        }

        public enum ViewModelType
        {
            Location,
			Documentation,
        }
    }
}
