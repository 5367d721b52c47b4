using System;
using System.IO;

using Microsoft.VisualStudio.OLE.Interop;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// A Stream over the COM IStream Visual Studio hands to IVsPersistSolutionOpts, so the solution
    /// user options can be written and read with BinaryWriter and BinaryReader.
    /// </summary>
    internal class DataStreamFromComStream : Stream, IDisposable
    {
        private IStream comStream;

        public DataStreamFromComStream(IStream comStream)
            : base()
        {
            this.comStream = comStream;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// The size the COM stream reports about itself.
        /// </summary>
        public override long Length
        {
            get
            {
                STATSTG[] stat = new STATSTG[1];
                comStream.Stat(stat, (uint)STATFLAG.STATFLAG_NONAME);
                return (long)stat[0].cbSize.QuadPart;
            }
        }

        public override long Position
        {
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
            comStream.Commit(0);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            uint bytesRead;
            if (offset == 0)
            {
                comStream.Read(buffer, (uint)count, out bytesRead);
                return (int)bytesRead;
            }
            // IStream reads to the start of an array, so an offset goes through a scratch buffer.
            byte[] scratch = new byte[count];
            comStream.Read(scratch, (uint)count, out bytesRead);
            Array.Copy(scratch, 0, buffer, offset, (int)bytesRead);
            return (int)bytesRead;
        }

        /// <summary>
        /// SeekOrigin's values are those of STREAM_SEEK (SET, CUR, END), so the origin passes
        /// through as it is.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            LARGE_INTEGER move = new LARGE_INTEGER();
            move.QuadPart = offset;
            ULARGE_INTEGER[] newPosition = new ULARGE_INTEGER[1];
            comStream.Seek(move, (uint)origin, newPosition);
            return (long)newPosition[0].QuadPart;
        }

        public override void SetLength(long value)
        {
            ULARGE_INTEGER size = new ULARGE_INTEGER();
            size.QuadPart = (ulong)value;
            comStream.SetSize(size);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            uint bytesWritten;
            if (offset == 0)
            {
                comStream.Write(buffer, (uint)count, out bytesWritten);
                return;
            }
            byte[] scratch = new byte[count];
            Array.Copy(buffer, offset, scratch, 0, count);
            comStream.Write(scratch, (uint)count, out bytesWritten);
        }

        /// <summary>
        /// The COM stream belongs to Visual Studio: closing this stream only lets go of it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            comStream = null;
            base.Dispose(disposing);
        }
    }
}
