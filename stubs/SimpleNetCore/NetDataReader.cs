// Stand-in for SimpleNetCore.NetDataReader (SimpleNet): reads values from a packet written by NetDataWriter.
using System;
using System.Text;

namespace SimpleNetCore
{
    public class NetDataReader
    {
        private readonly ByteOrder byteOrder;
        private byte[] source;
        private int position;

        public NetDataReader(ByteOrder byteOrder)
        {
            this.byteOrder = byteOrder;
        }

        public void SetSource(byte[] source, int offset)
        {
            this.source = source;
            position = offset;
        }

        public string GetString()
        {
            int length = GetInt();
            string value = Encoding.UTF8.GetString(source, position, length);
            position += length;
            return value;
        }

        private int GetInt()
        {
            byte[] bytes = new byte[4];
            Array.Copy(source, position, bytes, 0, 4);
            position += 4;
            if (BitConverter.IsLittleEndian != (byteOrder == ByteOrder.LittleEndian))
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
