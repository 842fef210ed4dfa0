/*
 * When the game manager exists, activates this object and has the effect manager set up its
 * particle shaders, keeping the returned asset group names so OnDestroy can release them; the
 * callback sets isFinished to true.
 */
using static Cute.Toolbox;
using System.Collections.Generic;
using UnityEngine;

public class EffectSetUp : MonoBehaviour
{

    public bool isBattle = false;
    public bool isField = false;
    public bool isFinished;

    /// <summary>
    /// Stays empty when no game manager existed at Start, so OnDestroy then passes an empty list.
    /// </summary>
    private List<string> _loadAssetList = new List<string>();

    void Start()
    {
        if (GameMgr.GetIns() != null)
        {
            this.gameObject.SetActive(true);

            // このインスタンスで使うアセットグループ名を記憶しておく（破棄されるときにアセット参照を外す）.
            _loadAssetList.AddRange(
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( this.gameObject, () => this.isFinished = true, this.isBattle, this.isField ) );
        }
    }

    void OnDestroy()
    {
        ResourcesManager.RemoveAssetGroup( _loadAssetList );
    }
}
