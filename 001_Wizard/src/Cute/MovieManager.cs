/*
 * Plays movie files through a MoviePlayer child object that is created from a Resources prefab on
 * the first Load, and can show a subtitles UI alongside playback. Start registers this manager in
 * Toolbox, then waits for CustomPreference to finish before building the file root paths. Most
 * other methods forward to the player and return a default (0, false, or nothing) when no player
 * exists yet. The volume is cached so that a player created later starts at the last volume that
 * was set.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

namespace Cute
{
	//ムービー管理
	public class MovieManager : MonoBehaviour, IManager
	{
		private string fileRootPath;
		private string streamingAssetfileRootPath;

		MoviePlayer _player = null;
		private Wizard.MovieSubtitles _movieSubtitles = null;

		private float _volume = 1.0f;

		private IEnumerator Start()
		{
			Toolbox.MovieManager = this;
			
			while(!CustomPreference.isPreferenceComplete)
			{
				yield return null;
			}
			
			// Until this runs, fileRootPath is null, and in C# null + filename yields just the
			// filename, so a Load before preferences finish uses no root.
			fileRootPath = "file:///" + Application.persistentDataPath + "/";
			streamingAssetfileRootPath = "file:///" + Application.streamingAssetsPath + "/";
		}
		
		private void CreateMoviePlayer()
		{
			GameObject moviePlayerPrefab = Instantiate(Resources.Load("Prefab/Movie/MoviePlayer")) as GameObject;
			moviePlayerPrefab.transform.parent = this.transform;
			
			_player = moviePlayerPrefab.GetComponent<MoviePlayer>();
			// Applies the cached volume, so SetVolume calls made before any player existed still
			// take effect.
			_player.SetVolume(_volume);
		}
		
		// ムービーファイルをロード
		public void Load(string filename)
		{
			if (!_player) 
				CreateMoviePlayer();
			
			_player.Load(this.fileRootPath + filename);
		}

		// ムービーファイルをアンロード
		public void Unload()
		{
			// Destroy takes effect at the end of the frame; after that the player checks fail and
			// the next Load creates a new player.
			if (_player)
				Destroy(_player.gameObject);
		}

		// ムービー再生
		public void Play()
		{
			// Play is ignored while the movie is playing or finished.
			if (IsReady() || IsPaused() || IsStopped())
				_player.Play();
		}
		
		/// <summary>
		/// ムービーとコメントの同時再生を行います
		/// </summary>
		/// <param name='subtitlesCSV'>
		/// Subtitles CS.
		/// </param>
		public void PlayWithSubtitles(string subtitlesCSV)
		{
			GameObject MovieSubtitles = (GameObject)Resources.Load("UI/MovieSubtitles");
			_movieSubtitles = NGUITools.AddChild(UIManager.GetInstance().UIManagerRoot.gameObject, MovieSubtitles).GetComponent<Wizard.MovieSubtitles>();
			// Requires Load first: without a player, SetCallbackStart drops this handler and the
			// subtitles never start.
			SetCallbackStart(() => {
				_movieSubtitles.PlaySubtitles(subtitlesCSV);
			});
			Play();
		}

		// ムービー停止
		public void Stop()
		{
			if(_movieSubtitles != null)
			{
				// Subtitles are finished even when the player is not playing or paused.
				_movieSubtitles.Finish();
				_movieSubtitles = null;
			}
			
			if (IsPlaying() || IsPaused())
				_player.Stop();
		}

		// ムービー一時停止
		public void Pause()
		{
			if (IsPlaying())
				_player.Pause();
		}

		// ムービー音量設定
		public void SetVolume(float volume)
		{
			// 保持しておく
			_volume = volume;

			if (!_player)
				return;

			_player.SetVolume(volume);
		}

		// 再生位置取得
		public int GetSeekPosition()
		{
			if (!_player)
				return 0;

			return _player.GetSeekPosition();
		}

		// 再生時間取得
		public int GetDuration()
		{
			if (!_player)
				return 0;

			return _player.GetDuration();
		}
		//再生割合
		public int GetCurrentSeekPercent()
		{
			if (!_player)
				return 0;
				
			return _player.GetCurrentSeekPercent();
		}
		// シーク
		public void SeekTo(int seek)
		{
			if (!_player)
				return;

			_player.SeekTo(seek);
		}

		// 準備完了しているか
		public bool IsReady()
		{
			if (!_player)
				return false;

			return _player.IsReady();
		}

		// 再生中
		public bool IsPlaying()
		{
			if (!_player)
				return false;

			return _player.IsPlaying();
		}

		// 一時停止
		public bool IsPaused()
		{
			if (!_player)
				return false;

			return _player.IsPaused();
		}

		// 停止中か
		public bool IsStopped()
		{
			if (!_player)
				return false;

			return _player.IsStopped();
		}

		// 再生終了したか
		public bool IsFinished()
		{
			if (!_player)
				return false;

			return _player.IsFinished();
		}

		//エラー中か
		public bool IsError()
		{
			// Unlike the other queries, a missing player counts as an error.
			if (!_player)
				return true;

			return _player.IsError();
		}

		// 準備完了時コールバック登録
		public void SetCallbackReady(Action callback)
		{
			if (!_player)
				return;

			// Handlers accumulate, so registering the same callback twice runs it twice.
			_player.CallbackReady += callback;
		}

		// 再生開始コールバック登録
		public void SetCallbackStart(Action callback)
		{
			if (!_player)
				return;

			_player.CallbackStart += callback;
		}
		
		// 再生終了コールバック登録
		public void SetCallbackEnd(Action callback)
		{
			if (!_player)
				return;

			_player.CallbackEnd += callback;
		}
	}
}
