using System.Text;

/// <summary>
/// Lowercase hex MD5 of a text's UTF-8 bytes (request and reply checksums, story file hash, id hash).
/// </summary>
public class MD5 {

	public static string Md5Sum(string text)
	{
		return System.Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}
}
