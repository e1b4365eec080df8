using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;

using Crestron.SimplSharp;
using Crestron.SimplSharp.WebScripting;

namespace WelvoLio
{
    /// <summary>
    /// Saves an uploaded request body as a file in the upload folder (DORRIDEX_UPLOAD_DIR).
    /// The file name comes from the X-File-Name header, the Content-Disposition file name or
    /// (upload listener only) the "filename" query value; without one a timestamped name is used.
    /// Only the last segment of a given name is kept, so a name cannot leave the folder.
    /// </summary>
    public static class FileManager
    {
        private const string FileNameHeader = "X-File-Name";

        public static string UploadDirectory
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("DORRIDEX_UPLOAD_DIR");
                return string.IsNullOrWhiteSpace(setting) ? Path.Combine(Path.GetTempPath(), "welvolio", "uploads") : setting;
            }
        }

        /// <summary>
        /// Upload through the DorriDex web API (file/upload).
        /// </summary>
        public static void SaveFile(HttpCwsRequest request)
        {
            Save(request.InputStream, NameFromHeaders(request.Headers));
        }

        /// <summary>
        /// Upload through the port 2999 listener.
        /// </summary>
        public static void SaveFile(HttpListenerRequest request)
        {
            var name = NameFromHeaders(request.Headers);

            if (string.IsNullOrWhiteSpace(name))
                name = request.QueryString["filename"];

            Save(request.InputStream, name);
        }

        private static string NameFromHeaders(NameValueCollection headers)
        {
            if (headers == null)
                return null;

            var name = headers[FileNameHeader];
            if (!string.IsNullOrWhiteSpace(name))
                return Uri.UnescapeDataString(name);

            ContentDispositionHeaderValue disposition;
            if (ContentDispositionHeaderValue.TryParse(headers["Content-Disposition"], out disposition))
            {
                name = disposition.FileNameStar ?? disposition.FileName;
                if (!string.IsNullOrWhiteSpace(name))
                    return name.Trim('"');
            }

            return null;
        }

        /// <summary>
        /// Keeps the last path segment with invalid characters removed; gives null when nothing
        /// usable is left.
        /// </summary>
        private static string SafeFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;

            var lastSegment = name.Replace('\\', '/').Split('/').Last();
            var invalid = Path.GetInvalidFileNameChars();
            var cleaned = new string(lastSegment.Where(c => !invalid.Contains(c) && !char.IsControl(c)).ToArray()).Trim();

            if (cleaned.Length == 0 || cleaned.All(c => c == '.'))
                return null;

            return cleaned;
        }

        private static void Save(Stream body, string requestedName)
        {
            if (body == null)
                throw new InvalidOperationException("The request has no body.");

            var folder = Path.GetFullPath(UploadDirectory);
            Directory.CreateDirectory(folder);

            var fileName = SafeFileName(requestedName) ?? $"upload-{DateTime.Now:yyyyMMdd-HHmmss-fff}-{Guid.NewGuid().ToString("N").Substring(0, 6)}.pkg";
            var target = Path.Combine(folder, fileName);

            using (var file = File.Create(target))
            {
                body.CopyTo(file);
            }

            CrestronConsole.PrintLine("DorriDex saved upload {0}", target);
        }
    }
}
