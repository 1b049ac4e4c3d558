/*
 * Decrypts and encrypts strings with AES in CBC mode with PKCS7 padding, passing data as Base64
 * text. Both methods take the first 16 characters of SECRETKEY as UTF-8 bytes and use the same
 * bytes as key and initialization vector. A string made by Encrypt therefore comes back unchanged
 * through Decrypt. Any failure is logged and gives an empty string instead of an exception.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class CryptController
{
    const string SECRETKEY = "REPLACE_WITH_32_CHAR_SECRET_KEY_";

    public string Decrypt(string text)
    {
        // Sixteen ASCII characters give 16 bytes, which fits the 128-bit KeySize. A non-ASCII
        // character in this part would change the byte count and make CreateDecryptor throw, which
        // ends in an empty result.
        string secret = SECRETKEY.Substring(0, 16);
        
        string result = "";

        try
        {
            byte[] txtBytes = Convert.FromBase64String(text);
            RijndaelManaged algorithm = new RijndaelManaged();
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            algorithm.KeySize = 128;

            MemoryStream memStream = new MemoryStream(txtBytes);
            ICryptoTransform decryptor = algorithm.CreateDecryptor(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(secret));
            CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
            byte[] plainTxtBytes = new byte[txtBytes.Length];
            // PKCS7 adds 1 to 16 bytes, so the plaintext is always shorter than the ciphertext and
            // fits in a buffer of the ciphertext's length. decryptCount limits the decoded string
            // to the bytes actually produced.
            int decryptCount = cryptoStream.Read(txtBytes, 0, txtBytes.Length);
            result = Encoding.UTF8.GetString(txtBytes, 0, decryptCount);
            
            cryptoStream.Close();
            memStream.Close();
        } 
        catch (Exception ex)
        {
            Debug.Log(ex);
        }

        return result;
    }

    /// <summary>
    /// Returns Base64 of the ciphertext. For example, 5 UTF-8 bytes pad to one 16-byte block, which
    /// encodes to 24 Base64 characters.
    /// </summary>
    public string Encrypt(string text)
    {
        string secret = SECRETKEY.Substring(0, 16);
        string result = "";

        try
        {
            byte[] txtBytes = Encoding.UTF8.GetBytes(text);
            RijndaelManaged algorithm = new RijndaelManaged();
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            algorithm.KeySize = 128;

            MemoryStream memStream = new MemoryStream();
            ICryptoTransform encryptor = algorithm.CreateEncryptor(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(secret));
            CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(txtBytes, 0, txtBytes.Length);
            // Writes the padded last block. Without this call the last block stays inside the
            // transform, and memStream.ToArray would not contain it.
            cryptoStream.FlushFinalBlock();
            result = Convert.ToBase64String(memStream.ToArray());

            cryptoStream.Close();
            memStream.Close();
        } 
        catch (Exception ex)
        {
            Debug.Log(ex);
        }

        Debug.Log("Encrypt Result: " + result);
        return result;
    }
}
