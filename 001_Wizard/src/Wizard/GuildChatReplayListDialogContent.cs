/*
 * Acts as one plate of the replay list: it shows a replay's details in a child view and wires the
 * plate's send button to the callback it is given.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class GuildChatReplayListDialogContent : MonoBehaviour
    {
        [SerializeField] private ReplayContentView _prefabReplayInfoView;
        [SerializeField] private GameObject _rootReplayInfoView;
        [SerializeField] private UIButton _btnReplaySend;

        private ReplayContentView _replayInfoView;


        public void SetData(ReplayInfoItem replayInfoItem, System.Action onClickReplaySend)
        {
            // The child view is created on the first call only, so repeated SetData calls on one
            // plate reuse a single view instead of stacking new ones.
            if (_replayInfoView == null)
            {
                _replayInfoView = NGUITools.AddChild(_rootReplayInfoView, _prefabReplayInfoView.gameObject)
                    .GetComponent<ReplayContentView>();
            }

            // レプレイの情報をセット
            _replayInfoView.SetData(replayInfoItem);

            // Clearing first keeps only the latest callback, so a reused plate never sends an
            // earlier replay.
            _btnReplaySend.onClick.Clear();
            _btnReplaySend.onClick.Add(new EventDelegate(() =>
            {
                onClickReplaySend.Call();
            }));
        }
    }
}
