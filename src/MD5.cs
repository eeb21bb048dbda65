/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MD5
{
    public
        MD5 ()
    {
    }

    public static string MD5String (string originString)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
        byte[] input = Encoding.UTF8.GetBytes (originString);
        byte[] output = md5.ComputeHash (input);
        md5.Clear ();
        string result = String.Empty;
        for (int i = 0; i < output.Length; i++)
        {
            // "X" drops leading zeros, so byte 0x0A gives "A", PadLeft makes it "0A" and the final
            // ToLower gives "0a".
            result += output [i].ToString ("X").PadLeft (2, '0');
        }
        return result.ToLower ();
    }
}
