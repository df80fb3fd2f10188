/*
 * Encrypts and decrypts strings with a chosen .NET symmetric algorithm, deriving the key and IV
 * bytes from a text password. Encrypting takes the UTF-16 bytes of the text, runs them through the
 * algorithm and returns Base64. Decrypting reverses those steps, so both sides must use the same
 * algorithm and password. Both calls set Key and IV on the one shared algorithm object, through
 * GetLegalKey and GetLegalIV, before creating a transform, so calls on one instance must not
 * overlap.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace RemoteCalendar
{
    public class SymmCrypto
    {
        public enum SymmProvEnum : int
        {
            DES,
            RC2,
            Rijndael
        }
        private SymmetricAlgorithm mobjCryptoService;

        public SymmCrypto(SymmProvEnum NetSelected)
        {
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;
                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;
                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
            }
        }

        /// <summary>
        /// Uses the given algorithm object as it is, so its mode and padding settings stay in
        /// force; only Key and IV are set by this class.
        /// </summary>
        public SymmCrypto(SymmetricAlgorithm ServiceProvider)
        {
            mobjCryptoService = ServiceProvider;
        }
        private byte[] GetLegalKey(string Key)
        {
            string sTemp;
            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                // For Rijndael the sizes run from 128 to 256 bits in steps of 64. A 20-character
                // key (160 bits) steps to 192 and is padded with spaces to 24 characters, while a
                // 40-character key stops at 256 and is cut to 32.
                int lessSize = 0, moreSize = mobjCryptoService.LegalKeySizes[0].MinSize;
                // key sizes are in bits; a longer key is cut to the largest size
                while (Key.Length * 8 > moreSize && moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize)
                {
                    lessSize = moreSize;
                    moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                sTemp = Key.PadRight(moreSize / 8, ' ').Substring(0, moreSize / 8);
            }
            else
                sTemp = Key;

            // convert the secret key to byte array
            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }

        /// <summary>
        /// The IV is the key, cut or padded with spaces to the block size.
        /// </summary>
        private byte[] GetLegalIV(byte[] Key)
        {
            // For Rijndael's 128-bit block this starts as 16 space bytes, and a 24-byte key
            // overwrites all of them with its first 16 bytes.
            byte[] bytIV = ASCIIEncoding.ASCII.GetBytes(new string(' ', mobjCryptoService.BlockSize / 8));
            Array.Copy(Key, bytIV, Math.Min(Key.Length, bytIV.Length));
            return bytIV;
        }

        public string Encrypting(string Source, string Key)
        {
            byte[] bytIn = null;
            byte[] bytKey = null;
            MemoryStream ms = null;

            // convert to byte array
            bytIn = System.Text.Encoding.Unicode.GetBytes(Source);
            // The key must be set before the IV is derived from it and before CreateEncryptor,
            // which uses the algorithm's current Key and IV.
            bytKey = GetLegalKey(Key);
            // set encryption key
            mobjCryptoService.Key = bytKey;
            mobjCryptoService.IV = GetLegalIV(bytKey);


            // output stream
            ms = new MemoryStream();
            ICryptoTransform ct = mobjCryptoService.CreateEncryptor();

            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);

            // write encrypted data
            cs.Write(bytIn, 0, bytIn.Length);
            // FlushFinalBlock writes the last padded block into ms; reading ms before this step
            // would miss that block.
            cs.FlushFinalBlock();

            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // data, so only ms.Length bytes are encoded.
            byte[] bytOut = ms.GetBuffer();
            int i = (int)ms.Length;

            string sTemp = Convert.ToBase64String(bytOut, 0, i);

            ms.Close();
            cs.Close();

            return sTemp;
        }

        public string Decrypting(string Source, string Key)
        {
            byte[] bytIn = null;
            byte[] bytKey = null;
            string result = string.Empty;
            MemoryStream ms = null;

            // Text that is not valid Base64 makes FromBase64String throw a FormatException, which
            // this method does not catch.
            bytIn = Convert.FromBase64String(Source);
            ms = new MemoryStream(bytIn, 0, bytIn.Length);

            bytKey = GetLegalKey(Key);

            mobjCryptoService.Key = bytKey;
            mobjCryptoService.IV = GetLegalIV(bytKey);

            // read encrypted data from stream we can use same stream for

            // encryption and decryption

            ICryptoTransform ct = mobjCryptoService.CreateDecryptor();

            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);

            // Reads the plaintext back as UTF-16 to match Encrypting; with detection on, a leading
            // byte order mark would select its own encoding instead.
            StreamReader srd = new StreamReader(cs, System.Text.Encoding.Unicode, true);
            result = srd.ReadToEnd();

            ms.Close();
            cs.Close();
            srd.Close();

            return result;
        }
    }
}
