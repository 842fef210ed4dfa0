/*
 * Shows queued notices one at a time on an NGUI panel. Exec sets the label's text, fades the panel
 * in, holds it, and fades it out before starting the next notice. Awake hides the panel first, so
 * nothing shows before Exec runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 画面の上に順に出す通知(達成したミッション、メンテナンスのお知らせ)。
	/// 1件ずつ、現れて、表示時間だけ出して、消える。
	/// </summary>
	public class NotificatonAnimation : MonoBehaviour
	{
		/// <summary>通知1件</summary>
		public class Param
		{
			public enum Type
			{
				/// <summary>バトル結果(ミッション、実績、報酬)</summary>
				Result,
				/// <summary>バトル結果で出すメンテナンスのお知らせ</summary>
				MaintenanceOnResult,
				/// <summary>マイページで出すメンテナンスのお知らせ</summary>
				MaintenanceOnHome,
			}

			public Type NotificationType { get; private set; }
			public string Message { get; private set; }

			public Param(Type type, string message)
			{
				NotificationType = type;
				Message = message;
			}
		}

		private const float FADE_TIME = 0.3f;
		private const float DISPLAY_TIME = 2.0f;
		private const float MAINTENANCE_DISPLAY_TIME = 4.0f;

		[SerializeField] private UILabel _messageLabel;
		[SerializeField] private UIPanel _panel;

		private void Awake()
		{
			// If no label was set in the inspector, a panel and a child label are added so Exec
			// has something to write into.
			if (_messageLabel == null)
			{
				_panel = NGUITools.AddMissingComponent<UIPanel>(gameObject);
				_messageLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
			}
			_panel.alpha = 0f;
		}

		/// <summary>通知を順に出し、全て出し終わったら終わる</summary>
		public IEnumerator Exec(List<Param> paramList)
		{
			foreach (Param param in paramList)
			{
				_messageLabel.text = param.Message;
				yield return Fade(0f, 1f);
				// Only Result holds for 2 seconds, and both maintenance types hold for 4, so a
				// maintenance notice takes 0.3 + 4 + 0.3 = 4.6 seconds.
				float displayTime = param.NotificationType == Param.Type.Result ? DISPLAY_TIME : MAINTENANCE_DISPLAY_TIME;
				yield return new WaitForSeconds(displayTime);
				yield return Fade(1f, 0f);
			}
		}

		private IEnumerator Fade(float from, float to)
		{
			for (float time = 0f; time < FADE_TIME; time += Time.deltaTime)
			{
				// For example, fading from 0 to 1, at time 0.15 the alpha is 0.5.
				_panel.alpha = Mathf.Lerp(from, to, time / FADE_TIME);
				yield return null;
			}
			// The loop can end short of the target, so the final alpha is set exactly.
			_panel.alpha = to;
		}
	}
}
