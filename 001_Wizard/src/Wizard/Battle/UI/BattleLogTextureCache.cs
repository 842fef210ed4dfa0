/*
 * Caches the header textures shown in battle log entries, so repeated log items reuse one load
 * instead of starting another. Class (leader) art is keyed by player or opponent side, and card
 * art by normal card ID plus evolved or normal form. CacheTexture sends a card to the class or
 * card path. The first request for a key creates an entry, registers the target UITexture as a
 * listener and starts the load; later requests either assign the finished texture or queue until
 * the load callback calls OnLoadEnd. GetCachedTexture reads the same static lists without loading,
 * and Clear drops every entry.
 */
using Wizard.Battle.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Wizard.Battle.UI
{
	public static class BattleLogTextureCache
	{
		public class CachedTextureBase
		{
			public Texture _tex;

			/// <summary>
			/// Targets waiting for the load. The list is created lazily and set to null once
			/// notified or destroyed, so each queued target is served at most once.
			/// </summary>
			private List<UITexture> _onLoadEndListener;

			/// <summary>
			/// Empties every slot before dropping the list, so no pending target gets the texture
			/// if the load finishes later; _tex is left as it is.
			/// </summary>
			public void OnDestroy()
			{
				if (_onLoadEndListener != null)
				{
					int i = 0;
					int count = _onLoadEndListener.Count;
					while (i < count)
					{
						_onLoadEndListener[i] = null;
						i++;
					}
					_onLoadEndListener = null;
				}
			}

			public void AddOnLoadEndListener(UITexture tex)
			{
				if (_onLoadEndListener == null)
				{
					_onLoadEndListener = new List<UITexture>();
				}
				_onLoadEndListener.Add(tex);
			}

			private void NotifyLoadEnd(Texture tex)
			{
				if (_onLoadEndListener != null)
				{
					int i = 0;
					int count = _onLoadEndListener.Count;
					while (i < count)
					{
						// Unity's overloaded comparison skips destroyed UITexture objects as well
						// as null entries.
						if (!(null == _onLoadEndListener[i]))
						{
							_onLoadEndListener[i].mainTexture = tex;
						}
						i++;
					}
					_onLoadEndListener = null;
				}
			}

			/// <summary>
			/// Stores the texture before notifying, so lookups made from here on hit the cache.
			/// </summary>
			public void OnLoadEnd(Texture tex)
			{
				_tex = tex;
				NotifyLoadEnd(tex);
			}
		}

		public class CachedTextureCard : CachedTextureBase
		{
			public int _cardID;

			public bool _isEvolve;
		}

		public class CachedTextureClass : CachedTextureBase
		{
			public bool _isPlayer;
		}

		private static List<CachedTextureCard> _cachedTextureCard = new List<CachedTextureCard>();

		private static List<CachedTextureClass> _cachedTextureClass = new List<CachedTextureClass>();

		public static void CacheTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, UITexture setTarget)
		{
			if (card != null)
			{
				if (card.IsClass)
				{
					CacheTextureClass(card, setTarget);
				}
				else
				{
					CacheTextureCard(card, textureOption, setTarget);
				}
			}
		}

		private static void CacheTextureClass(BattleCardBase card, UITexture setTarget)
		{
			// There is at most one class entry per side, matched only on IsPlayer and not on the
			// character.
			CachedTextureClass cachedTextureClass = _cachedTextureClass.FirstOrDefault((CachedTextureClass c) => c._isPlayer == card.IsPlayer);
			if (cachedTextureClass != null)
			{
				if (cachedTextureClass._tex != null)
				{
					if (null != setTarget)
					{
						setTarget.mainTexture = cachedTextureClass._tex;
					}
				}
				else
				{
					// The load is still running, so the target is filled in when OnLoadEnd fires.
					cachedTextureClass.AddOnLoadEndListener(setTarget);
				}
				return;
			}
			cachedTextureClass = new CachedTextureClass
			{
				_isPlayer = card.IsPlayer,
				_tex = null
			};
			// The entry goes into the list with a null _tex before the load starts, so a second
			// request for the same side queues instead of loading twice.
			cachedTextureClass.AddOnLoadEndListener(setTarget);
			_cachedTextureClass.Add(cachedTextureClass);
			ClassBattleCardBase classBattleCardBase = card as ClassBattleCardBase;
			DetailPanelControl.LoadClassHeaderTexture(GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(classBattleCardBase.CharaId)
				.chara_id, setTarget, delegate(Texture tex)
			{
				cachedTextureClass.OnLoadEnd(tex);
			});
		}

		private static void CacheTextureCard(BattleCardBase card, BattleLogItem.CardTextureOption textureOption, UITexture setTarget)
		{
			bool isEvolution = GetNeedEvolve(card.IsEvolution, textureOption);
			// The evolved and normal art of one card are separate entries, both keyed by the
			// normal card ID.
			CachedTextureCard cachedTextureCard = _cachedTextureCard.FirstOrDefault((CachedTextureCard c) => c._cardID == card.BaseParameter.NormalCardId && c._isEvolve == isEvolution);
			if (cachedTextureCard != null)
			{
				if (cachedTextureCard._tex != null)
				{
					setTarget.mainTexture = cachedTextureCard._tex;
				}
				else
				{
					cachedTextureCard.AddOnLoadEndListener(setTarget);
				}
				return;
			}
			cachedTextureCard = new CachedTextureCard
			{
				_cardID = card.BaseParameter.NormalCardId,
				_tex = null,
				_isEvolve = isEvolution
			};
			cachedTextureCard.AddOnLoadEndListener(setTarget);
			_cachedTextureCard.Add(cachedTextureCard);
			DetailPanelControl.LoadCardHeaderTexture(card.BaseParameter.NormalCardId, card.IsUnit, setTarget, isEvolution, isBattleLogHeader: true, delegate(Texture tex)
			{
				cachedTextureCard.OnLoadEnd(tex);
			});
		}

		public static Texture GetCachedTexture(BattleCardBase card, BattleLogItem.CardTextureOption textureOption)
		{
			if (card.IsClass)
			{
				return GetCachedTextureClass(card.IsPlayer);
			}
			// Destroyed followers are always read in normal form, matching GetNeedEvolve, which
			// returns false for this option.
			if (textureOption == BattleLogItem.CardTextureOption.DestroyedFollower)
			{
				return GetCachedTextureDestroyedCard(card.BaseParameter.NormalCardId);
			}
			return GetCachedTextureCard(card.BaseParameter.NormalCardId, GetNeedEvolve(card.IsEvolution, textureOption));
		}

		/// <summary>
		/// Returns null both when there is no entry and when its load has not finished yet.
		/// </summary>
		private static Texture GetCachedTextureCard(int cardID, bool isEvolve)
		{
			int i = 0;
			int count = _cachedTextureCard.Count;
			while (i < count)
			{
				if (_cachedTextureCard[i]._cardID == cardID && _cachedTextureCard[i]._isEvolve == isEvolve)
				{
					return _cachedTextureCard[i]._tex;
				}
				i++;
			}
			return null;
		}

		private static Texture GetCachedTextureDestroyedCard(int cardID)
		{
			int i = 0;
			int count = _cachedTextureCard.Count;
			while (i < count)
			{
				if (_cachedTextureCard[i]._cardID == cardID && !_cachedTextureCard[i]._isEvolve)
				{
					return _cachedTextureCard[i]._tex;
				}
				i++;
			}
			return null;
		}

		private static Texture GetCachedTextureClass(bool isPlayer)
		{
			int i = 0;
			int count = _cachedTextureClass.Count;
			while (i < count)
			{
				if (_cachedTextureClass[i]._isPlayer == isPlayer)
				{
					return _cachedTextureClass[i]._tex;
				}
				i++;
			}
			return null;
		}

		/// <summary>
		/// Detaches listeners first, so loads that finish after clearing update only their dropped
		/// entry and not the UI. Then it empties both lists.
		/// </summary>
		public static void Clear()
		{
			int i = 0;
			int count = _cachedTextureCard.Count;
			while (i < count)
			{
				_cachedTextureCard[i].OnDestroy();
				i++;
			}
			_cachedTextureCard.Clear();
			int j = 0;
			int count2 = _cachedTextureClass.Count;
			while (j < count2)
			{
				_cachedTextureClass[j].OnDestroy();
				j++;
			}
			_cachedTextureClass.Clear();
		}

		/// <summary>
		/// Counts entries whose load is still pending as well as finished ones.
		/// </summary>
		public static int GetCachedTextureNum()
		{
			return _cachedTextureCard.Count + _cachedTextureClass.Count;
		}

		/// <summary>
		/// For example, an evolved card with ForceNormal gives false, while any option not checked
		/// below keeps the card's own IsEvolution.
		/// </summary>
		private static bool GetNeedEvolve(bool isEvolveCard, BattleLogItem.CardTextureOption textureOption)
		{
			if (textureOption == BattleLogItem.CardTextureOption.ForceNormal)
			{
				return false;
			}
			if (textureOption == BattleLogItem.CardTextureOption.ForceEvolution)
			{
				return true;
			}
			if (textureOption == BattleLogItem.CardTextureOption.DestroyedFollower)
			{
				return false;
			}
			return isEvolveCard;
		}
	}
}
