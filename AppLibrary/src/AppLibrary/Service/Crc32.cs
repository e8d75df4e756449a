using System.Linq;

namespace AppLibrary.Service
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, as in zip and PNG) of uploaded bytes, sent along in the query string so
    /// the server can check that the body arrived whole.
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] _table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        public static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
                crc = _table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }
    }
}
