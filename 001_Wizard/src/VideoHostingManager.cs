/*
 * Forwards recording and streaming commands to the device implementation on the same GameObject,
 * keeping the camera, microphone and gain choices until a start call passes them on. The
 * implementation is found on first use and then reused. Face camera window settings are pushed to
 * the implementation whole on every change, and the getters return the stored values rather than
 * the device's.
 */
using UnityEngine;

/// <summary>
/// 動画の録画と配信。端末側の実装(VideoHostingImplBase)に指示し、録画・配信に使うカメラとマイクの設定、
/// 顔カメラの窓の位置と大きさを持つ。実装が無ければ録画も配信もできない実装(VideoHostingImplNull)を使う。
/// </summary>
public class VideoHostingManager : SingletonMonoBehaviour<VideoHostingManager>
{
	private VideoHostingImplBase _impl;

	private bool _isRecordingCamera;
	private bool _isRecordingMicrophone;
	private bool _isPublishingCamera;
	private bool _isPublishingMicrophone;
	/// <summary>
	/// Gain starts at 1 and is passed only when recording starts; publishing does not use it.
	/// </summary>
	private float _microphoneGain = 1f;

	private bool _isFaceCameraWindowVisible;
	private int _faceCameraWindowX;
	private int _faceCameraWindowY;
	private int _faceCameraWindowWidth;
	/// <summary>
	/// The window fields start at zero, so until the width and height are set, an update sends a
	/// zero-sized window.
	/// </summary>
	private int _faceCameraWindowHeight;

	private VideoHostingImplBase Impl
	{
		get
		{
			if (_impl == null)
			{
				// GetComponent finds any component derived from VideoHostingImplBase, so a device
				// subclass placed on this object is used first.
				_impl = GetComponent<VideoHostingImplBase>();
				if (_impl == null)
				{
					// Added only once, because later calls reuse it through _impl.
					_impl = gameObject.AddComponent<VideoHostingImplNull>();
				}
			}
			return _impl;
		}
	}

	public bool IsVideoHostingSupported()
	{
		return Impl.IsSupported();
	}

	//--------------------------------------------------------------------
	// 録画
	//--------------------------------------------------------------------

	public void SetRecordingFaceCameraMicrophoneStatus(bool useCamera, bool useMicrophone)
	{
		_isRecordingCamera = useCamera;
		_isRecordingMicrophone = useMicrophone;
	}

	public void SetRecordingMicrophoneGain(float gain)
	{
		_microphoneGain = gain;
	}

	public void StartRecording()
	{
		// Changes made to the settings after this call do not reach a recording that has already
		// started.
		Impl.StartRecording(_isRecordingCamera, _isRecordingMicrophone, _microphoneGain);
	}

	public void StopRecording()
	{
		Impl.StopRecording();
	}

	public void PauseRecording()
	{
		Impl.PauseRecording();
	}

	public void ResumeRecording()
	{
		Impl.ResumeRecording();
	}

	public bool IsRecording()
	{
		return Impl.IsRecording();
	}

	public bool IsRecordingPause()
	{
		return Impl.IsRecordingPause();
	}

	public bool HasRecordedData()
	{
		return Impl.HasRecordedData();
	}

	public void UploadRecording()
	{
		Impl.UploadRecording();
	}

	public bool IsUploading()
	{
		return Impl.IsUploading();
	}

	public void WatchRecording()
	{
		Impl.WatchRecording();
	}

	//--------------------------------------------------------------------
	// 配信
	//--------------------------------------------------------------------

	public void SetPublishingFaceCameraMicrophoneStatus(bool useCamera, bool useMicrophone)
	{
		_isPublishingCamera = useCamera;
		_isPublishingMicrophone = useMicrophone;
	}

	public bool GetPublishingFaceCameraEnable()
	{
		// Returns the stored choice, not whether the device is publishing with a camera.
		return _isPublishingCamera;
	}

	public void StartPublishing()
	{
		Impl.StartPublishing(_isPublishingCamera, _isPublishingMicrophone);
	}

	public void PausePublishing()
	{
		Impl.PausePublishing();
	}

	public void ResumePublishing()
	{
		Impl.ResumePublishing();
	}

	public bool IsPublising()
	{
		return Impl.IsPublishing();
	}

	public bool IsPublishingPause()
	{
		return Impl.IsPublishingPause();
	}

	public void ShowPublishingMenu()
	{
		Impl.ShowPublishingMenu();
	}

	//--------------------------------------------------------------------
	// 顔カメラの窓
	//--------------------------------------------------------------------

	public void SetFaceCameraWindowVisible(bool isVisible)
	{
		// Each face window setter resends all five values, so changing only the visibility also
		// resends the position and size.
		_isFaceCameraWindowVisible = isVisible;
		UpdateFaceCameraWindow();
	}

	public int GetFaceCameraWindowX()
	{
		return _faceCameraWindowX;
	}

	public int GetFaceCameraWindowY()
	{
		return _faceCameraWindowY;
	}

	public int GetFaceCameraWindowWidth()
	{
		return _faceCameraWindowWidth;
	}

	public int GetFaceCameraWindowHeight()
	{
		return _faceCameraWindowHeight;
	}

	public void SetFaceCameraWindowX(int x)
	{
		_faceCameraWindowX = x;
		UpdateFaceCameraWindow();
	}

	public void SetFaceCameraWindowY(int y)
	{
		_faceCameraWindowY = y;
		UpdateFaceCameraWindow();
	}

	public void SetFaceCameraWindowWidth(int width)
	{
		_faceCameraWindowWidth = width;
		UpdateFaceCameraWindow();
	}

	public void SetFaceCameraWindowHeight(int height)
	{
		_faceCameraWindowHeight = height;
		UpdateFaceCameraWindow();
	}

	private void UpdateFaceCameraWindow()
	{
		// Called from every face window setter; resolving Impl here may add the component that
		// does nothing.
		Impl.SetFaceCameraWindow(_isFaceCameraWindowVisible, _faceCameraWindowX, _faceCameraWindowY, _faceCameraWindowWidth, _faceCameraWindowHeight);
	}
}
