/// <summary>
/// On Start, registers the click and/or press handlers chosen by m_onClick and m_onPress through
/// UIEventListener on this GameObject, and registers nothing when m_scene is unset. Both handlers
/// call m_scene.ChangeState with the m_stateTable entry at m_openIdx truncated toward zero (1.7
/// selects index 1) and two false flags. The press handler ignores its bool, so it acts on every
/// press callback whatever the state.
/// </summary>
public class MecanimChangeState : UnityEngine.MonoBehaviour
{
    //どの画面を
    [UnityEngine.SerializeField]
    MecanimSceneBase m_scene;

    //演出と画面を
    [UnityEngine.SerializeField]
    MecanimStateBase[] m_stateTable;

    //どの画面を開くか
    [UnityEngine.SerializeField]
    float m_openIdx = 0;

    //イベントチェック
    [UnityEngine.SerializeField]
    bool m_onPress = false;

    [UnityEngine.SerializeField]
    bool m_onClick = true;

    // Use this for initialization
    void Start()
    {
        if (!m_scene)
        {
            print("MecanimSceneBaseをセットしてください");
            return;
        }

        //OnClick
        if (m_onClick) UIEventListener.Get(gameObject).onClick += OnClickFunc;
        //OnPress
        if (m_onPress) UIEventListener.Get(gameObject).onPress += OnPressFunc;
    }

    //クリックイベント
    void OnClickFunc(UnityEngine.GameObject g)
    {
        m_scene.ChangeState(m_stateTable[(int)m_openIdx], false, false);
    }

    //プレスイベント
    void OnPressFunc(UnityEngine.GameObject g, bool state)
    {
        m_scene.ChangeState(m_stateTable[(int)m_openIdx], false, false);
    }
}
