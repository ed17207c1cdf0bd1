/*
 * Maps a file extension to an HTTP content-type string, ignoring case. Only .html, .htm and .txt
 * are recognized; any other extension, and null or empty input, gives text/html.
 */
using System;

namespace CommonLibrary.NetWork.Http
{
    public class MIMETypes
    {
        public static readonly string HTML = "text/html";
        public static readonly string TEXT = "text/plain";
        public static readonly string GIF = "image/gif ";
        public static readonly string JPEG = "image/jpeg";
        public static readonly string Stream = "application/octet-stream";

        public static string GetByExtension(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return HTML;
            }
            switch (extension.ToLower())
            {
                case ".html":
                case ".htm":
                    return HTML;
                case ".txt":
                    return TEXT;
            }
            // Extensions such as .gif or .jpg also reach this line, so the GIF, JPEG and Stream
            // fields are never returned by this method.
            return HTML;
        }
    }
}
