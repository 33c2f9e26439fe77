namespace BelriDex.Shared.ApiClient
{
    /// <summary>
    /// A file sent as a multipart form part.
    /// </summary>
    public class FileParameter
    {
        /// <summary>Creates a file part without file name or content type.</summary>
        public FileParameter(System.IO.Stream data)
            : this(data, null, null)
        {
        }

        /// <summary>Creates a file part with a file name.</summary>
        public FileParameter(System.IO.Stream data, string fileName)
            : this(data, fileName, null)
        {
        }

        /// <summary>Creates a file part with a file name and content type.</summary>
        public FileParameter(System.IO.Stream data, string fileName, string contentType)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        public System.IO.Stream Data { get; private set; }

        public string FileName { get; private set; }

        public string ContentType { get; private set; }
    }
}
