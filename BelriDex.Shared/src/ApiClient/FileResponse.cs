namespace BelriDex.Shared.ApiClient
{
    /// <summary>
    /// A file returned by the API; disposing it disposes the stream and the response it came from.
    /// </summary>
    public class FileResponse : System.IDisposable
    {
        private System.IDisposable _client;
        private System.IDisposable _response;

        public int StatusCode { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public System.IO.Stream Stream { get; private set; }

        /// <summary>True for a partial-content (206) response.</summary>
        public bool IsPartial
        {
            get { return StatusCode == 206; }
        }

        /// <summary>
        /// Wraps a response stream; client and response, when given, are disposed with it.
        /// </summary>
        public FileResponse(int statusCode, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.IO.Stream stream, System.IDisposable client, System.IDisposable response)
        {
            StatusCode = statusCode;
            Headers = headers;
            Stream = stream;
            _client = client;
            _response = response;
        }

        public void Dispose()
        {
            Stream.Dispose();
            if (_response != null)
                _response.Dispose();
            if (_client != null)
                _client.Dispose();
        }
    }
}
