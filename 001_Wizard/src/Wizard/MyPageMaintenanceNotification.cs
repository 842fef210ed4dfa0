/*
 * Plays one or more maintenance notices on the my page through an animation child created in
 * Awake, then destroys itself. Show waits until no fade or web view dialog is open, runs the
 * animation, and destroys the object when it ends. While the animation is running, opening a web
 * view or leaving the MyPage scene destroys it early. Disabling the object also destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class MyPageMaintenanceNotification : MonoBehaviour
	{
		[SerializeField]
		NotificatonAnimation _notificationAnimationPrefab;

		NotificatonAnimation _notificationAnimation;

		bool _isShow;

		const float WAIT_TIME = 0.5f;

		void Awake()
		{
			_notificationAnimation = NGUITools.AddChild(gameObject, _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();
			_isShow = false;
		}

		void Update()
		{
			if (_isShow == true)
			{
				// This check applies only while a notice is playing.
				if (UIManager.GetInstance().IsOpenWebViewDialog() || UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
				{
					Destroy(gameObject);
				}
			}
		}

		public IEnumerator Show(NotificatonAnimation.Param param)
		{
			List<NotificatonAnimation.Param> tempParamList = new List<NotificatonAnimation.Param>();

			tempParamList.Add(param);

			yield return Show(tempParamList);
		}

		public IEnumerator Show(List<NotificatonAnimation.Param> paramList)
		{
			// Because of waitCount <= 0, at least one 0.5 s wait always happens, even with no fade
			// or web view open. After that, it waits another 0.5 s each time either one is still
			// present.
			for(int waitCount = 0; UIManager.GetInstance().isFading() || UIManager.GetInstance().IsOpenWebViewDialog() || waitCount <= 0; waitCount++)
			{
				yield return new WaitForSeconds(WAIT_TIME);
			}

			_isShow = true;

			// Runs on this component, so destroying the object in Update or OnDisable also stops
			// the animation.
			yield return StartCoroutine(_notificationAnimation.Exec(paramList));

			_isShow = false;

			Destroy(gameObject);
		}

		void OnDisable()
		{
			Destroy(gameObject);
		}
	}
}
