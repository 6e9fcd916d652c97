/*
 * Test helper that parses an AVI file in a single pass. Read checks the RIFF and AVI headers, then
 * ReadList walks the chunks, recursing into each LIST and keeping the fields the tests inspect.
 * Any chunk that matches no case is read and dropped.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VideoCapture.Tests
{
    /// <summary>
    /// Reads an AVI file's RIFF chunks: the main header's frame count, the streams' formats and
    /// the data chunks of the movi list.
    /// </summary>
    public class Avi
    {
        public int Frames, Width, Height, MicroSecPerFrame;
        public List<string> StreamTypes = new List<string>();
        public byte[] WaveFormat;
        public List<KeyValuePair<string, byte[]>> Chunks = new List<KeyValuePair<string, byte[]>>();
        public int IndexEntries;

        public static Avi Read(string path)
        {
            Avi avi = new Avi();
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                Assert("RIFF", reader);
                int size = reader.ReadInt32();
                Assert("AVI ", reader);
                // The RIFF size counts the four-byte form type that has already been read, which
                // is why 4 is subtracted from the end position.
                avi.ReadList(reader, reader.BaseStream.Position + size - 4, "");
            }
            return avi;
        }

        private static void Assert(string id, BinaryReader reader)
        {
            string read = Encoding.ASCII.GetString(reader.ReadBytes(4));
            if (read != id)
                throw new InvalidDataException("expected " + id + ", found " + read);
        }

        private void ReadList(BinaryReader reader, long end, string list)
        {
            while (reader.BaseStream.Position < end)
            {
                string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                int size = reader.ReadInt32();
                if (id == "LIST")
                {
                    string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    // A LIST's size also counts its four-byte type, so the nested end is the
                    // position after the type plus size minus 4. The type becomes the list name
                    // that marks movi chunks.
                    ReadList(reader, reader.BaseStream.Position + size - 4, type);
                    continue;
                }
                byte[] data = reader.ReadBytes(size);
                // RIFF pads odd-sized chunks to an even length, so one extra byte is skipped; for
                // example, a 7-byte chunk takes 8.
                if ((size & 1) == 1)
                    reader.ReadByte();
                // strf data is kept only when the latest strh is an audio stream. idx1 gives its
                // entry count at 16 bytes each, so 160 bytes gives 10, and any other chunk inside
                // movi is kept as raw data.
                if (id == "avih")
                {
                    // These offsets follow the AVI main header layout, with max bytes per second,
                    // padding, flags, initial frames, stream count and buffer size lying between
                    // the fields read here.
                    MicroSecPerFrame = System.BitConverter.ToInt32(data, 0);
                    Frames = System.BitConverter.ToInt32(data, 16);
                    Width = System.BitConverter.ToInt32(data, 32);
                    Height = System.BitConverter.ToInt32(data, 36);
                }
                else if (id == "strh")
                    StreamTypes.Add(Encoding.ASCII.GetString(data, 0, 4));
                else if (id == "strf" && StreamTypes[StreamTypes.Count - 1] == "auds")
                    WaveFormat = data;
                else if (id == "idx1")
                    IndexEntries = size / 16;
                else if (list == "movi")
                    Chunks.Add(new KeyValuePair<string, byte[]>(id, data));
            }
        }
    }
}
