namespace Ixdalor.Core.Base.Net
{
    /// <summary>
    /// An HTTP status (or -9000 for no response, 0 for a failure before sending) and its text.
    /// </summary>
    public class HttpError
    {
        public HttpError(int code, string description)
        {
            this.Code = code;
            this.Description = description;
        }

        public int Code { get; private set; }

        public string Description { get; private set; }

        public override string ToString()
        {
            return "Code=" + Code + ",Description=" + Description;
        }
    }
}
