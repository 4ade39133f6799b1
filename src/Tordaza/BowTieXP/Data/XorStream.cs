using System;
using System.IO;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Wraps the zip of a case file: every byte is inverted (XORed with 0xFF) on the way in and
    /// out, so "PK\x03\x04" is stored as AF B4 FC FB. The mask does not depend on the position,
    /// so seeking passes straight through to the wrapped stream.
    /// </summary>
    public class XorStream : Stream
    {
        private const byte Mask = 0xFF;
        private readonly Stream inner;

        public XorStream(Stream inner)
        {
            this.inner = inner;
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanSeek { get { return inner.CanSeek; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override long Length { get { return inner.Length; } }

        public override long Position
        {
            get { return inner.Position; }
            set { inner.Position = value; }
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = inner.Read(buffer, offset, count);
            for (int i = offset; i < offset + n; i++)
                buffer[i] ^= Mask;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The caller's buffer is left as it was.
            byte[] masked = new byte[count];
            for (int i = 0; i < count; i++)
                masked[i] = (byte)(buffer[offset + i] ^ Mask);
            inner.Write(masked, 0, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }
    }
}
