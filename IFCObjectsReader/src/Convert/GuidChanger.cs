using System;
using Tekla.Technology.IfcLib;

namespace IFCObjectsReader.Convert
{
    /// <summary>
    /// Turns the 22-character IFC GlobalId into the System.Guid it compresses.
    /// </summary>
    public static class GuidChanger
    {
        private const string Base64Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        /// <summary>
        /// The first two characters give the first byte and every following four characters give
        /// three bytes; the 16 bytes are the Guid's hex digits in written order. Throws
        /// FormatException for a text that is not an IFC GUID.
        /// </summary>
        public static Guid ConvertIfcGuidToSystemGuid(IfcGloballyUniqueId ifcGuid)
        {
            string text = ifcGuid.value;
            if (text == null || text.Length != 22)
            {
                throw new FormatException("An IFC GUID has 22 characters.");
            }

            var bytes = new byte[16];
            bytes[0] = (byte)Decode(text, 0, 2);
            for (int i = 0; i < 5; i++)
            {
                int value = Decode(text, 2 + 4 * i, 4);
                bytes[1 + 3 * i] = (byte)(value >> 16);
                bytes[2 + 3 * i] = (byte)(value >> 8);
                bytes[3 + 3 * i] = (byte)value;
            }

            return new Guid(BitConverter.ToString(bytes).Replace("-", string.Empty));
        }

        private static int Decode(string text, int start, int length)
        {
            int value = 0;
            for (int i = start; i < start + length; i++)
            {
                int digit = Base64Chars.IndexOf(text[i]);
                if (digit < 0)
                {
                    throw new FormatException("Not an IFC GUID character: " + text[i]);
                }

                value = value * 64 + digit;
            }

            return value;
        }
    }
}
