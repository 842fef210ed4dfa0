/*
 * Sets the camera's field of view once from the screen's long-to-short side ratio, capped at 16:9,
 * and recomputes it on the next frame after UpdateFov clears the flag.
 */
using UnityEngine;


public class AspectCameraPerspective : MonoBehaviour
{
    private Camera m_camera;

	// カメラのFOV再設定済みフラグ
	private bool m_isSetFOV = false;

	public void UpdateFov()
	{
		m_isSetFOV = false;
	}

	// Use this for initialization
	void Start ()
    {
        m_camera = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(!m_isSetFOV && (GameMgr.GetIns() != null)	// ゲームマネージャが初期化済み
		&& (m_camera != null))	// カメラが取れている
	    {

			// 画面の縦横比を求める
			float l_refAspect;
			float l_appAspect;
			if (Screen.width > Screen.height)
			{
				l_refAspect = (float)Screen.width;
				l_appAspect = (float)Screen.height;
			}
			else
			{
				l_refAspect = (float)Screen.height;
				l_appAspect = (float)Screen.width;
			}
			float l_screenRatio = l_refAspect / l_appAspect;
			// スマホサイズより大きければスマホサイズにする
			if (l_screenRatio > (16f / 9f))
			{
				l_screenRatio = 16f/9f;
			}

			// FOV is 2·atan(1/ratio) in degrees: 16:9 gives about 58.7°, and 4:3 gives about
			// 73.7°; wider screens are capped at 16:9, so they also get 58.7°.
			m_camera.fieldOfView = Mathf.Atan(1 / l_screenRatio) * Mathf.Rad2Deg * 2f;

			m_isSetFOV = true;
		}
	}
}
