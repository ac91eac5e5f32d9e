using System;
using System.Text;

namespace WelsaRo.Utils
{
    /// <summary>
    /// Converts between a GUID and its 22-character IFC form: the 128 bits of the GUID, read in
    /// the order of its hexadecimal text, written as 22 base-64 digits, the first of which holds
    /// the two highest bits.
    /// </summary>
    public static class IfcGuid
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string ToIfcGuid(Guid guid)
        {
            string hex = guid.ToString("N");
            var result = new StringBuilder(22);
            for (int i = 0; i < 22; i++)
            {
                int value = 0;
                for (int b = 0; b < 6; b++)
                {
                    // Bit index from the most significant bit; the four places before it are zero.
                    int bit = i * 6 + b - 4;
                    value <<= 1;
                    if (bit >= 0 && ((Convert.ToInt32(hex.Substring(bit / 4, 1), 16) >> (3 - bit % 4)) & 1) == 1)
                    {
                        value |= 1;
                    }
                }

                result.Append(Digits[value]);
            }

            return result.ToString();
        }

        public static Guid FromIfcGuid(string ifcGuid)
        {
            if (ifcGuid == null || ifcGuid.Length != 22 || Digits.IndexOf(ifcGuid[0]) > 3)
            {
                throw new FormatException("Not an IFC GUID: " + ifcGuid);
            }

            var nibbles = new int[32];
            for (int i = 0; i < 22; i++)
            {
                int value = Digits.IndexOf(ifcGuid[i]);
                if (value < 0)
                {
                    throw new FormatException("Not an IFC GUID: " + ifcGuid);
                }

                for (int b = 0; b < 6; b++)
                {
                    int bit = i * 6 + b - 4;
                    if (bit >= 0 && ((value >> (5 - b)) & 1) == 1)
                    {
                        nibbles[bit / 4] |= 1 << (3 - bit % 4);
                    }
                }
            }

            var hex = new StringBuilder(32);
            foreach (int nibble in nibbles)
            {
                hex.Append(nibble.ToString("x"));
            }

            return new Guid(hex.ToString());
        }
    }
}
