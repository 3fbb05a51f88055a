// Stand-in for DotNetDBF's DBFReader: reads a dBase III file record by record.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DotNetDBF
{
    public class DBFReader : IDisposable
    {
        private readonly BinaryReader reader;
        private readonly int headerLength;
        private readonly int recordLength;
        private int recordsRead;

        public DBFField[] Fields { get; }
        public int RecordCount { get; }
        public Encoding CharEncoding { get; set; } = Encoding.GetEncoding(1252);

        public DBFReader(string path)
        {
            reader = new BinaryReader(File.OpenRead(path));
            byte[] header = reader.ReadBytes(32);
            RecordCount = BitConverter.ToInt32(header, 4);
            headerLength = BitConverter.ToUInt16(header, 8);
            recordLength = BitConverter.ToUInt16(header, 10);
            var fields = new List<DBFField>();
            while (true)
            {
                int first = reader.ReadByte();
                if (first == 0x0D)
                    break;
                byte[] descriptor = new byte[32];
                descriptor[0] = (byte)first;
                reader.Read(descriptor, 1, 31);
                fields.Add(new DBFField(descriptor));
            }
            Fields = fields.ToArray();
            reader.BaseStream.Position = headerLength;
        }

        /// <summary>The values of the next record that is not deleted, in field order; null at the end of the file.</summary>
        public object[] NextRecord()
        {
            while (recordsRead < RecordCount)
            {
                byte[] record = reader.ReadBytes(recordLength);
                recordsRead++;
                if (record.Length < recordLength)
                    break;
                if (record[0] == (byte)'*')
                    continue;
                var values = new object[Fields.Length];
                int offset = 1;
                for (int i = 0; i < Fields.Length; i++)
                {
                    values[i] = Parse(Fields[i], record, offset);
                    offset += Fields[i].FieldLength;
                }
                return values;
            }
            return null;
        }

        private object Parse(DBFField field, byte[] record, int offset)
        {
            int length = field.FieldLength;
            switch (field.DataType)
            {
                case NativeDbType.Long:
                case NativeDbType.Autoincrement:
                    return BitConverter.ToInt32(record, offset);
                case NativeDbType.Double:
                    return BitConverter.ToDouble(record, offset);
                case NativeDbType.Timestamp:
                    int day = BitConverter.ToInt32(record, offset);
                    if (day == 0) return null;
                    // Julian day 2440588 is 1970-01-01.
                    return new DateTime(1970, 1, 1).AddDays(day - 2440588).AddMilliseconds(BitConverter.ToInt32(record, offset + 4));
                case NativeDbType.Binary:
                    var raw = new byte[length];
                    Array.Copy(record, offset, raw, 0, length);
                    return raw;
            }
            string text = CharEncoding.GetString(record, offset, length).TrimEnd(' ', '\0');
            if (field.DataType != NativeDbType.Char)
                text = text.Trim();
            if (text.Length == 0)
                return null;
            switch (field.DataType)
            {
                case NativeDbType.Numeric:
                    return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                case NativeDbType.Float:
                    return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                case NativeDbType.Date:
                    return DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
                case NativeDbType.Logical:
                    return "TtYy".IndexOf(text[0]) >= 0 ? true : "FfNn".IndexOf(text[0]) >= 0 ? false : (object)null;
                // A Memo field comes back here as the trimmed text of its 10-byte block reference;
                // DotNetDBF instead reads the memo file and returns a MemoValue for it.
                default:
                    return text;
            }
        }

        public void Dispose() => reader.Dispose();
    }
}
