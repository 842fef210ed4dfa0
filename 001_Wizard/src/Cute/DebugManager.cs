/*
 * A MonoBehaviour that registers itself as Toolbox.DebugManager on Start and offers logging entry
 * points whose bodies are all empty. Most of them carry Conditional on USE_DBGSYS, so calls to
 * them are removed at compile time wherever that symbol is undefined.
 */
using System.Diagnostics;
using UnityEngine;

namespace Cute
{
	public class DebugManager : MonoBehaviour
	{
        public enum LOG_LEVEL
        {
            NORMAL,
            HIGH,
            VERY_HIGH,
            VERY_HIGH2,
            VERY_HIGH3,
            VERY_HIGH4,
        }

		void Start()
		{
			// Toolbox.DebugManager is not assigned this instance until Unity calls Start.
			Toolbox.DebugManager = this;
		}

        /// <summary>
        /// When USE_DBGSYS is undefined, the argument expressions at call sites are not evaluated
        /// either.
        /// </summary>
        [Conditional("USE_DBGSYS")]
		public void Log( string text )
		{
			return;
		}
		[Conditional("USE_DBGSYS")]
		public void LogWarning( string text )
		{
			return;
		}
		[Conditional("USE_DBGSYS")]
		public void LogAppendWarning( string text )
		{
			return;
		}
		/// <summary>
		/// Unlike the other clear methods, this one has no Conditional attribute, so calls to it
		/// are always compiled in.
		/// </summary>
		public void ClearLog()
		{
			return;
		}

		[Conditional("USE_DBGSYS")] // DEBUG
        public void TextLog(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void SoundLog(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void SoundLogWarning(string text) {
        }

		[Conditional("USE_DBGSYS")] // DEBUG
        public void SoundLogAppend(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void SoundLogAppendWarning(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void ClearSoundLog() {
        }

		[Conditional("USE_DBGSYS")] // DEBUG
        public void BattleLogAppend(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void BattleLogAppendWarning(string text) {
        }
		[Conditional("USE_DBGSYS")] // DEBUG
        public void ClearBattleLog() {
        }

		// DEBUG ----------------

		// オペレーションログ
		[Conditional("USE_DBGSYS")]
		public void Log( object log, LOG_LEVEL level ) {
		}

		[Conditional("USE_DBGSYS")]
		public void LogError( object log ) {
			return;
		}

		[Conditional("USE_DBGSYS")]
		public void LogException(System.Exception e) {
			return;
		}
	}
}
