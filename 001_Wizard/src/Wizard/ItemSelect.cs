/*
 * Implements a drop-down selector row. The button toggles a list whose rows are cloned from
 * _resolutionItem under _table, and clicking a row closes the list, stores the chosen value and
 * shows it in _state, then runs the callbacks chained through AddChangeCallback. Rows take two
 * forms: resolution strings split on '×' into width and height labels, or plain text in a center
 * label, optionally passed through a converter. While the list is open, its panel is raised in
 * depth and a separate collider closes it when pressed. Rows forward drags to the parent scroll
 * view only if SetScrollView ran before they were created.
 */
using MessagePack;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    namespace Dialog
    {
        namespace Setting
        {
            public class ItemSelect : Item
            {
                [SerializeField]
                private UILabel _title;

                [SerializeField]
                private GameObject _state;
                [SerializeField]
                private GameObject _separatorLineObj;
                [SerializeField]
                private UIButton _button;
                [SerializeField]
                private GameObject _list;
                [SerializeField]
                private UITable _table;
                [SerializeField]
                private BoxCollider _listCollider;

                /// <summary>
                /// Multicast delegate built by AddChangeCallback; it runs only after a row is
                /// clicked, never from SetValue or SetResolutionValue.
                /// </summary>
                private EventDelegate.Callback _onClick;

                [SerializeField]
                private GameObject _resolutionItem;

                [SerializeField]
                private UIPanel _panel;

                /// <summary>
                /// Holds the raw "W×H" string after a resolution pick, and the displayed, possibly
                /// converted text after a plain pick.
                /// </summary>
                private string _currentValue;

                /// <summary>
                /// Absolute offset for the list background's bottom anchor: with relative 0 on the
                /// last row, the background ends 10 units below that row's bottom edge.
                /// </summary>
                private const int BOTTOM_PADDING = -10;
                private const int NORMAL_ITEM_SIZE = 188;
                private Color _originalColor;
                /// <summary>
                /// PANEL_DEPTH_CLOSE and PANEL_DEPTH_OPEN are swapped into _panel.depth by
                /// SetListVisible, so the open list draws above panels of lower depth.
                /// </summary>
                private const int PANEL_DEPTH_CLOSE = 30;
                private const int PANEL_DEPTH_OPEN = 50;

                private UIScrollView _parentScrollView;

                /// <summary>
                /// Filled only by SetPossibleValues with the converted texts of non-empty inputs,
                /// so indexes can differ from the caller's list: input ["a", "", "b"] gives ["a",
                /// "b"].
                /// </summary>
                private List<string> _possibleValues;
                public List<string> PossibleValues { get { return _possibleValues; } }

                /// <summary>
                /// Rows created by SetPossibleValues; the next call destroys them before building
                /// new ones.
                /// </summary>
                private List<GameObject> _items;

                void Awake()
                {
                    _button.onClick.Add(new EventDelegate(() =>
                    {
                        SetListVisible(!_list.activeSelf);
                    }));

                    // NGUI calls onPress on both press and release; the handler ignores the flag,
                    // so either one closes the list.
                    UIEventListener.Get(_listCollider.gameObject).onPress = delegate (GameObject g, bool b) { SetListVisible(false); };
                }

                /// <summary>
                /// Each entry must contain '×': "1920×1080" puts "1920" in the width label and
                /// "1080" in the height label, while an entry without '×' splits into one element
                /// and indexing resolution[1] throws.
                /// </summary>
                public void SetPossibleResolutionValues(List<string> possibleValues, bool resizeListSprite = true)
                {
                    for (int i = 0; i < possibleValues.Count; ++i)
                    {
                        GameObject gameObj = NGUITools.AddChild(_table.gameObject, _resolutionItem);
                        string value = possibleValues[i];
                        string[] resolution = value.Split('×');
                        gameObj.transform.Find("width").gameObject.GetComponent<UILabel>().text = resolution[0];
                        gameObj.transform.Find("height").gameObject.GetComponent<UILabel>().text = resolution[1];
                        gameObj.SetActive(true);

                        if (_parentScrollView)
                        {
                            UIDragScrollView dragScrollView = NGUITools.AddMissingComponent<UIDragScrollView>(gameObj);
                            dragScrollView.scrollView = _parentScrollView;
                        }

                        // Anchoring the list background to the last row makes it stretch down to
                        // cover every row.
                        if (resizeListSprite && i == possibleValues.Count - 1)
                        {
                            UISprite listSprite = _list.GetComponent<UISprite>();
                            listSprite.bottomAnchor.target = gameObj.transform;
                            listSprite.bottomAnchor.relative = 0;
                            listSprite.bottomAnchor.absolute = BOTTOM_PADDING;
                        }

                        // Overwritten on every pass, so it ends as the color of the last row's
                        // first child sprite, which SetToGrey later restores.
                        _originalColor = gameObj.GetComponentInChildren<UISprite>().color;

                        // The row's first child sprite serves as a hover highlight, shown only
                        // while the pointer is over the row.
                        UIEventListener.Get(gameObj).onHover = delegate (GameObject g, bool b) { gameObj.GetComponentInChildren<UISprite>().enabled = b; };
                        UIEventListener.Get(gameObj).onClick = delegate (GameObject g)
                        {
                            gameObj.GetComponentInChildren<UISprite>().enabled = false;
                            SetListVisible(false);
                            // value is declared inside the loop, so each closure captures its own
                            // row's string.
                            SetResolutionValue(value);
                            if (_onClick != null)
                            {
                                _onClick();
                            }
                        };
                    }
                }

                public void SetPossibleIdValues(List<string> possibleValues, bool resizeListSprite = true)
                {
                    // Treats each entry as a text id: the text looked up through
                    // Data.SystemText.Get is what is shown, stored in PossibleValues and passed to
                    // SetValue.
                    SetPossibleValues(possibleValues, resizeListSprite, s => Data.SystemText.Get(s));
                }

                public void SetPossibleValues(List<string> possibleValues, bool resizeListSprite = true, System.Func<string, string> textChange = null)
                {
                    if (_possibleValues != null)
                    {
                        _possibleValues.Clear();
                    }
                    else
                    {
                        _possibleValues = new List<string>();
                    }

                    if (_items != null)
                    {
                        foreach (GameObject item in _items)
                        {
                            // Unity's Destroy takes effect at the end of the frame, so the old
                            // rows still sit in the table until then.
                            Destroy(item);
                        }
                        _items.Clear();
                    }
                    else
                    {
                        _items = new List<GameObject>();
                    }

                    for (int i = 0; i < possibleValues.Count; ++i)
                    {
                        if (string.IsNullOrEmpty(possibleValues[i])) continue;

                        GameObject gameObj = NGUITools.AddChild(_table.gameObject, _resolutionItem);
                        _items.Add(gameObj);
                        string value = possibleValues[i];
                        if (textChange != null)
                        {
                            value = textChange(value);
                        }
                        _possibleValues.Add(value);
                        // Plain-text rows hide the width and height labels and use only the center
                        // label, widened to NORMAL_ITEM_SIZE.
                        gameObj.transform.Find("width").gameObject.SetActive(false);
                        gameObj.transform.Find("height").gameObject.SetActive(false);
                        UILabel label = gameObj.transform.Find("center").gameObject.GetComponent<UILabel>();
                        label.width = NORMAL_ITEM_SIZE;
                        label.text = value;
                        gameObj.SetActive(true);

                        if (_parentScrollView)
                        {
                            UIDragScrollView dragScrollView = NGUITools.AddMissingComponent<UIDragScrollView>(gameObj);
                            dragScrollView.scrollView = _parentScrollView;
                        }

                        _originalColor = gameObj.GetComponentInChildren<UISprite>().color;

                        UIEventListener.Get(gameObj).onHover = delegate (GameObject g, bool b) { gameObj.GetComponentInChildren<UISprite>().enabled = b; };
                        UIEventListener.Get(gameObj).onClick = delegate (GameObject g)
                        {
                            gameObj.GetComponentInChildren<UISprite>().enabled = false;
                            SetListVisible(false);
                            SetValue(value);
                            if (_onClick != null)
                            {
                                _onClick();
                            }
                        };
                    }

                    // With no rows created, the anchor stays wherever a previous call left it.
                    if (resizeListSprite && _items.Count > 0)
                    {
                        GameObject gameObj = _items[_items.Count - 1];

                        UISprite listSprite = _list.GetComponent<UISprite>();
                        listSprite.bottomAnchor.target = gameObj.transform;
                        listSprite.bottomAnchor.relative = 0;
                        listSprite.bottomAnchor.absolute = BOTTOM_PADDING;
                    }

                    // repositionNow makes UITable lay out the rows on its next update, and
                    // ResetAndUpdateAnchors refreshes the background's anchor to the new last row.
                    _table.repositionNow = true;
                    UISprite sprite = _list.GetComponent<UISprite>();
                    sprite.ResetAndUpdateAnchors();
                }

                private void SetListVisible(bool b)
                {
                    _list.SetActive(b);
                    // The collider is enabled only while the list is open, so a press on it can
                    // close the list only in that state.
                    _listCollider.enabled = b;

                    _panel.depth = b ? PANEL_DEPTH_OPEN : PANEL_DEPTH_CLOSE;

                    UISprite sprite = _list.GetComponent<UISprite>();
                    sprite.ResetAndUpdateAnchors();
                    sprite.gameObject.SetActive(b);
                }

                public void SetResolutionValue(string value)
                {
                    _currentValue = value;
                    string[] resolution = value.Split('×');
                    _state.transform.Find("width").gameObject.GetComponent<UILabel>().text = resolution[0];
                    _state.transform.Find("height").gameObject.GetComponent<UILabel>().text = resolution[1];
                }

                /// <summary>
                /// Shows value in the center label of _state with width and height hidden, matching
                /// the plain-text row layout.
                /// </summary>
                public void SetValue(string value)
                {
                    _currentValue = value;
                    _state.transform.Find("width").gameObject.SetActive(false);
                    _state.transform.Find("height").gameObject.SetActive(false);
                    UILabel label = _state.transform.Find("center").gameObject.GetComponent<UILabel>();
                    label.width = NORMAL_ITEM_SIZE;
                    label.text = value;
                }
                public string GetValue()
                {
                    return _currentValue;
                }

                public void SetTitleLabel(string title)
                {
                    _title.text = title;
                }

                public override void AddChangeCallback(EventDelegate.Callback callback)
                {
                    // Callbacks are chained with +=, so each registered callback runs on every row
                    // click, in registration order.
                    _onClick += callback;
                }
                public override void SetActive_SeparatorLine(bool isActive)
                {
                    _separatorLineObj.SetActive(isActive);
                }

                public void SetTitleTextLocalPos(Vector3 localPos)
                {
                    _title.transform.localPosition = localPos;
                }

                /// <summary>
                /// Greys or restores the whole row through UIManager, then forces the separator
                /// line back to normal and resets every table sprite, inactive ones included, to
                /// _originalColor, so list rows keep their normal color whatever b is.
                /// </summary>
                public void SetToGrey(bool b)
                {
                    UIManager.SetObjectToGrey(gameObject, b);
                    UIManager.SetObjectToGrey(_separatorLineObj, false);

                    UISprite[] sprites = _table.GetComponentsInChildren<UISprite>(true);
                    foreach (UISprite sprite in sprites)
                    {
                        sprite.color = _originalColor;
                    }
                }

                /// <summary>
                /// The list collider and the button forward drags to view, and view is kept so rows
                /// created afterwards forward drags too.
                /// </summary>
                public void SetScrollView(UIScrollView view)
                {
                    UIDragScrollView listScrollView = NGUITools.AddMissingComponent<UIDragScrollView>(_listCollider.gameObject);
                    listScrollView.scrollView = view;
                    _parentScrollView = view;

                    UIDragScrollView scrollView = NGUITools.AddMissingComponent<UIDragScrollView>(_button.gameObject);
                    scrollView.scrollView = view;
                }
            }
        }
    }
}
