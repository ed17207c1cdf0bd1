/*
 * Builds the text of an HTTP response header from the status, version, content type and length
 * that the caller sets before calling ToString.
 */
using System;
using System.Text;

namespace CommonLibrary.NetWork.Http
{
    public class HttpResponseHead
    {
        public int HttpState;
        public string HttpVer;
        public Encoding Encode;
        public string ContentType;
        public long ContentLength;
        public override string ToString()
        {
            StringBuilder tResult = new StringBuilder();
            // Only 200, 304 and 404 get a reason phrase, so version "1.1" with 200 gives "HTTP/1.1
            // 200 OK". Any other code, such as 500, gives "HTTP/1.1 500 " with an empty phrase.
            switch (this.HttpState)
            {
                case 200:
                    tResult.AppendFormat("HTTP/{0} {1} OK\r\n", this.HttpVer, this.HttpState);
                    break;
                case 304:
                    tResult.AppendFormat("HTTP/{0} {1} Not Modified\r\n", this.HttpVer, this.HttpState);
                    break;
                case 404:
                    tResult.AppendFormat("HTTP/{0} {1} Not Found\r\n", this.HttpVer, this.HttpState);
                    break;
                default:
                    tResult.AppendFormat("HTTP/{0} {1} \r\n", this.HttpVer, this.HttpState);
                    break;
            }
            tResult.AppendFormat("Content-Type: {0}\r\n", this.ContentType);
            tResult.AppendFormat("Content-Length: {0}\r\n", this.ContentLength.ToString());
            // Every header tells the client the connection will close. The extra CRLF after the
            // last field ends the header block, so the body can follow directly.
            tResult.Append("Connection: close\r\n");
            tResult.Append("Accept-Ranges: bytes\r\n\r\n");
            return tResult.ToString();
        }
    }
}
