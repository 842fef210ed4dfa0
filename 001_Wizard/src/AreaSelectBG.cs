/*
 * Shows a draggable story-map background made of a grid of texture tiles, a set of alternate tiles
 * that can replace some of them along with a switch effect, and a particle effect placed under the
 * background root. Init must run first because LoadBG starts its asynchronous group load on the
 * stored UI object. LoadBG records every asset path and starts that load; its callback
 * _OnLoadEndBG assigns the textures, instantiates the effects and sets the flags that GetLoadEnd
 * combines. Drag events feed OnDragBG, which sets a velocity that UpdateBGDrag decays each frame
 * and adds to the root position, clamped to a range UpdateMovableRange recomputes only when scale,
 * aspect ratio or parent position change. UnLoadBG releases the recorded group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AreaSelectBG
{
  #region Constants

  private const float BGTEXTURE_WIDTH = 1024f;
  private const float BGTEXTURE_HEIGHT = 1024f;

  private const int BGTEXTURE_NUM_X = 4;
  private const int BGTEXTURE_NUM_Y = 3;

  /// <summary>
  /// Horizontal extents from the root origin: left is 1024 * (4 * 0.5) = 2048, right adds half a
  /// texture more, 2048 + 512 = 2560; vertically both halves are 1024 * (3 * 0.5) = 1536.
  /// UpdateMovableRange scales these by the root's local scale.
  /// </summary>
  private const float BGTEXTURE_WIDTH_HALF_LEFT = BGTEXTURE_WIDTH * (BGTEXTURE_NUM_X * 0.5f);
  private const float BGTEXTURE_WIDTH_HALF_RIGHT = BGTEXTURE_WIDTH * (BGTEXTURE_NUM_X * 0.5f) + BGTEXTURE_WIDTH / 2;

  private const float BGTEXTURE_HEIGHT_HALF_UP = BGTEXTURE_HEIGHT * (BGTEXTURE_NUM_Y * 0.5f);
  private const float BGTEXTURE_HEIGHT_HALF_BOTTOM = BGTEXTURE_HEIGHT * (BGTEXTURE_NUM_Y * 0.5f);

  /// <summary>
  /// Gap in UI units kept between the screen edge and the background edge when UpdateMovableRange
  /// sets the clamp limits.
  /// </summary>
  private const float BGTEXTURE_DRAG_MARGIN = 5f;
  /// <summary>
  /// Applied once per UpdateBGDrag call, so a velocity keeps about 0.875^10 ≈ 0.26 of its size
  /// after ten frames without new drag input.
  /// </summary>
  private const float BGTEXTURE_DRAG_DECELERATION = 0.875f;              //減速度

  private const float BGTEXTURE_DRAGARROW_ANIM_SPEED = 1f;

  /// <summary>
  /// Seconds of continuous dragging before a drag delta passes through at full strength; shorter
  /// drags are scaled down in OnDragBG.
  /// </summary>
  private const float BGDRAG_SEC_MAXSPEED = 0.25f;
  private const float BGDRAG_SEC_RESETUPTOTIME_MAX = 0.5f;                //何秒たったら Sec値 をクリアするか

  private const float RATIO_DEFAULT = 16f / 9f;

  public const int EXTRA_TEXTURE_CHAPTER = 11;

  /// <summary>
  /// Indices of the grid tiles that the alternate tiles replace; _bgTextureExtra[i] pairs with
  /// entry i, so _bgTextureExtra may hold at most as many elements as this array.
  /// </summary>
  private static readonly int[] BG_EXTRA_TEXTURE_INDEX = new int[]{ 1, 2 };

  #endregion

  #region Member Variables

  private AreaSelectUI _areaSelectUI = null;

  [SerializeField]
  private GameObject _BGRoot = null;
  [SerializeField]
  private UITexture[] _BGTexture = null;
  [SerializeField]
  private UITexture[] _bgTextureExtra = null;

  private ParticleSystem _bgEffect = null;
  private AreaSelectEffectControlBase _bgEffectControl = null;

  [SerializeField]
  private GameObject _BGDragCollision = null;

  /// <summary>
  /// Paths queued for the group load and later handed to RemoveAssetGroup; LoadBG appends without
  /// clearing, so only UnLoadBG empties it.
  /// </summary>
  private List<string> _loadedResources = new List<string>();
  /// <summary>
  /// Both load flags start true so GetLoadEnd reports done before any load; LoadBG clears them.
  /// </summary>
  private bool _isLoadEndBGTexture = true;
  private bool _isLoadEndParticle = true;

  private bool _isBGDragEnable = false;
  private Vector2 _BGDragDelta = Vector2.zero;
  private float _BGDragSec = 0f;

  /// <summary>
  /// Countdown restarted by every drag event; when it runs out in UpdateBGDrag, _BGDragSec drops to
  /// zero and the next drag ramps up again.
  /// </summary>
  private float _BGDragSecResetUpToTime = 0f;

  private StorySectionData _sectionData = null;

  /// <summary>
  /// True from LoadBG until the first SetWazawaiExtraTexture call, so the tile swap made by that
  /// first call does not replay the switch effect.
  /// </summary>
  private bool _changeChapterFirstCall = true;

  private GameObject _extraTextureEffect = null;

  private bool _extraBgActive = false;

  /// <summary>
  /// Inputs from the last range calculation, compared in UpdateMovableRange to skip recomputing
  /// when none has changed.
  /// </summary>
  private Vector3 _currentBGScale = Vector3.one;
  private Vector3 _currentParentPos = Vector3.zero;

  private Vector2 _minMovablePos = Vector3.one;
  private Vector2 _maxMovablePos = Vector3.one;

  private float _currentAspectRatio = 0f;

  #endregion

  #region Public Methods
  public GameObject GetBGRoot()
  {
    return _BGRoot;
  }

  public bool GetLoadEnd()
  {
    return _isLoadEndBGTexture && _isLoadEndParticle;
  }

  /// <summary>
  /// _bgEffect exists only after _OnLoadEndBG has run, so this must not be called before the load
  /// finishes.
  /// </summary>
  public void SetActiveBGEffect( bool isActive )
  {
    _bgEffect.gameObject.SetActive( isActive );
    if ( _bgEffectControl != null ) {
      _bgEffectControl.SetActiveBGEffect( isActive );
    }
  }

  public bool IsBGDragEnable()
  {
    return _isBGDragEnable;
  }

  /// <summary>
  /// Drag starts disabled, which also hides the collision object that receives drag input.
  /// </summary>
  public void Init( AreaSelectUI areaSelectUI )
  {
    _areaSelectUI = areaSelectUI;

    UIEventListener eventListener = _BGDragCollision.GetComponent<UIEventListener>();
    if ( null != eventListener ) {
      eventListener.onDrag = OnDragBG;
    }

    SetBGDragEnable( false );
  }

  /// <summary>
  /// Only drops texture references from the grid tiles; the loaded assets stay held until UnLoadBG.
  /// </summary>
  public void Term()
  {
    for ( int i = 0, imax = _BGTexture.Length; i < imax; i++ ) {
      _BGTexture[ i ].mainTexture = null;
    }
  }

  /// <summary>
  /// The same builder is called with isFetch false when queueing the load and true when fetching
  /// the loaded object. For BackGroundId 3 and index 0 the name is "bg_story_03_01".
  /// </summary>
  private string GetBackGroundPath( StorySectionData sectionData, int index, bool isFetch = false )
  {
    return Cute.Toolbox.ResourcesManager.GetAssetTypePath(
      "bg_story_" + sectionData.BackGroundId.ToString( "00" ) + "_" + ( index + 1 ).ToString( "00" ),
      Cute.ResourcesManager.AssetLoadPathType.Background,
      isFetch );
  }

  /// <summary>
  /// Same naming with a trailing "b"; for BackGroundId 3 and index 1 it gives "bg_story_03_02b".
  /// </summary>
  private string GetExtraBackGroundPath( StorySectionData sectionData, int index, bool isFetch = false )
  {
    return Cute.Toolbox.ResourcesManager.GetAssetTypePath(
      "bg_story_" + sectionData.BackGroundId.ToString( "00" ) + "_" + ( index + 1 ).ToString( "00" ) + "b",
      Cute.ResourcesManager.AssetLoadPathType.Background,
      isFetch );
  }

  /// <summary>
  /// The id is not zero-padded here, so BackGroundId 3 gives "scn_map_world_3".
  /// </summary>
  private string GetMapEffectPath( StorySectionData sectionData, bool isFetch = false )
  {
    return Cute.Toolbox.ResourcesManager.GetAssetTypePath(
      "scn_map_world_" + sectionData.BackGroundId.ToString(),
      Cute.ResourcesManager.AssetLoadPathType.Effect2D,
      isFetch );
  }

  const string BG_EXTRA_EFFECT_PATH = "scn_map_change_1";

  /// <summary>
  /// Decides whether the alternate tiles and switch effect are loaded. It is true when the section
  /// reports an extra background, or when section Id is 1 and the selected story class is 8.
  /// </summary>
  private bool IsEnableWazawaiChangeRed( StorySectionData sectionData )
  {
    if ( sectionData.IsExistExtraBackGround() ) {
      return true;
    }

    if ( sectionData.Id == 1 && AreaSelectUI.SelectStoryClassId == 8 ) {
      return true;
    }

    return false;
  }

  public void LoadBG( StorySectionData sectionData )
  {
    _sectionData = sectionData;
    _isLoadEndBGTexture = false;

    for ( int i = 0; i < _BGTexture.Length; i++ )
    {
      _loadedResources.Add( GetBackGroundPath( sectionData, i, isFetch: false ) );
    }

    if ( IsEnableWazawaiChangeRed(sectionData))
    {
      for ( int i = 0; i < _bgTextureExtra.Length; i++ )
      {
        int index = BG_EXTRA_TEXTURE_INDEX[i];
        _loadedResources.Add( GetExtraBackGroundPath( sectionData, index, isFetch: false ) );
      }
      _loadedResources.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( BG_EXTRA_EFFECT_PATH, Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch: false) );
    }

    // Reset to the base look: alternate tiles hidden and the grid tiles they replace shown,
    // matching _extraBgActive false below.
    foreach( UITexture texture in _bgTextureExtra )
    {
      texture.gameObject.SetActive( false );
    }
    foreach ( int index in BG_EXTRA_TEXTURE_INDEX )
    {
      _BGTexture[ index ].gameObject.SetActive( true );
    }
    _extraBgActive = false;
    _changeChapterFirstCall = true;

    _loadedResources.Add( GetMapEffectPath( sectionData, isFetch: false ) );

    // _OnLoadEndBG runs once the whole group, including the map effect path added just above, has
    // loaded.
    _areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources, _OnLoadEndBG, isKeep: true ) );

    _isLoadEndParticle = false;
  }

  public void UnLoadBG()
  {
    Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _loadedResources );
    _loadedResources.Clear();
  }

  private void _OnLoadEndBG()
  {
    string path = string.Empty;
    int i;

    for ( i = 0; i < _BGTexture.Length; i++ )
    {
      path = GetBackGroundPath( _sectionData, i, isFetch: true );
      _BGTexture[ i ].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path) as Texture;
    }

    if ( IsEnableWazawaiChangeRed(_sectionData) )
    {
      int index;
      for ( i = 0; i < _bgTextureExtra.Length; i++ )
      {
        index = BG_EXTRA_TEXTURE_INDEX[i];
        path = GetExtraBackGroundPath( _sectionData, index, isFetch: true );
        _bgTextureExtra[ i ].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path) as Texture;
      }

      path = Cute.Toolbox.ResourcesManager.GetAssetTypePath( BG_EXTRA_EFFECT_PATH, Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch: true );
      // A previous section's switch effect is destroyed before the new one replaces it.
      if ( _extraTextureEffect != null ) {
        GameObject.Destroy( _extraTextureEffect );
      }
      _extraTextureEffect = GameObject.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject(path) ) as GameObject;
      // Kept inactive under the UI until a later SetWazawaiExtraTexture call replays it.
      _extraTextureEffect.transform.parent = _areaSelectUI.transform;
      _extraTextureEffect.SetActive( false );

      GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( _extraTextureEffect );
    }

    path = GetMapEffectPath( _sectionData, isFetch: true );
    if ( _bgEffect != null ) {
      GameObject.Destroy( _bgEffect.gameObject );
    }
    _bgEffect = GameObject.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject(path) as GameObject ).GetComponent<ParticleSystem>();

    // Assigning transform.parent keeps the world transform, so the prefab's local scale is saved
    // and restored after reparenting.
    Vector3 localScale = _bgEffect.transform.localScale;
    _bgEffect.transform.parent = _BGRoot.transform;
    _bgEffect.transform.localScale = localScale;
    _bgEffect.transform.localPosition = Vector3.zero;

    // The particle flag turns true only when this callback runs, which can be after
    // _isLoadEndBGTexture is set below.
    GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( _bgEffect.gameObject,
      () =>
      {
        _isLoadEndParticle = true;
      }
    );

    _bgEffectControl = _bgEffect.gameObject.GetComponent<AreaSelectEffectControlBase>();

    _isLoadEndBGTexture = true;
  }

  public void OnChangeSelectChapter( AreaSelectUI.ChapterData chapterData )
  {
    if ( _bgEffectControl != null ) {
      _bgEffectControl.OnChangeSelectChapter( this, _sectionData, chapterData );
    }
  }

  /// <summary>
  /// isBlue false means the alternate tiles should show. On the first call after LoadBG with isBlue
  /// false, the state changes, tiles swap, no effect plays and the first-call flag clears; a later
  /// call with isBlue true swaps back and replays the effect. A call that asks for the current
  /// state only clears the flag. Any switch after the first needs the effect instance, which
  /// _OnLoadEndBG creates only when IsEnableWazawaiChangeRed was true.
  /// </summary>
  public void SetWazawaiExtraTexture( bool isBlue )
  {
    bool currentActive = !isBlue;
    if ( _extraBgActive == currentActive )
    {
      _changeChapterFirstCall = false;
      return;
    }

    _extraBgActive = currentActive;

    foreach ( UITexture texture in _bgTextureExtra )
    {
      texture.gameObject.SetActive( _extraBgActive );
    }

    foreach ( int index in BG_EXTRA_TEXTURE_INDEX )
    {
      _BGTexture[ index ].gameObject.SetActive( !_extraBgActive );
    }

    if ( !_changeChapterFirstCall )
    {
      // Deactivating then activating restarts the effect from the beginning.
      _extraTextureEffect.SetActive( false );
      _extraTextureEffect.SetActive( true );
    }

    _changeChapterFirstCall = false;
  }

  public void SetupEnd()
  {
    if ( _bgEffectControl != null ) {
      _bgEffectControl.SetupEnd();
    }
  }

  /// <summary>
  /// The velocity is replaced, not accumulated. At 60 fps the first event gets rate 0.0167 / 0.25 ≈
  /// 0.067, so only about 7% of the delta; after 15 consecutive frames the rate reaches 1.
  /// </summary>
  public void OnDragBG( GameObject obj, Vector2 delta )
  {
    _BGDragSecResetUpToTime = BGDRAG_SEC_RESETUPTOTIME_MAX;

    _BGDragSec += Time.deltaTime;
    _BGDragSec = Mathf.Min( _BGDragSec, BGDRAG_SEC_MAXSPEED );

    float rate = Mathf.Clamp( _BGDragSec / BGDRAG_SEC_MAXSPEED, 0f, 1f );
    _BGDragDelta = Vector2.Lerp( Vector2.zero, delta, rate );
  }

  /// <summary>
  /// Called each frame. Decay comes before the move, so a delta of 10 moves the root 8.75 in the
  /// next update.
  /// </summary>
  public void UpdateBGDrag()
  {
    if ( _BGDragSecResetUpToTime > 0f )
    {
      _BGDragSecResetUpToTime -= Time.deltaTime;
      if ( _BGDragSecResetUpToTime < 0f )
      {
        _BGDragSecResetUpToTime = 0f;
        _BGDragSec = 0f;
      }
    }

    if ( Mathf.Approximately( _BGDragDelta.x, 0f ) && Mathf.Approximately( _BGDragDelta.y, 0f ) ) {
      return;
    }

    _BGDragDelta.x *= BGTEXTURE_DRAG_DECELERATION;
    _BGDragDelta.y *= BGTEXTURE_DRAG_DECELERATION;

    Vector3 localPosition = _BGRoot.transform.localPosition;
    localPosition.x += _BGDragDelta.x;
    localPosition.y += _BGDragDelta.y;

    // The limits are refreshed before clamping so that changes in screen size, scale or parent
    // offset take effect immediately.
    UpdateMovableRange();

    localPosition.x = Mathf.Clamp( localPosition.x, _minMovablePos.x, _maxMovablePos.x );
    localPosition.y = Mathf.Clamp( localPosition.y, _minMovablePos.y, _maxMovablePos.y );

    _BGRoot.transform.localPosition = localPosition;
  }

  public void SetBGDragEnable(bool enable)
  {
    _isBGDragEnable = enable;
    _BGDragCollision.SetActive( enable );

    // Clearing the velocity stops any remaining glide when drag is toggled.
    _BGDragDelta = Vector2.zero;
  }

  #endregion

  #region Private Methods

  /// <summary>
  /// Worked example with manualHeight 720 on a 4:3 screen: 4/3 is below 16/9, so the height becomes
  /// 720 * (16/9) / (4/3) = 960 and the width 1280, giving halves of 640 and 480. With scale 1 and
  /// parent at zero, x ranges from -2560 + 640 + 5 = -1915 to 2048 - 640 - 5 = 1403, and y from
  /// -1051 to 1051.
  /// </summary>
  private void UpdateMovableRange()
  {
    // Casting to float before dividing avoids integer division.
    float aspectRatio = ((float)Screen.width / (float)Screen.height);

    Vector3 bgScale = _BGRoot.transform.localScale;
    Vector3 currentParentPos = _BGRoot.transform.parent.transform.localPosition;

    if ( (bgScale == _currentBGScale ) &&
      (aspectRatio == _currentAspectRatio ) &&
      (currentParentPos == _currentParentPos) )
    {
      //前回と情報が変わっていないなら再計算しません。
      return;
    }

    float currentManualHeight = UIManager.GetInstance().UIManagerRoot.manualHeight;
    // On screens narrower than 16:9 the virtual height grows, so the virtual width stays what a
    // 16:9 screen would have.
    if ( RATIO_DEFAULT > aspectRatio ) {
      currentManualHeight *= RATIO_DEFAULT / aspectRatio;
    }

    float currentManualWidth = currentManualHeight * aspectRatio;

    float screenWidth = currentManualWidth * 0.5f;
    float screenHeight = currentManualHeight * 0.5f;

    float bgWidthHarfLeft = BGTEXTURE_WIDTH_HALF_LEFT * bgScale.x;
    float bgWidthHarfRight = BGTEXTURE_WIDTH_HALF_RIGHT * bgScale.x;
    float bgHeightHarfTop = BGTEXTURE_HEIGHT_HALF_UP * bgScale.y;
    float bgHeightHarfBottom = BGTEXTURE_HEIGHT_HALF_BOTTOM * bgScale.y;

    // The parent's offset is subtracted so that the limits apply to the root's local position,
    // which is relative to that parent.
    _minMovablePos.x = -bgWidthHarfRight + screenWidth + BGTEXTURE_DRAG_MARGIN - currentParentPos.x;
    _maxMovablePos.x = bgWidthHarfLeft - screenWidth - BGTEXTURE_DRAG_MARGIN - currentParentPos.x;

    _minMovablePos.y = -bgHeightHarfBottom + screenHeight + BGTEXTURE_DRAG_MARGIN - currentParentPos.y;
    _maxMovablePos.y = bgHeightHarfTop - screenHeight - BGTEXTURE_DRAG_MARGIN - currentParentPos.y;

    _currentAspectRatio = aspectRatio;
    _currentBGScale = bgScale;
    _currentParentPos = currentParentPos;
  }

  #endregion
}
