namespace MelviRix.Data.Core
{
    /// <summary>
    /// A comm channel to one device, handed in by the caller. Each method returns false when
    /// nothing could be sent or nothing arrived.
    /// </summary>
    public interface IComm
    {
        bool Send(byte[] data, int length);

        // Fills buffer from index 0 and sets length to the number of bytes received.
        bool Receive(byte[] buffer, ref int length);

        bool Receive(byte[] buffer, ref int length, int timeout);

        // Fills at most size bytes from offset and sets length to the number received.
        bool Receive(byte[] buffer, int offset, int size, ref int length);
    }
}
