/*
 * Wraps a CRI Mana movie material and a camera to load, play, pause, seek and query one movie.
 * Update polls the player status every frame and turns status changes into the CallbackReady,
 * CallbackStart and CallbackEnd events. Each event is cleared after it fires, so a handler runs
 * once and must be added again for the next load. Play and Stop also switch vsync and the camera,
 * so the camera is on with vsync while playing and off without it after Stop. Time values are ints
 * built with truncating integer division.
 */
using System;
using CriMana;
using UnityEngine;

namespace Cute
{
    public class MoviePlayer : MonoBehaviour {

        /// <summary>
        /// Both fields must be set in the Inspector; they default to null and the methods
        /// dereference them without checks.
        /// </summary>
        [SerializeField] private CriManaMovieMaterial _movieController = null;
        [SerializeField] private Camera _camera = null;

        public event Action CallbackReady;
        public event Action CallbackStart;
        public event Action CallbackEnd;

        /// <summary>
        /// While the player object is absent no event can fire.
        /// </summary>
        private void Update() {
            if (_movieController.player == null) {
                return;
            }

            // Polled every frame. CallbackReady fires on the first frame seen in Ready or Playing.
            // CallbackStart fires on the first frame seen in Playing. On PlayEnd, Stop runs first
            // and then CallbackEnd fires.
            Player.Status status = _movieController.player.status;
            if ((status == Player.Status.Ready || status == Player.Status.Playing) && CallbackReady != null) {
                CallbackReady();
                CallbackReady = null;
            }
            switch (status) {
                case Player.Status.Playing:
                    if (CallbackStart != null) {
                        CallbackStart();
                        CallbackStart = null;
                    }
                    break;
                case Player.Status.PlayEnd:
                    Stop();
                    if (CallbackEnd != null) {
                        CallbackEnd();
                        CallbackEnd = null;
                    }
                    break;
            }
        }

        public void Load(string filePath) {
            filePath = filePath.Replace("file:///", string.Empty);
            _movieController.player.Stop();
            _movieController.player.SetFile(null, filePath);
            _movieController.player.Prepare();

            // CallbackReady fires from Update once the player reaches status Ready. IsReady
            // reports that state.
        }

        public void Play() {
            QualitySettings.vSyncCount = 1;

            _camera.enabled = true;

            // A paused movie is resumed where it stopped; otherwise Start begins from the seek
            // position.
            if (IsPaused()) {
                _movieController.player.Pause(false);
            } else {
                _movieController.player.Start();
            }
        }

        public void Stop() {
            QualitySettings.vSyncCount = 0;

            _camera.enabled = false;
            _movieController.player.Stop();
        }

        public void Pause() {
            // Toggles: pauses a running movie and resumes a paused one.
            _movieController.player.Pause(!_movieController.player.IsPaused());
        }

        public void SetVolume( float volume ) {
            _movieController.player.SetVolume(volume);
        }

        public int GetSeekPosition() {
            return (int)(_movieController.player.GetTime() / 1000);
        }

        public int GetDuration() {
            uint frames = _movieController.player.movieInfo.totalFrames;
            // framerateN is divided by 1000 with truncation, e.g. 30000 gives 30 and 29970 gives
            // 29.
            int fps = (int)(_movieController.player.movieInfo.framerateN / 1000);
            if (fps == 0) {
                return -1;
            }
            // Example: 900 frames at fps 30 gives 900 / 30 * 1000 = 30000; -1 above marks an
            // unknown frame rate.
            return (int)frames / fps * 1000;
        }

        public int GetCurrentSeekPercent() {
            int duration = GetDuration();
            if (duration <= 0) {
                return 0;
            }
            // Integer percent; 0 whenever GetDuration returned -1 or 0.
            return GetSeekPosition() * 100 / duration;
        }

        public void SeekTo( int seek ) {
            int fps = (int)(_movieController.player.movieInfo.framerateN / 1000);
            // Converts the seek value to a frame, e.g. 5000 at fps 30 gives 150; the player is
            // stopped and started again, so a paused movie plays after seeking.
            int positionInFrame = (seek * fps) / 1000;
            _movieController.player.Stop();
            _movieController.player.SetSeekPosition(positionInFrame);
            _movieController.player.Start();
        }

        public bool IsReady() {
            return _movieController.player.status == Player.Status.Ready;
        }

        public bool IsPlaying() {
            // A movie paused in Playing status counts as not playing.
            return _movieController.player.status == Player.Status.Playing && !IsPaused();
        }

        public bool IsPaused() {
            return _movieController.player.IsPaused();
        }

        public bool IsStopped() {
            return _movieController.player.status == Player.Status.Stop;
        }

        public bool IsFinished() {
            return _movieController.player.status == Player.Status.PlayEnd;
        }

        public bool IsError() {
            return _movieController.player.status == Player.Status.Error;
        }

    }
}
