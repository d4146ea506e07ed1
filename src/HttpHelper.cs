/*
 * Sends form-encoded POST requests and simple GET requests, returning the response body as a
 * string. Both Post and GetTxt catch every exception and return an empty string, so callers cannot
 * tell a failed request from an empty reply. Post attaches the shared static cookie container, so
 * cookies set by one response are sent with later posts; GetTxt builds its request through
 * GetHttpWebRequest, which sets no cookie container, so those cookies are not sent there.
 */
using System.Text;
using System.Net;
using System.IO;

class HttpHelper
{
    private static CookieContainer _clientCookie;
    /// <summary>
    /// Created lazily on first read; setting it to null makes the next read start a fresh, empty
    /// container.
    /// </summary>
    public static CookieContainer ClientCookie
    {
        get
        {
            if (_clientCookie == null)
                _clientCookie = new CookieContainer();
            return _clientCookie;
        }
        set { _clientCookie = value; }
    }
    /// <summary>
    /// 向指定URl发送indata
    /// </summary>
    /// <param name="url"></param>
    /// <param name="indata"></param>
    /// <returns></returns>
    public static string Post(string url, string indata)
    {
        try
        {
            string resultString = "";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] data = encoding.GetBytes(indata);

            //添加POST参数
            request.ContentType = "application/x-www-form-urlencoded";
            // The length is the UTF-8 byte count, not the character count: a Chinese character
            // adds three bytes.
            request.ContentLength = data.Length;
            request.Method = "POST";
            request.CookieContainer = ClientCookie;

            // The body must be written and the stream closed before GetResponse is called.
            Stream newStream = request.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            resultString = sr.ReadToEnd();
            sr.Close();
            // A body wrapped in double quotes is unwrapped, so "abc" in quotes becomes abc. A body
            // of one quote character passes both tests, Substring then throws, and the catch
            // returns an empty string.
            if (resultString.StartsWith("\"") && resultString.EndsWith("\""))
                resultString = resultString.Substring(1, resultString.Length - 2);
            return resultString;
        }
        catch
        {
            return string.Empty;
        }

    }
    /// <summary>
    /// Sets browser-like headers but no method, so the request goes out as the default GET.
    /// </summary>
    public static HttpWebRequest GetHttpWebRequest(string uri)
    {
        HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(uri);
        webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
        webRequest.ContentType = "application/x-www-form-urlencoded";
        webRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
        webRequest.KeepAlive = true;
        webRequest.Headers.Set("Accept-Language", "zh-cn");
        return webRequest;
    }
    /// <summary>
    /// 取网页内容
    /// </summary>
    /// <param name="url">请求网址</param>
    /// <returns></returns>
    public static string GetTxt(string url)
    {
        // The body is always decoded as gb2312, whatever charset the server declares; if that
        // encoding cannot be obtained the exception lands in the catch.
        try
        {
            HttpWebRequest webRequest = GetHttpWebRequest(url);
            using WebResponse webResponse = webRequest.GetResponse();
            using StreamReader sr = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding("gb2312"));
            return sr.ReadToEnd();
        }
        catch
        {
            return string.Empty;
        }
    }
     
}
