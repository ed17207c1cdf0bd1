/*
 * Parses the request line of a raw HTTP request into method, version, path and query. If no
 * request line matches, the constructor's defaults stay: GET, version 1.1, and an empty path and
 * query.
 */
namespace CommonLibrary.NetWork.Http
{
    public class HttpRequestHead
    {
        /// <summary>
        /// HTTP请求方式
        /// </summary>
        public string HttpMethod = null;

        /// <summary>
        /// HTTP版本
        /// </summary>
        public string HttpVer = null;

        /// <summary>
        /// HTTPServer目标路径
        /// </summary>
        public string HttpPath = null;

        /// <summary>
        /// Query查询值
        /// </summary>
        public string QueryString = null;

        /// <summary>
        /// 是否持续连接
        /// </summary>
        public bool IsKeepAlive = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HttpRequestHead()
        {
            this.HttpMethod = "GET";
            this.HttpVer = "1.1";
            this.HttpPath = string.Empty;
            this.QueryString = string.Empty;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="headString"></param>
        public void Init(string headString)
        {
            // Finds the first "METHOD path HTTP/x.y" anywhere in the text, ignoring case; for "GET
            // /a%20b.txt?x=1 HTTP/1.1" it captures method GET, path "/a%20b.txt?x=1" and version
            // 1.1.
            string pattern = @"(?<Method>\w+) (?<Path>\S+) HTTP/(?<HttpVer>\d.\d)";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match m = r.Match(headString);
            if (m.Success)
            {
                this.HttpMethod = m.Result("${Method}");
                this.HttpVer = m.Result("${HttpVer}");
                // Splits only at the first '?', so any later '?' stays inside the query. Only the
                // path part is percent-decoded, so the example above gives HttpPath "/a b.txt" and
                // QueryString "x=1".
                string[] path = m.Result("${Path}").Split(new char[] { '?' }, 2);
                this.HttpPath = System.Uri.UnescapeDataString(path[0]);
                this.QueryString = path.Length > 1 ? path[1] : string.Empty;
            }
        }
    }
}
