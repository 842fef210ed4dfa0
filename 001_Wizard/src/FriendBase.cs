/*
 * Fills a scroll view with one item per friend in the friend data, labels each item with its
 * viewer id, and wires its button to close the parent dialog; the scroll position is reset 0.2 s
 * later.
 */
using UnityEngine;


public class FriendBase : MonoBehaviour
{
    [SerializeField] NguiObjs ListItemObjs;

    [SerializeField] UIScrollView FriendScrollView;

    DialogBase ParentDialog;

    public void CreateFriendList(DialogBase parent) {
        ParentDialog = parent;
        for (int i = 0; i < Wizard.Data.FriendInfo.data.friendList.Count; i++) {
            NguiObjs item = null;
            // The first friend reuses the serialized template item, and every later friend gets a
            // clone added under the scroll view.
            if (i == 0)
            {
                item = ListItemObjs.GetComponent<NguiObjs>();
            }
            else
            {
                item = NGUITools.AddChild(FriendScrollView.gameObject, ListItemObjs.gameObject).GetComponent<NguiObjs>();
            }
            int ViewerId = Wizard.Data.FriendInfo.data.friendList[i].viewerId;
            item.labels[0].text = ViewerId.ToString();
            item.buttons[0].onClick.Clear();
            // The lambda captures the ViewerId declared inside the loop body, so each button keeps
            // its own id.
            item.buttons[0].onClick.Add(new EventDelegate(() => {
                InviteFriend(ViewerId);
            }));
        }
        Invoke("ResetPositionDelay", 0.2f);
    }

    void ResetPositionDelay()
    {
        FriendScrollView.ResetPosition();
    }

    void InviteFriend(int viewer_id) {
        ParentDialog.CloseWithoutSelect();
    }
}
