/*
 * Converts strings to their UTF-8 bytes and bytes back to strings.
 */
using System.Text;

public static class DataParser
{
	public static string MassByteToString(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}

	public static byte[] StringToMassByte(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}
}
