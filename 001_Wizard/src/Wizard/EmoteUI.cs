/*
 * Holds the battle's emote buttons and text objects, and turns the buttons back on after a
 * cooldown. While isEmoteBtnEnabled is false, each frame counts EmoteDelayTime down. Once the
 * delay is no longer positive, the first button of every entry is enabled and its sprite is reset
 * to opaque white.
 */
using Wizard;
using UnityEngine;
using Wizard.Battle.Player;
using Spine;


namespace Wizard {
    public class EmoteUI : MonoBehaviour {
        [SerializeField]
        public NguiObjs[] EmoteBtnList;
        [SerializeField]
        public NguiObjs EmoteTextP;
        [SerializeField]
        public NguiObjs EmoteTextE;
        [SerializeField]
        public NguiObjs ThinkTextE;
        
        public float EmoteDelayTime = 0;

        public bool isEmoteBtnEnabled = true;

        private void Update () {
            if( isEmoteBtnEnabled )return;
            emoteCheck();
        }

        private void emoteCheck() {
            var result = true;

            // The frame that brings the delay to zero or below still skips re-enabling. For
            // example, 0.05 left with a 0.1 s frame gives -0.05, and the buttons come back on the
            // next Update.
            if (EmoteDelayTime > 0) {
                EmoteDelayTime -= Time.deltaTime;
                result = false;
            }

            if (result) {
                onEmotes();
            }
        }

        private void onEmotes() {
            isEmoteBtnEnabled = true;
            for( var i=0; i<EmoteBtnList.Length; i++ ) {
                // Each entry needs at least one button that carries a UISprite, or this loop
                // fails.
                EmoteBtnList[i].buttons[ 0 ].enabled = true;
                EmoteBtnList[i].buttons[ 0 ].GetComponent<UISprite>( ).color = new Color( 1f, 1f, 1f, 1f );
            }
        }
    }
}
