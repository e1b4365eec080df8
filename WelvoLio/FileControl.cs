using System.IO;
using System.Text;
using System.Threading;

namespace WelvoLio
{
    public static class FileControl
    {
        private const int ReadAttempts = 3;

        /// <summary>
        /// Reads a whole text file. The file may still be open for writing by whoever changed it
        /// (the watched config files), so reading shares it and a busy file is retried briefly
        /// before the error is passed on.
        /// </summary>
        public static string readFile(string path)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (IOException) when (attempt < ReadAttempts && File.Exists(path))
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
