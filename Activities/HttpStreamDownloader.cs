/*
 * Sends an HTTP/1.1 GET over one two-way stream and copies the response body into another.
 * DownloadStream writes the request to the source stream and reads the status line and headers
 * back through a BinaryReader and the ReadLine extension. It then copies exactly Content-Length
 * bytes to the destination, with BytesDownloaded and TotalBytes tracking progress. A status other
 * than 200 becomes an HttpException carrying the numeric code.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Imagine.Activities
{
    public class HttpException : Exception
    {
        public HttpException(int code, string message) : base(message)
        {
            Code = code;
        }
        public int Code { get; private set; }
    }
    
    public class HttpStreamDownloader
    {
        private readonly Stream _source;
        private readonly Stream _dest;

        public HttpStreamDownloader(Stream source, Stream dest)
        {
            _source = source;
            _dest = dest;
        }

        public int BytesDownloaded { get; private set; }
        public int TotalBytes { get; private set; }

        public void DownloadStream(System.Uri url)
        {
            StreamWriter write = new StreamWriter(_source);
            write.WriteLine("GET {0} HTTP/1.1", url.PathAndQuery);
            write.WriteLine("Host: " + url.Host);
            write.WriteLine("User-Agent: PreCache");
            write.WriteLine();
            write.Flush();

            BinaryReader read = new BinaryReader(_source);
            string line = read.ReadLine();
            // If the first line does not match this pattern, nothing below runs: no headers are
            // read and nothing is written to the destination.
            Match match = Regex.Match(line, @"HTTP/1\.1 ([\d]+) (.*)");
            if (match.Success)
            {
                int code = Int32.Parse(match.Groups[1].Value);
                if (code != 200)
                {
                    throw new HttpException(code, String.Format("{0} {1}", code, match.Groups[2].Value));
                }

                List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
                // Headers end at the first empty line, and ReadLine trims the trailing carriage
                // return, so a CRLF blank line reads as empty. Lines without a colon are dropped.
                while (!String.IsNullOrEmpty(line = read.ReadLine()))
                {
                    match = Regex.Match(line, @"([^:]+):(.*)");
                    if (match.Success)
                    {
                        headers.Add(new KeyValuePair<string, string>(match.Groups[1].Value, match.Groups[2].Value));
                    }
                }
                // The key match is exact and case-sensitive, and Single throws when Content-Length
                // is absent or appears twice. The value keeps the space after the colon, which
                // Int32.Parse accepts.
                TotalBytes = Int32.Parse(headers.Single(x => x.Key == "Content-Length").Value);

                const int bufferSize = 4096;
                byte[] buffer = new byte[bufferSize];
                int read2;
                do
                {
                    // A read never asks for more than remains, so 10000 bytes are requested as
                    // 4096, 4096 and then 1808. The loop also stops when a read returns 0.
                    int bytesToRead = Math.Min(TotalBytes - BytesDownloaded, buffer.Length);
                    read2 = read.Read(buffer, 0, bytesToRead);
                    _dest.Write(buffer, 0, read2);
                    BytesDownloaded += read2;
                } while (BytesDownloaded < TotalBytes && read2 > 0);

                if (BytesDownloaded != TotalBytes)
                {
                    throw new EndOfStreamException(
                        String.Format("Expected {0} but only received {1}", TotalBytes, BytesDownloaded));
                }
            }
        }
    }

    public static class Extension
    {
        /// <summary>
        /// Reads characters one at a time up to a newline, which is consumed but not returned, and
        /// trims the result so a CRLF line loses its carriage return.
        /// </summary>
        public static string ReadLine(this BinaryReader reader)
        {
            char nextChar;
            string readLine = string.Empty;
            while ((nextChar = reader.ReadChar()) != '\n')
            {
                readLine += nextChar;
            }

            return readLine.Trim();
        }
    }
}
