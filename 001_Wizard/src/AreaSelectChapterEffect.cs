/*
 * Loads the particle effects named by a list of chapters, keeping one instance per distinct path
 * inactive under a given parent, then plays one at a time at a requested position. LoadEffect
 * registers the paths, starts an asynchronous group load on the UI object given to Init, and in
 * its callback instantiates the effects and applies a UI shader, marking the load done when the
 * shader callback runs. Term destroys the instances, while UnLoadEffect separately releases the
 * held assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaSelectChapterEffect
{
  /// <summary>
  /// Local scale applied to every instantiated effect.
  /// </summary>
  private static readonly Vector3 EFFECT_SCALE = new Vector3( 320f, 320f, 320f );

  private AreaSelectUI _areaSelectUI = null;

  private Transform _effectParent = null;

  //使用するエフェクトリスト
  private List<string> _loadedResources = new List<string>();
  private bool _isLoadEnd = true;

  /// <summary>
  /// Maps an effect path to its instance; a null value means the path is registered but not yet
  /// instantiated, or that its asset failed to load.
  /// </summary>
  private Dictionary<string,ParticleSystem> _effectList = new Dictionary<string,ParticleSystem>();

  //再生中のエフェクト
  private string _playingEffect = string.Empty;

  public bool GetLoadEnd()
  {
    return _isLoadEnd;
  }

  public void Init( AreaSelectUI areaselectUI, Transform effectParent )
  {
    _areaSelectUI = areaselectUI;
    _effectParent = effectParent;

    _playingEffect = string.Empty;
  }

  /// <summary>
  /// Destroys only the instances; the loaded asset group stays held until UnLoadEffect.
  /// </summary>
  public void Term()
  {
    foreach ( KeyValuePair<string, ParticleSystem> effect in _effectList )
    {
      ParticleSystem particle = effect.Value;
      if ( null == particle )
      {
        continue;
      }

      GameObject.Destroy( particle.gameObject );
    }

    _effectList.Clear();

    _playingEffect = string.Empty;
  }

  public void LoadEffect( List<AreaSelectUI.ChapterData> chapterDataList )
  {
    _isLoadEnd = false;
    string path = string.Empty;
    
    //リストアップして先にロード
    for ( int i = 0, max = chapterDataList.Count; i < max; ++i )
    {
      path = chapterDataList[ i ].ChapterEffectPath;
      //エフェクトがないチャプター
      if ( string.IsNullOrEmpty( path ) ) {
        continue;
      }

      // Skipping known paths means chapters sharing an effect, or paths from an earlier call, are
      // loaded and instantiated only once.
      if ( _effectList.ContainsKey( path ) ) {
        continue;
      }

      _effectList.Add( path, null );

      _loadedResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D ) );
    }

    _areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources, () =>
      {
        List<GameObject> effectsList = new List<GameObject>( _effectList.Count );
        for ( int i = 0, max = chapterDataList.Count; i < max; ++i )
        {
          path = chapterDataList[ i ].ChapterEffectPath;
          //エフェクトがないチャプター
          if ( string.IsNullOrEmpty( path ) ) {
            continue;
          }

          // Entries already holding an instance are left as they are, so repeated paths do not
          // create a second copy.
          if ( null != _effectList[ path ] ) {
            continue;
          }

          GameObject effect = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true )) as GameObject;
          // A path whose asset did not load keeps a null entry, which PlayEffect and StopEffect
          // then ignore.
          if ( null == effect ) {
            continue;
          }

          _effectList[ path ] = GameObject.Instantiate( effect ).GetComponent<ParticleSystem>();

          _effectList[ path ].transform.parent = _effectParent;
          _effectList[ path ].transform.localPosition = Vector3.zero;
          _effectList[ path ].transform.localScale = EFFECT_SCALE;

          _effectList[ path ].gameObject.SetActive( false );
          
          effectsList.Add( _effectList[ path ].gameObject );
        }

        //保持リストに追加
        _loadedResources.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( effectsList,
          () =>
          {
            _isLoadEnd = true;
          }
        ) );
      },isKeep:true ) );
  }

  public void UnLoadEffect()
  {
    Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _loadedResources );
    _loadedResources.Clear();
  }

  /// <summary>
  /// The effect already playing is not stopped here; calling again with the same path does nothing,
  /// and unknown or not-yet-loaded paths are ignored.
  /// </summary>
  public void PlayEffect( string path, Vector3 pos )
  {
    if ( string.IsNullOrEmpty( path ) )
    {
      return;
    }

    if ( _playingEffect == path ) {
      return;
    }

    if ( !_effectList.ContainsKey( path ) ) {
      return;
    }

    if ( null == _effectList[ path ] ) {
      return;
    }

    _effectList[ path ].gameObject.SetActive( true );
    _effectList[ path ].Play();
    _effectList[ path ].transform.localPosition = pos;
    _playingEffect = path;
  }

  /// <summary>
  /// The stopped object stays active. When nothing is playing the key is empty, which is never
  /// registered, so the method returns early.
  /// </summary>
  public void StopEffect()
  {
    if ( !_effectList.ContainsKey( _playingEffect ) )
    {
      return;
    }

    if ( null == _effectList[ _playingEffect ] ) {
      return;
    }

    _effectList[ _playingEffect ].Stop();
    _playingEffect = string.Empty;
  }

  public string GetPlayingEffect()
  {
    return _playingEffect;
  }
}
