/*
 * Shows or hides the labels on a card view in a single step: the name and cost labels for every
 * card, plus the attack and life labels for units. The step finishes in the same Play call.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 手札カード表示用のラベル群の表示/非表示を行う演出
	/// </summary>
	public class ShowCardNumberLabelVfx : VfxBase
	{
		private readonly IBattleCardView _view;
		private readonly bool _isShow;

		public ShowCardNumberLabelVfx(IBattleCardView view, bool isShow)
		{
			_view = view;
			_isShow = isShow;
		}

		public override void Play()
		{
			base.Play();

			CardTemplate template = _view.CardTemplate;

			// Attack and life labels are changed only for units; other cards keep their current
			// state.
			if (_view.CardInfo.IsUnit)
			{
				template.NormalAtkLabelTemp.enabled = _isShow;
				template.NormalLifeLabelTemp.enabled = _isShow;
			}

			template.NormalNameLabelTemp.enabled = _isShow;

			//コストラベルは別の演出がすでに掛かっている
			_view.SetCostLabelEnable(_isShow);

			//演出が長くなるわけではないので設定は普通に直後
			IsEnd = true;
		}

	}
}
