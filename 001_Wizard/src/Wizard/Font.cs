/*
 * Checks whether a single character, or every character of a string, lies in the printable ASCII
 * range 0x20 to 0x7E, the range this font is treated as supporting.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// フォント
    /// </summary>
    public class Font
    {
        /// <summary>
        /// Unicode上の最小
        /// 半角スペース
        /// </summary>
        private const int MIN_TsukuAOldMin = 0x20;

        /// <summary>
        /// Unicode上の最大
        /// ~
        /// </summary>
        private const int MAX_TsukuAOldMin = 0x7E;

        /// <summary>
        /// フォントが指定文字列に対応しているか
        /// </summary>
        /// <param name="str">チェックする文字列</param>
        /// <returns>true:対応している</returns>
        public static bool IsSupported_TsukuAOldMin( string str )
        {
            // Stops at the first unsupported character; an empty string has nothing to fail and
            // returns true.
            for( int loop = 0; loop < str.Length; ++loop )
            {                
                if (IsSupported_TsukuAOldMin(str[loop]) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// フォントが指定文字に対応しているか
        /// </summary>
        /// <param name="ch">チェックする文字</param>
        /// <returns>true:対応している</returns>
        public static bool IsSupported_TsukuAOldMin( char ch )
        {
            int code = (int)ch;

            // Both bounds are inclusive: space (0x20) and '~' (0x7E) pass, while a tab (0x09) or
            // 'é' (0xE9) fails.
            return ( code >= MIN_TsukuAOldMin && code <= MAX_TsukuAOldMin );
        }


    }

}
