// Stand-in for SimpleNetCore.ByteOrder (SimpleNet, the framework's network library): the byte order of numbers in a packet.
namespace SimpleNetCore
{
    public enum ByteOrder
    {
        LittleEndian,
        BigEndian,
    }
}
