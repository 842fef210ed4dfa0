/*
 * Holds a battle winner reward's grade and message and copies both into PlayerPrefsWrapper, so
 * that the box sprite, the menu box offset and the opening sound read the stored grade rather than
 * the field. SetInfomation fills the serialized panel. ResultWinnerReward builds a separate result
 * panel, loads a treasure effect for the grade, animates the label, window and box, and then swaps
 * the box for the effect. HideRewardObject and RemoveObject need _rewardObject from
 * ResultWinnerReward, and RemoveObject releases the asset paths that the coroutine collected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class RankWinnerReward : MonoBehaviour
	{
		[SerializeField]
		NguiObjs _rewardObjs;

		GameObject _rewardObject;

		int _rewardGrade;

		string _rewardMessage = string.Empty;

		/// <summary>
		/// Asset paths gathered in ResultWinnerReward; RemoveObject releases them and empties the
		/// list.
		/// </summary>
		List<string> _assetPathList = new List<string>();

		/// <summary>
		/// GetBoxSpriteName fills the placeholder with the grade minus one, as two digits.
		/// </summary>
		const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";


		public int RewardGrade
		{
			get
			{
				return _rewardGrade;
			}
		}

		public string RewardString
		{
			get
			{
				// Falls back to the stored message while the field is empty, so a stored empty
				// message is read again on every access.
				if(_rewardMessage == string.Empty)
				{
					_rewardMessage = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
				}
				return _rewardMessage;
			}
		}

		public NguiObjs RewardObjs
		{
			get
			{
				return _rewardObjs;
			}
		}

		/// <summary>
		/// SetRewardString runs before the label is assigned so the label shows the new message.
		/// SetRewardGrade runs before GetBoxSpriteName because the sprite name reads the grade back
		/// from prefs.
		/// </summary>
		public void SetInfomation(int grade, string message)
		{
			UILabel messageLabel = _rewardObjs.labels[0];
			UISprite box = _rewardObjs.sprites[2];

			SetRewardString(message);
			messageLabel.text = _rewardMessage;
			SetRewardGrade(grade);
			box.spriteName = GetBoxSpriteName();
		}

		public void SetRewardGrade(int grade)
		{
			_rewardGrade = grade;
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, grade);
		}

		public void SetRewardString(string text)
		{
			_rewardMessage = text;
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, text);
		}

		public IEnumerator ResultWinnerReward()
		{
			GameObject obj = Instantiate(Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel")) as GameObject;
			obj.transform.parent = (UIManager.GetInstance().UIManagerRoot).transform;
			obj.transform.localScale = Vector3.one;
			_rewardObject = obj;

			NguiObjs rewardObjs = _rewardObject.GetComponent<NguiObjs>();
			UISprite bg = rewardObjs.sprites[0];
			UISprite window = rewardObjs.sprites[1];
			UISprite box = rewardObjs.sprites[2];
			UIManager.GetInstance().AttachAtlas(box.gameObject, true);
			UILabel label = rewardObjs.labels[0];
			// Reads the message through GameMgr's instance, not this component's fields.
			label.text = GameMgr.GetIns()._rankWinnerReward.RewardString;
			UIPanel panel = _rewardObject.GetComponent<UIPanel>();

			// Keeps the new panel invisible while the effect loads; child alphas are zeroed before
			// it returns to 1 so nothing flashes.
			panel.alpha = 0.0f;
			box.spriteName = GetBoxSpriteName();

			// Uses the field grade, so grade 3 gives "cmn_arena_treasure_3", while the box sprite
			// uses the stored grade.
			string loadEffectName = "cmn_arena_treasure_" + _rewardGrade.ToString();

			//Use Effect
			List<string> loadList = new List<string>();
			loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D));

			// The load coroutine runs on the parent's MonoBehaviour, so this object needs a parent
			// that has one.
			MonoBehaviour mono = transform.parent.gameObject.GetComponent<MonoBehaviour>();
			yield return mono.StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
            // Recorded here, along with the paths returned for the particle shader, for release in
            // RemoveObject.
            _assetPathList.AddRange(loadList);
			GameObject treasureEffectObject = GameObject.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject) as GameObject;
			treasureEffectObject.transform.parent = obj.transform;
            _assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(treasureEffectObject));

			bg.alpha = 0.0f;
			box.alpha = 0.0f;
			label.alpha = 0.0f;
			panel.alpha = 1.0f;
			TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
			TweenAlpha.Begin(label.gameObject, 0.5f, 1.0f);
			TweenAlpha.Begin(box.gameObject, 0.5f, 1.0f);


			//effect
			label.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
			// The window starts flattened to 0.01 in y and the ScaleTo below opens it to 1.
			window.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
			box.transform.localPosition = new Vector3(180.0f, 0.0f, 0.0f);

			iTween.MoveTo(label.gameObject
			              , iTween.Hash("x", 20.0f
			              , "time", 0.5f
			              , "islocal", true
			              , "easetype", iTween.EaseType.easeOutExpo
			              ));
			iTween.ScaleTo(window.gameObject
			               , iTween.Hash(
				               "y", 1.0f
				               , "time", 0.5f
				               , "easetype", iTween.EaseType.easeInOutExpo
			               ));
			iTween.MoveTo(box.gameObject
			              , iTween.Hash(
				              "y", 20.0f
				              , "time", 0.5f
				              , "islocal", true
				              , "easetype", iTween.EaseType.easeOutExpo
			              ));
			
			// Waits 0.8 s, longer than the 0.5 s tweens, so they finish before the box moves
			// again.
			yield return new WaitForSeconds(0.8f);

			TweenAlpha.Begin(label.gameObject, 0.5f, 0.0f);

			iTween.MoveTo(box.gameObject
			              , iTween.Hash(
				              "x", 0.0f
				              , "time", 0.7f
				              , "islocal", true
				              , "easetype", iTween.EaseType.easeInOutExpo
			              ));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);
			yield return new WaitForSeconds(1.0f);
			// The effect appears where the box ended, at scale 320 × 1.75 = 560, and the box is
			// hidden.
			treasureEffectObject.transform.localPosition = box.transform.localPosition;
			treasureEffectObject.transform.localScale = Vector3.one * 320.0f * 1.75f;
			treasureEffectObject.SetActive(true);

			box.gameObject.SetActive(false);
		}

		public string GetBoxSpriteName()
		{
			// Grade 3 gives rarity 2 and "box_2pick_02_close"; a stored grade of 0 gives -1,
			// formatted as "-01".
			int rarity =  PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE) - 1;
			return string.Format(ITEM_BOX_FILE_NAME, rarity.ToString("00"));
		}

		/// <summary>
		/// Needs ResultWinnerReward to have set _rewardObject first; fades only the background and
		/// window over 0.3 s.
		/// </summary>
		public IEnumerator HideRewardObject()
		{
			NguiObjs rewardObjs = _rewardObject.GetComponent<NguiObjs>();
			UISprite bg = rewardObjs.sprites[0];
			UISprite window = rewardObjs.sprites[1];

			TweenAlpha.Begin(bg.gameObject, 0.3f, 0.0f);
			TweenAlpha.Begin(window.gameObject, 0.3f, 0.0f);

			yield return new WaitForSeconds(0.3f);

			_rewardObject.SetActive(false);
		}

		public void RemoveObject()
		{
			// The null check lets this run before any result panel exists. Clearing the list stops
			// a second call from removing the same group again.
			if(_rewardObject != null)
			{
				_rewardObject.SetActive(false);
			}
            if (_assetPathList.Count >0)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
                _assetPathList.Clear();
            }
		}

		public Color GetGradeColor()
		{
			// Uses the field grade; grade 6 and any value outside 1 to 6 give white.
			switch(_rewardGrade)
			{
			case 1:
				return new Color(0.5f, 1.0f, 0.75f);
			case 2:
				return new Color(1.0f, 0.85f, 0.25f);
			case 3:
				return new Color(1.0f, 0.5f, 0.2f);
			case 4:
				return new Color(1.0f, 0.25f, 0.25f);
			case 5:
				return new Color(0.75f, 0.35f, 1.0f);
			case 6:
				return Color.white;
			default:
				return Color.white;
			}
		}

		public Vector3 GetBattleMenuBoxPosition()
		{
			// Uses the stored grade; grades 3 and 4 share an offset, and 6 shares its offset with
			// every other value.
			switch(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE))
			{
			case 1:
				return Vector3.up * 4.3f;
			case 2:
				return Vector3.up * 6.8f;
			case 3:
				return Vector3.up * 10.9f;
			case 4:
				return Vector3.up * 10.9f;
			case 5:
				return Vector3.up * 11.9f;
			case 6:
				return Vector3.up * 27.14f;
			default:
				return Vector3.up * 27.14f;

			}
		}

		public void PlayOpeningSE()
		{
			int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);

			// Only grade 6 plays the big box sound; every other stored grade plays the small one.
			if (grade == 6)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_SYS_WIN_REWARD_BOX_BIG);
			}
			else
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_SYS_WIN_REWARD_BOX_SMALL);
			}
		}
	}
}
