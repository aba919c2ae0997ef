/*
 * Helpers for pack files. Encrypted entries hide the product's own content and are not decoded
 * here (see DEVELOPERS.md); unencrypted entries need none of this.
 */
using System;

namespace com.talrerex.HurricaneXOL.Engine.Packing
{
    public class PackingUtil
    {
        public class DataEncrypt
        {
            public byte[] Decrypto(byte[] data)
            {
                throw new NotSupportedException("Encrypted pack entries are not decoded.");
            }
        }
    }
}
