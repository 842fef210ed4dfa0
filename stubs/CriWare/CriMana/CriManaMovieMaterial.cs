// Stand-in for CriWare's CriManaMovieMaterial: the component that shows a movie on a material. It
// owns the movie player and moves it on each frame; nothing is shown.
using UnityEngine;

namespace CriMana
{
    public class CriManaMovieMaterial : MonoBehaviour
    {
        private Player mPlayer;

        public Player player
        {
            get
            {
                if (mPlayer == null) mPlayer = new Player();
                return mPlayer;
            }
        }

        void Update()
        {
            if (mPlayer != null) mPlayer.Update();
        }
    }
}
