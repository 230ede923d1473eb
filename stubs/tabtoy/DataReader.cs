// Stand-in for tabtoy's C# DataReader: reads the tagged binary stream that the generated DataConfig_* classes walk.
using System;
using System.IO;
using System.Text;

namespace tabtoy
{
    /// <summary>
    /// Little-endian stream: a header (string "TABTOY", int32 version, string build id), then
    /// fields, each an int32 tag ((type &lt;&lt; 16) | field index) followed by its value. Strings are an
    /// int32 byte count and UTF-8 bytes; a struct is an int32 byte count and its own fields.
    /// A reader is bounded: at the end of its stream or struct ReadTag gives -1.
    /// </summary>
    public class DataReader
    {
        public const int Version = 2;

        private readonly BinaryReader _reader;
        private readonly long _boundPos;

        public DataReader(byte[] data) : this(new MemoryStream(data, false))
        {
        }

        public DataReader(Stream stream) : this(new BinaryReader(stream, Encoding.UTF8), stream.Length)
        {
        }

        private DataReader(BinaryReader reader, long boundPos)
        {
            _reader = reader;
            _boundPos = boundPos;
        }

        /// <summary>
        /// Reads the file header; false when it is not a tabtoy stream of this version, or the
        /// build id differs from a non-empty expected one.
        /// </summary>
        public bool ReadHeader(string expectBuildID = null)
        {
            if (!IsDataEnough(sizeof(int)) || ReadString() != "TABTOY" || ReadInt32() != Version)
            {
                return false;
            }
            string buildID = ReadString();
            return string.IsNullOrEmpty(expectBuildID) || expectBuildID == buildID;
        }

        public int ReadTag()
        {
            return IsDataEnough(sizeof(int)) ? ReadInt32() : -1;
        }

        public int ReadInt32()
        {
            ConsumeData(sizeof(int));
            return _reader.ReadInt32();
        }

        public ulong ReadUInt64()
        {
            ConsumeData(sizeof(ulong));
            return _reader.ReadUInt64();
        }

        public float ReadFloat()
        {
            ConsumeData(sizeof(float));
            return _reader.ReadSingle();
        }

        public bool ReadBool()
        {
            ConsumeData(sizeof(bool));
            return _reader.ReadBoolean();
        }

        public string ReadString()
        {
            int len = ReadInt32();
            ConsumeData(len);
            return Encoding.UTF8.GetString(_reader.ReadBytes(len));
        }

        /// <summary>
        /// Reads a length-prefixed record into a new T; the handler sees a reader bounded to the
        /// record, and this reader continues after it whatever the handler left unread.
        /// </summary>
        public T ReadStruct<T>(DeserializeHandler<T> handler) where T : class, new()
        {
            int len = ReadInt32();
            ConsumeData(len);
            long end = _reader.BaseStream.Position + len;
            T element = new T();
            handler(element, new DataReader(_reader, end));
            _reader.BaseStream.Position = end;
            return element;
        }

        private bool IsDataEnough(int size)
        {
            return size >= 0 && _reader.BaseStream.Position + size <= _boundPos;
        }

        private void ConsumeData(int size)
        {
            if (!IsDataEnough(size))
            {
                throw new EndOfStreamException("tabtoy: read past the end of the data or struct");
            }
        }
    }
}
