/*
 * Base for the device recording and streaming implementation. Every query returns false and every
 * command does nothing, so VideoHostingManager can call any member on a device with no support.
 */
using UnityEngine;

/// <summary>
/// 動画の録画と配信を行う端末側の実装の基底。既定は録画も配信もできない端末として振る舞い、
/// 開始の指示は受け付けず、状態は常に「していない」を返す。
/// </summary>
public class VideoHostingImplBase : MonoBehaviour
{
	public virtual bool IsSupported()
	{
		return false;
	}

	public virtual bool IsRecording()
	{
		return false;
	}

	public virtual bool IsRecordingPause()
	{
		return false;
	}

	public virtual bool IsPublishing()
	{
		return false;
	}

	public virtual bool IsPublishingPause()
	{
		return false;
	}

	public virtual bool HasRecordedData()
	{
		return false;
	}

	public virtual bool IsUploading()
	{
		return false;
	}

	/// <summary>
	/// Camera, microphone and gain arrive as VideoHostingManager has stored them at the moment
	/// recording starts.
	/// </summary>
	public virtual void StartRecording(bool useCamera, bool useMicrophone, float microphoneGain)
	{
	}

	public virtual void StopRecording()
	{
	}

	public virtual void PauseRecording()
	{
	}

	public virtual void ResumeRecording()
	{
	}

	/// <summary>
	/// Publishing takes no microphone gain.
	/// </summary>
	public virtual void StartPublishing(bool useCamera, bool useMicrophone)
	{
	}

	public virtual void PausePublishing()
	{
	}

	public virtual void ResumePublishing()
	{
	}

	public virtual void ShowPublishingMenu()
	{
	}

	public virtual void UploadRecording()
	{
	}

	public virtual void WatchRecording()
	{
	}

	/// <summary>顔カメラの窓(画面座標)</summary>
	public virtual void SetFaceCameraWindow(bool isVisible, int x, int y, int width, int height)
	{
	}
}
