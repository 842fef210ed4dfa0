/*
 * Holds a fixed card possession count and a convention-mode flag, which OnSoftwareReset sets back
 * to false.
 */
namespace Convention
{
    public class Offline
    {
        /// <summary> カード所持数 </summary>
        public const int CARD_NUMBER_OF_POSSESSION = 3;

        /// <summary> 大会かオフライン対戦か </summary>
        public static bool IsConventionMode { get; set; } = false;

        public static void OnSoftwareReset()
        {
            IsConventionMode = false;
        }
    }
}
