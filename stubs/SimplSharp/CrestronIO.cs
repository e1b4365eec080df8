// Stand-in for the controller SDK's streams (Crestron.SimplSharp.CrestronIO.Stream and StreamReader): thin
// wrappers over the .NET streams (the SDK Stream is a System.IO.Stream here, so .NET code can read it),
// as the request body of the CWS web server stand-in is handed out.
using System;
using System.Text;

namespace Crestron.SimplSharp.CrestronIO
{
    /// <summary>
    /// The SDK's stream: here a .NET stream itself, passing every call on to the stream it wraps.
    /// </summary>
    public class Stream : System.IO.Stream
    {
        private readonly System.IO.Stream inner;

        public Stream(System.IO.Stream inner)
        {
            this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
        }

        public override bool CanRead => inner.CanRead;

        public override bool CanSeek => inner.CanSeek;

        public override bool CanWrite => inner.CanWrite;

        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return inner.Read(buffer, offset, count);
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            return inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            inner.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    public class StreamReader : IDisposable
    {
        private readonly System.IO.StreamReader reader;

        public StreamReader(Stream stream, Encoding encoding)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            reader = new System.IO.StreamReader(stream, encoding ?? Encoding.UTF8);
        }

        public string ReadToEnd()
        {
            return reader.ReadToEnd();
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
