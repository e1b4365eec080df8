using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A request body that arrives in two parts: the second only after <see cref="Release"/>, so whoever reads it
    /// is still reading while another request to the same route is served. <see cref="Reading"/> is set when the
    /// reader asks for the second part.
    /// </summary>
    internal sealed class HeldStream : Stream
    {
        private readonly byte[][] _parts;
        private readonly ManualResetEventSlim _released = new ManualResetEventSlim();
        private int _next;

        public HeldStream(string first, string rest) => _parts = new[] { Encoding.UTF8.GetBytes(first), Encoding.UTF8.GetBytes(rest) };

        public ManualResetEventSlim Reading { get; } = new ManualResetEventSlim();

        public void Release() => _released.Set();

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_next == _parts.Length)
                return 0;
            if (_next == 1)
            {
                Reading.Set();
                _released.Wait();
            }

            var part = _parts[_next++];
            Array.Copy(part, 0, buffer, offset, part.Length);
            return part.Length;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
