/*
 * Shows timed subtitles over a playing movie. PlaySubtitles checks the subtitles preference,
 * parses a CSV of text, start and end times, and then starts a coroutine that polls the movie
 * manager's seek position each frame. The coroutine walks the entries one at a time in list order,
 * putting each text on the label between its start and end times and clearing it afterwards. After
 * the last entry, or when subtitles are turned off, Finish destroys the component's game object.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 動画再生時の字幕表示.
    /// </summary>
    public class MovieSubtitles : MonoBehaviour
    {
        private enum eStateSubtitles
        {
            READY,      // 準備.
            WAIT_DISPLAY_START,     // 表示開始待ち.
            WAIT_DISPLAY_END,       // 表示終了待ち.

            FINISH,     // 終了.
        }

        /// <summary>
        /// 字幕用情報.
        /// </summary>
        private class SubtitlesData
        {
            public SubtitlesData(string text, int startPositionTime, int endPositionTime)
            {
                Text = text;
                StartPositionTime = startPositionTime;
                EndPositionTime = endPositionTime;
            }

            /// <summary>
            /// 字幕名.
            /// </summary>
            public string Text { private set; get; }

            /// <summary>
            /// 字幕表示開始時間.
            /// </summary>
            public int StartPositionTime { private set; get; }

            /// <summary>
            /// 字幕表示終了時間.
            /// </summary>
            public int EndPositionTime { private set; get; }
        }

        [SerializeField]
        private UILabel _labelMovieSubtitles;

        /// <summary>
        /// 字幕再生開始.
        /// </summary>
        /// <param name="subtitlesCSV">字幕情報CSV.</param>
        public void PlaySubtitles(string subtitlesCSV)
        {
            // With the preference off, the object is destroyed at once, before any parsing or
            // coroutine.
            if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES))
            {
                Finish();
                return;
            }

            // 字幕情報を読み込む.
            List<SubtitlesData> subtitlesDataList = ParseSubtitlesData(subtitlesCSV);
            this.gameObject.SetLayer(LayerMask.NameToLayer("SystemUI"), true);

            _labelMovieSubtitles.gameObject.SetActive(true);

            // 字幕シーケンスコルーチンを始動する.
            StartCoroutine(ISubtitlesOnPlayMovie(subtitlesDataList));
        }

        /// <summary>
        /// 終了.
        /// </summary>
        public void Finish()
        {
            // 字幕を破棄する.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// 字幕情報CSVを解析する.
        /// </summary>
        /// <param name="subtitlesCSV">字幕情報CSV.</param>
        /// <returns>字幕情報.</returns>
        private List<SubtitlesData> ParseSubtitlesData(string subtitlesCSV)
        {
            List<SubtitlesData> subtitlesDataList = new List<SubtitlesData>();

            ArrayList csvData = Cute.Utility.ConvertCSV(subtitlesCSV, true);

            foreach (ArrayList rowData in csvData)
            {
                // Each row needs text, start and end in its first three columns; a shorter row or
                // a non-integer time throws here, before the label is shown or the coroutine
                // starts.
                string[] rowArray = (string[])rowData.ToArray(typeof(string));

                string text = rowArray[0];
                int start = int.Parse(rowArray[1]);
                int end = int.Parse(rowArray[2]);

                subtitlesDataList.Add(new SubtitlesData(text, start, end));
            }

            return subtitlesDataList;
        }

        /// <summary>
        /// 動画再生時の字幕コルーチン.
        /// </summary>
        /// <param name="subtitlesDataList">この動画に合致する字幕情報.</param>
        /// <returns>IEnumerator.</returns>
        private IEnumerator ISubtitlesOnPlayMovie(List<SubtitlesData> subtitlesDataList)
        {
            int index = 0;
            SubtitlesData data = null;

            // READY picks the entry at index, WAIT_DISPLAY_START and WAIT_DISPLAY_END poll the
            // seek position, and FINISH ends the loop.
            eStateSubtitles state = eStateSubtitles.READY;

            _labelMovieSubtitles.text = string.Empty;

            while (true)
            {
                switch (state)
                {
                    case eStateSubtitles.READY:
                        if (index < subtitlesDataList.Count)
                        {
                            data = subtitlesDataList[index];
                            state = eStateSubtitles.WAIT_DISPLAY_START;
                            // continue re-evaluates the switch within the same frame, so picking
                            // an entry and showing it can happen without waiting for the next
                            // frame.
                            continue;
                        }
                        else
                        {
                            // An empty list reaches here on the first pass, so the object is
                            // destroyed before the first yield.
                            state = eStateSubtitles.FINISH;
                            continue;
                        }

                    case eStateSubtitles.WAIT_DISPLAY_START:
                        // The check is strictly greater: with a start of 1000, a seek position of
                        // exactly 1000 still waits, and 1001 shows the text.
                        if (Cute.Toolbox.MovieManager.GetSeekPosition() > data.StartPositionTime)
                        {
                            // 指定時間を経過したので、字幕を表示.
                            _labelMovieSubtitles.text = data.Text;
                            state = eStateSubtitles.WAIT_DISPLAY_END;
                            continue;
                        }
                        break;

                    case eStateSubtitles.WAIT_DISPLAY_END:
                        if (Cute.Toolbox.MovieManager.GetSeekPosition() > data.EndPositionTime)
                        {
                            // 指定時間を経過したので、字幕非表示.
                            _labelMovieSubtitles.text = string.Empty;
                            state = eStateSubtitles.READY;
                            // If the next entry's start has already passed, it is picked and shown
                            // on this same frame.
                            index++;
                            continue;
                        }
                        break;

                    case eStateSubtitles.FINISH:
                        break;
                }

                if (state == eStateSubtitles.FINISH)
                {
                    break;
                }

                // Only the waiting states reach this yield, so the seek position is rechecked once
                // per frame.
                yield return null;
            }

            // Finish destroys the game object this component is on.
            Finish();
        }
    }
}
