/*
 * Frames each message as a two-byte length header, high byte first, followed by that many UTF-16
 * payload bytes. WriteString encodes the text, writes the header, writes the payload, then
 * flushes. ReadString expects the same layout: it reads the header first, then fills a buffer
 * until the whole payload has arrived. Both sides trace any error and rethrow it to the caller.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Text;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.ipc
{
    /// <summary>
    /// Sends length-prefixed UTF-16 strings over a pipe. One lock serializes reads and writes on an
    /// instance.
    /// </summary>
    public class RtcPipeStream
    {

        public RtcPipeStream(PipeStream ioStream)
        {
            // The stream is supplied by the caller, and this class never disposes it.
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public bool IsConnected()
        {
            return ioStream.IsConnected;
        }

        public string ReadString()
        {
            lock (lockInstance)
            {
                try
                {
                    int len = 0;
                    // At end of stream ReadByte returns -1, which gives a negative length and
                    // makes the array allocation throw.
                    len = ioStream.ReadByte() * 256;
                    // The second byte is the low half, so header bytes 0x01, 0x02 give 1*256 + 2 =
                    // 258.
                    len += ioStream.ReadByte();
                    byte[] inBuffer = new byte[len];
                    int offset = 0;
                    // A single Read may return fewer bytes than requested, so this loops until len
                    // bytes are in the buffer.
                    while (offset < len)
                    {
                        int read = ioStream.Read(inBuffer, offset, len - offset);
                        if (read == 0)
                        {
                            // A zero-byte read means the other end closed partway through a
                            // message.
                            throw new System.IO.EndOfStreamException();
                        }
                        offset += read;
                    }
                    string inString = streamEncoding.GetString(inBuffer);
                    return inString;
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error,  "RtcPipeStream: Error reading string " + ex );
                    throw ex;
                }
            }
        }

        public int WriteString(string outString)
        {
            lock (lockInstance)
            {
                try
                {
                    // Each char takes 2 bytes, so "abc" becomes 6 bytes.
                    byte[] outBuffer = streamEncoding.GetBytes(outString);
                    int len = outBuffer.Length;
                    // The 2-byte header holds at most 65535.
                    if (len > UInt16.MaxValue)
                    {
                        len = (int)UInt16.MaxValue;
                    }
                    // For example, len 300 is written as bytes 1 and 44.
                    ioStream.WriteByte((byte)(len / 256));
                    ioStream.WriteByte((byte)(len & 255));
                    ioStream.Write(outBuffer, 0, len);
                    ioStream.Flush();

                    // The returned count includes the two header bytes.
                    return outBuffer.Length + 2;
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error,  "OutOfProcessWebBrowserControl: Error writing string " + ex );
                    throw ex;
                }
            }
        }


        private PipeStream ioStream;
        private UnicodeEncoding streamEncoding;
        private Object lockInstance = new Object();
    }
}
