// Stand-in for DotNetDBF's DBFField and NativeDbType: a dBase field descriptor.
using System;
using System.Text;

namespace DotNetDBF
{
    /// <summary>The dBase type letters.</summary>
    public enum NativeDbType : byte
    {
        Autoincrement = (byte)'+',
        Binary = (byte)'B',
        Char = (byte)'C',
        Date = (byte)'D',
        Double = (byte)'O',
        Float = (byte)'F',
        Logical = (byte)'L',
        Long = (byte)'I',
        Memo = (byte)'M',
        Numeric = (byte)'N',
        Timestamp = (byte)'@'
    }

    public class DBFField
    {
        /// <summary>The name as stored in the header: at most 10 characters, padded with NULs to 11 bytes.</summary>
        public byte[] fieldName { get; } = new byte[11];
        public NativeDbType DataType { get; }
        public int FieldLength { get; }
        public int DecimalCount { get; }

        public DBFField(string name, NativeDbType type, int length, int decimals = 0)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(name);
            // A name longer than 10 characters is silently cut to its first 10 bytes in this stub,
            // whereas DotNetDBF rejects such a name with an ArgumentException.
            Array.Copy(bytes, fieldName, Math.Min(10, bytes.Length));
            DataType = type;
            // The types stored in binary or fixed form have a fixed length.
            FieldLength = type switch
            {
                NativeDbType.Date or NativeDbType.Double or NativeDbType.Timestamp => 8,
                NativeDbType.Long or NativeDbType.Autoincrement => 4,
                NativeDbType.Logical => 1,
                NativeDbType.Memo or NativeDbType.Binary => 10,
                _ => length
            };
            DecimalCount = type == NativeDbType.Numeric || type == NativeDbType.Float || type == NativeDbType.Double ? decimals : 0;
        }

        internal DBFField(byte[] descriptor)
        {
            Array.Copy(descriptor, fieldName, 11);
            int end = Array.IndexOf(fieldName, (byte)0);
            for (int i = end < 0 ? 11 : end; i < 11; i++) fieldName[i] = 0;
            DataType = (NativeDbType)descriptor[11];
            FieldLength = descriptor[16];
            DecimalCount = descriptor[17];
        }

        /// <summary>The .NET type of this field's values.</summary>
        public Type Type => DataType switch
        {
            NativeDbType.Char or NativeDbType.Memo => typeof(string),
            NativeDbType.Numeric => typeof(decimal),
            NativeDbType.Float or NativeDbType.Double => typeof(double),
            NativeDbType.Long or NativeDbType.Autoincrement => typeof(int),
            NativeDbType.Date or NativeDbType.Timestamp => typeof(DateTime),
            NativeDbType.Logical => typeof(bool),
            _ => typeof(byte[])
        };

        internal byte[] Descriptor()
        {
            var d = new byte[32];
            Array.Copy(fieldName, d, 11);
            d[11] = (byte)DataType;
            d[16] = (byte)FieldLength;
            d[17] = (byte)DecimalCount;
            return d;
        }
    }
}
