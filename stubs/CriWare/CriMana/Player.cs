// Stand-in for CriWare's CriMana.Player: the movie player. It keeps the file set, its volume, pause
// and seek position, and its state from preparing to playing; no movie is decoded, so a movie has
// no frames and ends as soon as it has started (its material moves it on each frame).
namespace CriMana
{
    public class Player
    {
        public enum Status
        {
            Stop,
            Dechead,
            WaitPrep,
            Prep,
            Ready,
            Playing,
            PlayEnd,
            Error,
            StopProcessing,
        }

        public class MovieInfo
        {
            public uint totalFrames;
            public uint framerateN;
        }

        private bool mPaused = false;
        private long mTime = 0;

        public Status status { get; private set; }
        private string filePath;
        private float volume = 1f;
        private int seekPosition;
        public MovieInfo movieInfo { get; private set; }

        public Player()
        {
            status = Status.Stop;
            movieInfo = new MovieInfo();
        }

        public void SetFile(object binder, string moviePath)
        {
            filePath = moviePath;
        }

        public void Prepare()
        {
            status = string.IsNullOrEmpty(filePath) ? Status.Error : Status.Ready;
        }

        public void Start()
        {
            if (status == Status.Error) return;
            mPaused = false;
            mTime = 0;
            status = Status.Playing;
        }

        public void Stop()
        {
            mPaused = false;
            status = Status.Stop;
        }

        public void Pause(bool sw)
        {
            mPaused = sw;
        }

        public bool IsPaused()
        {
            return mPaused;
        }

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }

        public void SetSeekPosition(int frameNumber)
        {
            seekPosition = frameNumber;
        }

        /// <summary>
        /// How long the movie has played.
        /// </summary>
        public long GetTime()
        {
            return mTime;
        }

        /// <summary>
        /// One frame: a playing movie with no frames to show has reached its end.
        /// </summary>
        internal void Update()
        {
            if (status == Status.Playing && !mPaused) status = Status.PlayEnd;
        }
    }
}
