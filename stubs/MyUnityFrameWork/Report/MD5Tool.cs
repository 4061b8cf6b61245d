// Stand-in for MD5Tool (MyUnityFrameWork, the game's customised fork): the MD5 of a string's UTF-8 bytes as lowercase hex.
using System.Security.Cryptography;
using System.Text;

public class MD5Tool
{
    public static string GetMD5FromString(string str)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(str ?? string.Empty));
        StringBuilder hex = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }
}
