/*
 * Holds an empty deck slot ID; CanDeckCreate is true only when that ID is positive, so 0 or a
 * negative value means no slot.
 */
namespace Wizard
{
    public class EmptyDeckInfo
    {
        /// <summary>
        /// 空きデッキのIDを格納
        /// 0の場合は、空きデッキが存在しない
        /// </summary>
        public int EmptyDeckID{ get; set; }

        /// <summary>
        /// 作成可能かフラグ
        /// </summary>
        public bool CanDeckCreate
        {
            get
            {
                return EmptyDeckID <= 0 ? false : true;
            }
        }
    }
}
