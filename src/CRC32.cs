/// <summary>
/// Table-driven CRC-32 (reflected polynomial 0xEDB88320). The key is the running crc to go on
/// from, as in zlib's crc32(crc, buf, len): GetCRC32(0, ...) is the plain CRC-32 of the bytes.
/// </summary>
public class CRC32
{
    static uint[] s_table = CreateTable();

    static uint[] CreateTable()
    {
        uint[] table = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            uint crc = i;
            for (int j = 0; j < 8; j++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            table[i] = crc;
        }
        return table;
    }

    public static uint GetCRC32(uint key, byte[] buf, int offset, int len)
    {
        uint crc = key ^ 0xFFFFFFFFu;
        for (int i = offset; i < offset + len; i++)
        {
            crc = s_table[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
