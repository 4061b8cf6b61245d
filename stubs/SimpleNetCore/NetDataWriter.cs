// Stand-in for SimpleNetCore.NetDataWriter (SimpleNet): writes values into a packet; a string is its UTF-8 byte count (4 bytes) then its bytes.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleNetCore
{
    public class NetDataWriter
    {
        private readonly ByteOrder byteOrder;
        private readonly List<byte> data = new List<byte>();

        public NetDataWriter(ByteOrder byteOrder)
        {
            this.byteOrder = byteOrder;
        }

        public void Reset()
        {
            data.Clear();
        }

        public void Put(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            PutInt(bytes.Length);
            data.AddRange(bytes);
        }

        /// <summary>
        /// Writes a string, int or bool.
        /// </summary>
        public void PutValue(object value)
        {
            if (value is string)
            {
                Put((string)value);
            }
            else if (value is int)
            {
                PutInt((int)value);
            }
            else if (value is bool)
            {
                data.Add((bool)value ? (byte)1 : (byte)0);
            }
            else
            {
                throw new ArgumentException("NetDataWriter cannot write a " + (value == null ? "null" : value.GetType().Name));
            }
        }

        public byte[] CopyData()
        {
            return data.ToArray();
        }

        private void PutInt(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian != (byteOrder == ByteOrder.LittleEndian))
            {
                Array.Reverse(bytes);
            }
            data.AddRange(bytes);
        }
    }
}
