using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The server protocol's encryption: DES (CBC, PKCS7) written as upper-case hex, so it passes
/// through a query string unescaped, and the MD5 used for the signatures.
/// </summary>
public class Hash
{
    private static readonly byte[] desKey = Encoding.ASCII.GetBytes("RedCity8");
    private static readonly byte[] desIV = Encoding.ASCII.GetBytes("HongDong");

    public static string EncryptDES(string text)
    {
        using (DES des = DES.Create())
        {
            des.Key = desKey;
            des.IV = desIV;
            byte[] input = Encoding.UTF8.GetBytes(text ?? string.Empty);
            byte[] output = des.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
            return Convert.ToHexString(output);
        }
    }

    public static string DecryptDES(string hex)
    {
        using (DES des = DES.Create())
        {
            des.Key = desKey;
            des.IV = desIV;
            byte[] input = Convert.FromHexString(hex);
            return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(input, 0, input.Length));
        }
    }

    public static string GetMd5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }
    }
}
