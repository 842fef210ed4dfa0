/*
 * Runs the solo play page, which has a story panel and a practice panel. Show animates the panels
 * in. During the first guide it plays the guide effect attached to the story panel and locks the
 * practice panel, then handles the first-tips prompts. A story press ends the first guide and
 * opens story selection. A practice press sets up a practice battle and opens deck selection.
 */
using UnityEngine;

using Wizard;
using static Wizard.Data;

public class MyPageItemSoroPlay : MyPageItem
{
    [SerializeField] private UIButton _storyButton;
    [SerializeField] private UIButton _practiceButton;
#pragma warning disable 0649
    [SerializeField] private MyPageCardPanel _storyCardPanel;
    [SerializeField] private MyPageCardPanel _practiceCardPanel;
#pragma warning restore 0649

    /// <summary>
    /// Tilts the first-guide effect by -38 degrees around the z axis.
    /// </summary>
    public static readonly Quaternion EFFECT_ROTATION = Quaternion.Euler(0, 0, -38f);

    const int CARD_INDEX_STORY = 0;
    const int CARD_INDEX_PRACTICE = 1;

    void Start()
    {
        _storyButton.onClick.Add(new EventDelegate(delegate ()
        {
            OnPushMainStory();
        }));
        _practiceButton.onClick.Add(new EventDelegate(delegate ()
        {
            OnPushPractive();
        }));
    }

    public override void Show(bool skipCardAnimation = false)
    {
        base.Show(skipCardAnimation);

        RestoreCardPanelPosition();

        StartCardPanelAppearAnimation();

        if (Parent.IsFirstGuild)
        {
            Effect effect = Parent.FirstGuidEffect;
            effect.Stop();

            Transform t = _storyCardPanel.transform;
            Vector3 pos = t.TransformPoint(0f, 0f, 0f);
						// The effect is played at the story panel's origin and made a child of the
						// panel, so it moves with the panel's animation.
						effect.Play(pos, EFFECT_ROTATION);
						effect.transform.parent = t;

            _practiceCardPanel.SetDisableForTutorial(true);
        }

		// When the solo play tip check returns true, the assist-only tip is saved as finished
		// instead of being checked.
		if (UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.SoroPlay))
		{
			FirstTips.SaveFinishFirstTips(FirstTips.TipsType.SoroPlayOnlydAssist);
		}
		else
		{
			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.SoroPlayOnlydAssist);
		}
	}

	void OnPushMainStory()
	{
		if (IsCardMoving)
		{
			return;
		}

		CardAnimation.OnClicked(CARD_INDEX_STORY, true);

		if (Parent.IsFirstGuild)
		{
			Parent.FinishFirstTips();
			// Unlocks the practice panel once the first guide is done.
			_practiceCardPanel.SetDisableForTutorial(false);
		}

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.StorySelectPage);
	}

	void OnPushPractive()
	{
		if (IsCardMoving)
		{
			return;
		}
		CardAnimation.OnClicked(CARD_INDEX_PRACTICE, true);

		// Class selection mode and battle type are set before the deck dialog opens, so the chosen
		// deck leads into a practice battle.
		ClassSelectionPage.Mode = ClassSelectionPage.eMode.PracticeSelect;
		GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.PRACTICE;

		UIManager.GetInstance().CreateDeckDialogAllFormat(
			(data) => deckSelectEnd.OnSelectDeck(data),
			Data.SystemText.Get("Story_0017"),
			null,
			true,
			null,
			true,
			true,
			true,
			Prerelease.Status == Prerelease.eStatus.PRE_ROTATION,
			false );
	}
}
