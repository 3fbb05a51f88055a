// Stand-in for DotNetDBF's DBFWriter: collects records and writes a dBase III file on Dispose.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DotNetDBF
{
    public class DBFWriter : IDisposable
    {
        private readonly string path;
        private readonly List<object[]> records = new List<object[]>();

        public DBFField[] Fields { get; set; } = new DBFField[0];
        public Encoding CharEncoding { get; set; } = Encoding.GetEncoding(1252);

        public DBFWriter(string path) { this.path = path; }

        /// <summary>
        /// Every record is kept in memory until Dispose, and the values are not checked against
        /// Fields in this stub; DotNetDBF rejects a record whose number of values differs from the
        /// number of fields.
        /// </summary>
        public void WriteRecord(params object[] values) => records.Add(values);

        public void Dispose()
        {
            int recordLength = 1 + Fields.Sum(f => f.FieldLength);
            int headerLength = 32 + 32 * Fields.Length + 1;
            using var writer = new BinaryWriter(File.Create(path));
            DateTime today = DateTime.Today;
            writer.Write((byte)0x03);
            writer.Write((byte)(today.Year - 1900));
            writer.Write((byte)today.Month);
            writer.Write((byte)today.Day);
            writer.Write(records.Count);
            writer.Write((ushort)headerLength);
            writer.Write((ushort)recordLength);
            writer.Write(new byte[20]);
            foreach (DBFField field in Fields)
                writer.Write(field.Descriptor());
            writer.Write((byte)0x0D);
            foreach (object[] record in records)
            {
                writer.Write((byte)' ');
                for (int i = 0; i < Fields.Length; i++)
                    writer.Write(Format(Fields[i], i < record.Length ? record[i] : null));
            }
            writer.Write((byte)0x1A);
        }

        private byte[] Format(DBFField field, object value)
        {
            int length = field.FieldLength;
            if (value is string s && s.Length == 0 && field.DataType != NativeDbType.Char)
                value = null;
            switch (field.DataType)
            {
                case NativeDbType.Long:
                case NativeDbType.Autoincrement:
                    return BitConverter.GetBytes(value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture));
                case NativeDbType.Double:
                    return BitConverter.GetBytes(value == null ? 0.0 : Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case NativeDbType.Timestamp:
                    var bytes = new byte[8];
                    if (value != null)
                    {
                        DateTime t = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                        BitConverter.GetBytes((int)(t.Date - new DateTime(1970, 1, 1)).TotalDays + 2440588).CopyTo(bytes, 0);
                        BitConverter.GetBytes((int)t.TimeOfDay.TotalMilliseconds).CopyTo(bytes, 4);
                    }
                    return bytes;
            }
            string text;
            if (value == null)
                text = "";
            else switch (field.DataType)
            {
                case NativeDbType.Numeric:
                case NativeDbType.Float:
                    text = Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("F" + field.DecimalCount, CultureInfo.InvariantCulture).PadLeft(length);
                    break;
                case NativeDbType.Date:
                    text = Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    break;
                case NativeDbType.Logical:
                    text = Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "T" : "F";
                    break;
                default:
                    text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    break;
            }
            byte[] encoded = CharEncoding.GetBytes(text);
            var cell = Enumerable.Repeat((byte)' ', length).ToArray();
            Array.Copy(encoded, cell, Math.Min(length, encoded.Length));
            return cell;
        }
    }
}
