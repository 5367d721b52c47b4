/*
 * Holds where the local daemon listens and the secret key it expects, built from a port and key
 * read from the workspace lock file, from the daemon's normal output or from its error output.
 * Each factory returns null when it can't obtain both values, and BaseURI always points at
 * localhost on the given port. Equality and hashing both use BaseURI and Key together.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;
using System.Text.RegularExpressions;
using System.Text;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    public class FSDaemonConnectionInfo
    {
        public readonly string BaseURI;
        public readonly string Key;

        public FSDaemonConnectionInfo(string port, string key)
        {
            BaseURI = @"http://localhost:" + port + @"/";
            Key = key;
        }

        public bool Equals(FSDaemonConnectionInfo obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj.BaseURI, BaseURI) && Equals(obj.Key, Key);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so an instance of a subclass never equals an instance of
            // this class.
            if (obj.GetType() != typeof (FSDaemonConnectionInfo)) return false;
            return Equals((FSDaemonConnectionInfo) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes both field hashes with the multiplier 397 in unchecked arithmetic, so
                // overflow wraps; Equals compares the same two fields, keeping the two consistent.
                return (BaseURI.GetHashCode()*397) ^ Key.GetHashCode();
            }
        }

        public override string ToString()
        {
            return "URI: " + BaseURI + ", Key: " + Key;
        }

        public static FSDaemonConnectionInfo CreateFromLockFile(string clientWorkspacePath)
        {
            string lockFile = clientWorkspacePath + @"/.metadata/.jazzwhere";

            if (!System.IO.File.Exists(lockFile))
            {
                return null;
            }

            // FileShare.ReadWrite allows opening the file while other handles have it open for
            // reading or writing; the using block disposes the reader and its stream.
            using (var reader = new System.IO.BinaryReader(System.IO.File.Open(lockFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
            {
                try
                {
                    int port = 0;
                    StringBuilder key = new StringBuilder();

                    // The first four bytes are the port, most significant first: for bytes 00 00
                    // 1F 90 the loop builds 0x1F90 = 8080, shifting after every byte except the
                    // last.
                    for (int i = 0; i < 4; i++)
                    {
                        Byte b = reader.ReadByte();
                        port = (port) + b;

                        // Now we have to go to the next real byte.
                        if (i != 3)
                        {
                            port = port << 8;
                        }
                    }
                    // The next 16 bytes become the key as 32 upper-case hex digits, two per byte.
                    for (int i = 0; i < 16; i++)
                    {
                        key.Append(String.Format("{0:X2}", reader.ReadByte()));
                    }
                    return new FSDaemonConnectionInfo(Convert.ToString(port), key.ToString());
                }
                catch (System.IO.IOException)
                {
                    // A file shorter than 20 bytes makes ReadByte throw EndOfStreamException,
                    // which is an IOException, so that case also returns null.
                    return null;
                }
            }
        }

        public static FSDaemonConnectionInfo CreateFromCommandOutput(string output)
        {
            string[] lines = GetLinedOutput(output);

            string port = null;
            string key = null;

            int i = 0;
            foreach (string line in lines)
            {
                i++;
                // Only the line number is traced, not the line's text.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("FSDaemonConnectionInfo: Command Line {0} from FSDaemon", i));
                // When several lines carry the same prefix, the last one wins.
                if (line.StartsWith("Port:"))
                {
                    port = line.Substring("Port:".Length).Trim();
                }
                else if (line.StartsWith("Key:"))
                {
                    key = line.Substring("Key:".Length).Trim();
                }
            }
            if (port != null && key != null)
            {
                return new FSDaemonConnectionInfo(port, key);
            }
            else
            {
                return null;
            }
        }

        public static FSDaemonConnectionInfo CreateFromErrorOutput(string output)
        {
            string[] lines = GetLinedOutput(output);

            string port = null;
            string key = null;

            int i = 0;
            foreach (string line in lines)
            {
                i++;
                // Matches lines starting with whitespace, then digits, one space, 32 upper-case
                // letters or digits, a space and a colon; the first such line supplies the port as
                // the first trimmed field and the key as the second, and the loop stops there.
                Regex r = new Regex("^\\s+\\d+ [A-Z0-9]{32} :");
                MatchCollection c = r.Matches(line);
                // A matching line is traced as a placeholder instead of its text.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("FSDaemonConnectionInfo: Error Line {0} from FSDaemon {1}", i, c.Count > 0 ? "<connection info>" : line));
                if (c.Count > 0)
                {
                    char[] separators = new char[] { ' ', '\t' };
                    string[] splitLine = line.Trim().Split(separators);
                    port = splitLine[0];
                    key = splitLine[1];
                    break;
                }
            }

            if (port != null && key != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Connecting to an existing daemon with port {0}", port));
                return new FSDaemonConnectionInfo(port, key);
            }
            else
            {
                return null;
            }
        }

        private static string[] GetLinedOutput(string output)
        {
            string[] seperators = { "\r\n", "\n\r", "\n", "\r" };
            // Splits on any line-break style and drops empty entries, so blank lines never reach
            // the parsers.
            string[] lines = output.Split(seperators, StringSplitOptions.RemoveEmptyEntries);
            return lines;
        }
    }
}
