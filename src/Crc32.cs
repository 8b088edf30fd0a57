/// <summary>
/// The standard CRC-32 (IEEE 802.3) of a byte array.
/// </summary>
public static class Crc32
{
	public static uint Compute(byte[] data)
	{
		return System.IO.Hashing.Crc32.HashToUInt32(data);
	}
}
