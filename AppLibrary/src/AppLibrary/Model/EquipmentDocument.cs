/*
 * Document attached to equipment. The id, link, file name and Uid travel in JSON, while the local
 * paths, bytes and upload flag are kept only in memory.
 */
using System;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public class EquipmentDocument
    {
        public int Id;
        public string VideoLink;
        public string Filename;
        public Guid Uid;

        [JsonIgnore]
        public string ThumbnailPath;

        [JsonIgnore]
        public string FilePath;
        [JsonIgnore]
        public byte[] Bytes;

        [JsonIgnore]
        public bool IsUploaded;

        /// <summary>
        /// Takes the text after the last dot: "manual.v2.pdf" gives ".pdf", "a." gives ".", and a
        /// name without a dot is returned whole.
        /// </summary>
        [JsonIgnore]
        public string Extension
	    {
		    get
            {
			    string[] split = Filename.Split(".");
			    string fileExtension = "";
			    if (split.Length > 1)
                {
				    fileExtension = "." + split[split.Length - 1];
				}
			    else
                {
				    fileExtension = Filename;
				}

				return fileExtension;
		    }
	    }

	    /// <summary>
	    /// True once a thumbnail path has been set.
	    /// </summary>
	    [JsonIgnore]
	    public bool Downloaded => !string.IsNullOrWhiteSpace(ThumbnailPath);
    }
}
