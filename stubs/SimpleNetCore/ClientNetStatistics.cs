// Stand-in for SimpleNetCore.ClientNetStatistics (SimpleNet): the client's traffic counts.
namespace SimpleNetCore
{
    public class ClientNetStatistics
    {
        internal int sentPackets;
        internal long sentBytes;
        internal int failedSends;

        public override string ToString()
        {
            return "sent packets: " + sentPackets + "\nsent bytes: " + sentBytes + "\nfailed sends: " + failedSends;
        }
    }
}
