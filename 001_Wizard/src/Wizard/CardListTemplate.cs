/*
 * One 2D card in a card list, built from NGUI widgets: the art, the frame, the NEW mark and the
 * count label. Callers set its count, visibility, parent, scale, depth and tint. The counts and
 * the visibility flag are kept in fields so they can be read back without reading the label.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// カード一覧に並べる2Dのカード1枚。カードの絵、枠、所持枚数(スポットカードの枚数を含む)、NEWの印を持つ。
	/// </summary>
	public class CardListTemplate : MonoBehaviour
	{
		public UITexture _cardTexture;
		public UISprite _frameSprite;
		public UILabel _newLabel;
		[SerializeField] private UILabel _numLabel;

		private int _num;
		private int _spotCardNum;
		private bool _isShowNum = true;

		/// <summary>枚数にスポットカードを含めて出しているか</summary>
		public bool IsIncludingSpotCard { get; private set; }

		private void Awake()
		{
			// Only the frame is checked. When the prefab did not wire it, all four widgets are
			// made as new children and the NEW mark starts hidden.
			if (_frameSprite == null)
			{
				_frameSprite = NGUITools.AddChild(gameObject).AddComponent<UISprite>();
				_cardTexture = NGUITools.AddChild(gameObject).AddComponent<UITexture>();
				_newLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_numLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_newLabel.gameObject.SetActive(false);
			}
		}

		/// <summary>どのカードかを設定する(カード詳細はこれでカードを知る)</summary>
		public void SetId(int cardId)
		{
			// The id goes on a CharIdx component, which is added to this object if it has none
			// yet.
			NGUITools.AddMissingComponent<CharIdx>(gameObject).SetCardId(cardId);
		}

		public void SetNum(int num, int spotCardNum = 0)
		{
			_num = num;
			_spotCardNum = spotCardNum;
			// Example: SetNum(2, 1) shows "x2(+1)" and sets IsIncludingSpotCard, while SetNum(3),
			// or a spot count of 0, shows "x3".
			IsIncludingSpotCard = spotCardNum > 0;
			_numLabel.text = IsIncludingSpotCard ? string.Format("x{0}(+{1})", num, spotCardNum) : "x" + num;
		}

		public int GetNum()
		{
			return _num;
		}

		public int GetSpotCardNum()
		{
			return _spotCardNum;
		}

		public void ShowNum()
		{
			_isShowNum = true;
			_numLabel.gameObject.SetActive(true);
		}

		public void HideNum()
		{
			_isShowNum = false;
			_numLabel.gameObject.SetActive(false);
		}

		public bool IsShowNum()
		{
			return _isShowNum;
		}

		/// <summary>親を変えて原点に置く</summary>
		public void SetParentAndResetPos(Transform parent)
		{
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
		}

		/// <summary>NEWの印の位置</summary>
		public void SetNewLabelPos(Vector3 pos)
		{
			_newLabel.transform.localPosition = pos;
		}

		public void SetScale(float scale)
		{
			transform.localScale = Vector3.one * scale;
		}

		/// <summary>絵、枠、文字を手前に寄せる</summary>
		public void AddDepth(int depth)
		{
			// Inactive children are included, so hidden labels keep their place relative to the
			// rest. The amount is added each time, so two calls with 5 raise every depth by 10.
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.depth += depth;
			}
		}

		/// <summary>枠に当たり判定を付け、押された時の受け口を返す</summary>
		public UIEventListener AddColliderToFrame(float scale = 1f)
		{
			// An existing collider is reused, so a second call only resizes it. The size is the
			// frame's width and height times scale, with 0 depth in z.
			BoxCollider collider = NGUITools.AddMissingComponent<BoxCollider>(_frameSprite.gameObject);
			collider.size = new Vector3(_frameSprite.width * scale, _frameSprite.height * scale, 0f);
			return UIEventListener.Get(_frameSprite.gameObject);
		}

		/// <summary>通常の色で描く</summary>
		public void AttachShaders(CardMaster.UseType useType)
		{
			_cardTexture.color = Color.white;
			_frameSprite.color = Color.white;
		}

		/// <summary>持っていないカードとして灰色で描く</summary>
		public void AttachGrayShader()
		{
			_cardTexture.color = Color.gray;
			_frameSprite.color = Color.gray;
		}
	}
}
