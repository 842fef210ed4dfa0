/*
 * Sets _Color back to white on every material of the first renderer in each LOD of the card's
 * normal LOD group, undoing StartCardMaskVfx, then finishes.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードの木の演出を終了する演出
    /// 上記演出でカード表面が綺麗なグレーにならないので一時的に演出を追加
    /// </summary>
    public class StopCardMaskVfx : VfxBase
    {
        private readonly IBattleCardView m_cardView;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="card">対象とするダメージを受けるビューカード</param>
        public StopCardMaskVfx(IBattleCardView card)
        {
            m_cardView = card;
        }

        /// <summary>
        /// 演出を開始するメソッド
        /// </summary>
        public override void Play()
        {
            base.Play();
            var card = m_cardView.CardTemplate;
            var group = card.CardNormalLodGroup.GetLODs();
            foreach (var lod in group)
            {
                // Touches the same renderer, renderers[0] of each LOD, that StartCardMaskVfx
                // grayed, so the two stay symmetrical. A LOD with no renderers would throw here.
                foreach (var mat in lod.renderers[0].materials)
                {
                    mat.SetColor("_Color", UnityEngine.Color.white);
                }
            }
            
            // 自動終了
            IsEnd = true;
        }
    }
}
