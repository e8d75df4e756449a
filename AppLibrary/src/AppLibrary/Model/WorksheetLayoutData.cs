/*
 * Pairs an integer index with a double size value.
 */
namespace AppLibrary.Model  {

    public struct WorksheetLayoutData
    {
        public int Index;
        public double Size;
    }
} 
