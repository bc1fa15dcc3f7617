using System.Text;

namespace Common.Utils
{
    /// <summary>
    /// Spelling codes for goods and categories: the first letter of the pinyin of each Chinese
    /// character, found from the character's GB2312 code (level-1 characters are ordered by pinyin).
    /// </summary>
    public class GetPingyin
    {
        // First GB2312 code of each initial letter; the letters without characters (I, U, V) are left out.
        private static readonly int[] Codes =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC,
            0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1
        };
        private const string Letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
        private const int LastLevelOneCode = 0xD7F9;

        /// <summary>
        /// With fullSpell false, each Chinese character of level 1 becomes the first letter of its
        /// pinyin and every other character stays as it is. The program never asks for the full
        /// spelling, and no table for it is kept: true gives the first letters as well.
        /// </summary>
        public string Convert(string text, bool fullSpell)
        {
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            var result = new StringBuilder();
            foreach (char c in text)
            {
                byte[] bytes = gb2312.GetBytes(c.ToString());
                int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                if (code < Codes[0] || code > LastLevelOneCode)
                {
                    result.Append(c);
                    continue;
                }
                int i = Codes.Length - 1;
                while (code < Codes[i])
                {
                    i--;
                }
                result.Append(Letters[i]);
            }
            return result.ToString();
        }
    }
}
