// Stand-in for BestHTTP's HTTPResponse: the status code and the body of an answer.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, string text)
        {
            StatusCode = statusCode;
            Data = Encoding.UTF8.GetBytes(text ?? "");
        }

        public int StatusCode { get; }
        public byte[] Data { get; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText => Encoding.UTF8.GetString(Data);
    }
}
