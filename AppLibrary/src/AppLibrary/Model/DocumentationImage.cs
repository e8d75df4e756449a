namespace AppLibrary.Model
{
    /// <summary>
    /// Photo or sketch of a documentation. Rotating is set while a rotation is being applied in the
    /// background; TempImagePath is the camera's file before it is stored.
    /// </summary>
    public class DocumentationImage : DocumentationBase
    {
        public byte[] Content { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public bool IsSketch { get; set; }
        public bool ShouldNotBeUploaded { get; set; }
        public int Rotation { get; set; }
        public bool Rotating { get; set; }
        public string TempImagePath { get; set; }
    }
}
