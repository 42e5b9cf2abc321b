// Stand-in for the stamping service's SDK (not served here): the response base that every
// service answer shares. Written from what clsTimbrado reads; see README.
namespace SW.Entities
{
    public class Response
    {
        public string status { get; set; }
        public string message { get; set; }
        public string messageDetail { get; set; }

        internal static T error<T>(string message, string messageDetail) where T : Response, new()
        {
            return new T { status = "error", message = message, messageDetail = messageDetail };
        }
    }
}
