/*
 * Builds the convention selection list. Show clones a hidden template plate for each convention,
 * places each clone under a parent chosen by the list size, and forwards each plate's selection to
 * OnSelect. Once a convention is picked, every plate is faded out together. Hide turns off the
 * scrolling background and the scroll bar.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;


public class ConventionListUI : UIBase
{
    const int SCROLL_CONVENTION_COUNT = 3; // 背景のスクロールをつけるのに必要な大会の数


    [SerializeField]
    ConventionListPlate _conventionItemOriginal;

    [SerializeField]
    UIScrollView _scrollView;

    [SerializeField]
    UIGrid _grid; 

    [SerializeField]
    GameObject _conventionListPlateRoot;

    [SerializeField]
    GameObject _backGround;

    [SerializeField]
    GameObject _layout1;

    [SerializeField]
    GameObject[] _layout2;

    [SerializeField]
    GameObject _scrollBar;


    readonly List<ConventionListPlate> _plateList = new List<ConventionListPlate>();

    /// <summary> 大会選択時に実行される </summary>
    public System.Action<ConventionInfo> OnSelect { get; set; } = null;


    void Awake()
    {
        // The template is only a source for cloning, so it stays hidden; each clone is activated
        // in Show.
        _conventionItemOriginal.gameObject.SetActive( false );
    }


    /// <summary>
    /// 大会リストを描画する
    /// </summary>
    public void Show( ConventionList conventionList )
    {
        var list = conventionList.List;
        var i = 0;
        foreach ( var convention in list )
        {
            var layout = _conventionListPlateRoot;
            // One convention goes into _layout1. Two go into _layout2[0] and _layout2[1] in list
            // order through i, so _layout2 needs at least two entries. Three or more go into the
            // shared root.
            switch ( list.Count )
            {
                case 1:
                    layout = _layout1;
                    break;
                case 2:
                    layout = _layout2[i];
                    break;
                default:
                    break;
            }
            i++;

            var obj = NGUITools.AddChild( layout, _conventionItemOriginal.gameObject );
            obj.SetActive( true );
            var item = obj.GetComponent<ConventionListPlate>();
            item.Initialize( convention );
            item.OnSelect = this.OnSelectConvention;
            _plateList.Add( item );
        }

        // 背景のスクロールをつける場合はつける
        _backGround.SetActive( list.Count > SCROLL_CONVENTION_COUNT );

        // The grid and scroll view are refreshed only after all plates are added, so they lay out
        // and position the new children.
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    void OnSelectConvention( ConventionInfo convention )
    {
        OnSelect.Call( convention );

        foreach ( var plate in _plateList )
        {
            plate.FadeOutHide();
        }
    }

    public void Hide()
    {
        _backGround.SetActive( false );
        _scrollBar.SetActive( false );
    }
}
