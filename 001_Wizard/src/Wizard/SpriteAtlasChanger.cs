/*
 * Switches NGUI sprites under the given objects to another atlas, but only where that atlas has a
 * sprite of the same name. It remembers each sprite's previous atlas under the destination atlas
 * so Undo can restore them. State is static and lasts until Undo is called for that atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Wizard
{
	public static class SpriteAtlasChanger
	{
		private class Info
		{
			public List<Tuple<UISprite, UIAtlas>> ChangedSpriteList { get; private set; }
			public Dictionary<GameObject, int> SpriteNumDic { get; private set; }

			public Info()
			{
				ChangedSpriteList = new List<Tuple<UISprite, UIAtlas>>();
				SpriteNumDic = new Dictionary<GameObject, int>();
			}
		}
		/// <summary>
		/// Keyed by the destination atlas, so each atlas's changes can be undone separately.
		/// </summary>
		private static Dictionary<UIAtlas, Info> AtlasInfoDic = new Dictionary<UIAtlas, Info>();

		public static void Exec(UIAtlas afterAtlas, GameObject[] targets, bool isTargetChildren = true, bool isCacheTargetSpriteNum = true)
		{
			Info info;
			if (!AtlasInfoDic.TryGetValue(afterAtlas, out info))
			{
				info = new Info();
				AtlasInfoDic.Add(afterAtlas, info);
			}

			for (int i = 0; i < targets.Length; i++)
			{
				GameObject target = targets[i];
				// When isTargetChildren is false only the root's sprite is used; otherwise
				// children are included, inactive ones too.
				var sprites = !isTargetChildren ? new UISprite[] { target.GetComponent<UISprite>() } : target.GetComponentsInChildren<UISprite>(true);
				int spriteNum = sprites.Length;
				// A target whose sprite count matches the last call for this atlas is skipped. For
				// example, 12 sprites seen twice means the second call changes nothing for that
				// target.
				if (isCacheTargetSpriteNum)
				{
					var dic = info.SpriteNumDic;
					int oldSpriteNum;
					if (!dic.TryGetValue(target, out oldSpriteNum))
					{
						dic.Add(target, spriteNum);
					}
					else
					{
						if (oldSpriteNum == spriteNum)
						{
							continue;
						}
						dic[target] = spriteNum;
					}
				}

				for (int j = 0; j < spriteNum; j++)
				{
					UISprite sprite = sprites[j];
					if (sprite.atlas == afterAtlas)
					{
						continue;
					}

					// 変更前に変更先に存在しているかの判定を入れる
					if (afterAtlas.spriteList.Any(s => s.name == sprite.spriteName))
					{
						UIAtlas bfAtlas = sprite.atlas;
						sprite.atlas = afterAtlas;
						// The previous atlas is recorded for Undo.
						info.ChangedSpriteList.Add(new Tuple<UISprite, UIAtlas>(sprite, bfAtlas));
					}
				}
			}
		}

		public static void Undo(UIAtlas targetAtlas)
		{
			Info info;
			if (!AtlasInfoDic.TryGetValue(targetAtlas, out info))
			{
				return;
			}

			for (int i = 0; i < info.ChangedSpriteList.Count; i++)
			{
				var tuple = info.ChangedSpriteList[i];
				// Sprites destroyed since Exec compare equal to null in Unity and are skipped.
				if (tuple.first == null)
				{
					continue;
				}

				tuple.first.atlas = tuple.second;
			}
			// Forgets the atlas after restoring, so a second Undo returns early.
			AtlasInfoDic.Remove(targetAtlas);
		}
	}
}
