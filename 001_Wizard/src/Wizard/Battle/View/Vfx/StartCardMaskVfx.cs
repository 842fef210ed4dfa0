/*
 * Turns the card's surface gray. It sets _Color on every material of the first renderer in each
 * LOD of the card's normal LOD group, then finishes. StopCardMaskVfx sets the same materials back
 * to white.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードの木の演出を開始する演出
    /// 上記演出でカード表面が綺麗なグレーにならないので一時的に演出を追加
    /// </summary>
    public class StartCardMaskVfx : VfxBase
    {
        private readonly IBattleCardView m_cardView;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="card">対象とするダメージを受けるビューカード</param>
        public StartCardMaskVfx(IBattleCardView card)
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
                // Only renderers[0] of each LOD is touched, so other renderers in that LOD keep
                // their colour. A LOD with no renderers would throw here. Renderer.materials
                // returns this renderer's own material instances.
                foreach (var mat in lod.renderers[0].materials)
                {
                    mat.SetColor("_Color", UnityEngine.Color.gray);
                }
            }
            
            // 自動終了
            IsEnd = true;
        }
    }
}
