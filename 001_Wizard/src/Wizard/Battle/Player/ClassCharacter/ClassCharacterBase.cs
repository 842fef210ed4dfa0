/*
 * Builds and drives the 3D leader character on the battle board. It is a card-like framed root
 * with a shield, a life icon, a stencil-masked Spine character and hidden message labels.
 * CreateLoadResouceVfx returns a deferred effect that, when run, loads every asset, wires it under
 * a new root in the battle 3D container and stores the pieces in fields that the other methods
 * read. Motion, face, frame and message methods depend on that effect having run, and several of
 * them return quietly when the animator, skeleton or label is still null. Subclasses supply every
 * side-specific value through the abstract members, and voice work is passed to a private
 * LeaderVoiceManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.Battle.Sound;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// クラスキャラクター基底クラス
    /// </summary>
    public abstract class ClassCharacterBase : IClassCharacter
    {
        // 表示倍率
        readonly Vector3 SPINE_DEFAULT_SCALE      = new Vector3(6.4f, 6.4f, 20.48f);
        /// <summary>
        /// Target rotation for IntoFrame. SPINE_DEFAULT_SCALE above is IntoFrame's target scale,
        /// the frame effect's scale and the base of _spineEvolveScale.
        /// </summary>
        readonly Vector3 SPINE_DEFAULT_ROTATION   = Vector3.zero;
        /// <summary>
        /// Local rotation the Spine object tweens to in OutFrame.
        /// </summary>
        readonly Vector3 SPINE_EVOLVE_ROTATION    = new Vector3(-10, 0, -1.5f);
        /// <summary>
        /// Name of the child looked up in the instantiated Spine prefab. Its local position offsets
        /// the OutFrame move target and its local scale feeds _spineEvolveScale, so the prefab must
        /// contain it.
        /// </summary>
        readonly string  ANIMATION_TRANSFORM_NAME = "AnimationTransform";

        /// <summary>
        /// Instantiated Spine prefab. It is null until the load effect finds the skin asset, and
        /// null again after ClearSpineObject.
        /// </summary>
        protected GameObject          _spineObject;
        protected Transform           _animationTransform;
        /// <summary>
        /// World position of the root, taken right after GetPosition has been applied as its local
        /// position.
        /// </summary>
        protected Vector3             _initPosition;
        /// <summary>
        /// Used for skin (face) changes and for the Spine mesh's sorting order.
        /// </summary>
        protected Spine.Unity.SkeletonAnimator _skeletonAnimator;
        /// <summary>
        /// Receives the motion triggers and supplies clip lengths on layer 0.
        /// </summary>
        protected UnityEngine.Animator         _animator;
        /// <summary>
        /// Stencil mask sprite shown over the frame. _maskOutSprite is a much larger mask that is
        /// only active while the character is out of the frame.
        /// </summary>
        protected SpriteRenderer      _maskSprite;
        protected SpriteRenderer      _maskOutSprite;
        /// <summary>
        /// Per-instance material copies, so writing _Stencil does not change the loaded assets.
        /// </summary>
        protected Material            _spineMaterial;
        protected Material            _maskMaterial;

        /// <summary>
        /// Scale the Spine object grows to in OutFrame. It is SPINE_DEFAULT_SCALE times the
        /// absolute AnimationTransform scale, times 1.3; for example, an AnimationTransform scale
        /// of (1,-1,1) gives (8.32, 8.32, 26.624).
        /// </summary>
        protected Vector3 _spineEvolveScale;

        /// <summary>
        /// Added to AnimationTransform's local position to get OutFrame's local move target.
        /// </summary>
        readonly Vector3 OUT_OF_FRAME_POSITION = new Vector3(  3.0f , 2.0f , -6.0f );

        private LeaderVoiceManager _leaderVoiceManager = null;

        /// <summary>
        /// False by default, so PlayMotion, ChangeFace and OutFrame do nothing until
        /// SetAnimationEnable(true) is called.
        /// </summary>
        private bool       _isAnimation     = false;
        /// <summary>
        /// Both labels are created and hidden by the load effect. Only the environment label is
        /// null-checked before use.
        /// </summary>
        private GameObject _emotionLabel    = null;
        private GameObject _enviromentLabel = null;

        protected ClassCharacterBase()
        {
            // Created here rather than in the load effect, so the voice methods do not depend on
            // that effect having run.
            _leaderVoiceManager = new LeaderVoiceManager();
        }

        /// <summary>
        /// Root cloned from the template. It is null until the load effect runs and is left
        /// inactive by it.
        /// </summary>
        public GameObject GameObject { get; protected set; }

        /// <summary>
        /// 生成リソースをローディングする演出を作成する
        /// </summary>
        /// <returns></returns>
        public virtual VfxBase CreateLoadResouceVfx()
        {
            // Nothing is built when this method is called; the whole setup runs when the returned
            // InstantVfx is played, and every field below is assigned only then.
            return InstantVfx.Create( () =>
            {
                // Parameter row for the subclass's character id; it supplies the template path and
                // the class color id used for the encampment texture.
                var master    = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId( GetCharaId() );

                GameObject templateObj = Toolbox.ResourcesManager.LoadObject<GameObject>( Toolbox.ResourcesManager.GetAssetTypePath( master.path , ResourcesManager.AssetLoadPathType.ClassCharaMesh , true ) );
                var loader = new ClassCardCreator( templateObj );

                var classCharaTemplate = loader.LoadRootObject();

                // Fresh root under the battle 3D container. The subclass anchors it in SetUpAnchor
                // and parents its extra UI to it in AttachOtherUI.
                var classCharaRoot = NGUITools.AddChild( BattleMgrBase.GetIns().Battle3DContainer );
                classCharaRoot.name = "ClassCharacterRoot";

                var cloneClassCharaTemplate = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(classCharaTemplate, classCharaRoot);

                SetUpAnchor(classCharaRoot);
                AttachOtherUI(classCharaRoot);

                // The template must have children named ClassObj and Collider; Find returns null
                // otherwise, and the .gameObject access throws.
                GameObject classCharaModelObj = cloneClassCharaTemplate.transform.Find("ClassObj").gameObject;

                // クラスキャラのゲームオブジェクトに当たり判定を持つ子オブジェクトが存在せず、当たり判定を持つゲームオブジェクトをクラスキャラのゲームオブジェクトのコピー先にするため
                GameObject collisionObject = cloneClassCharaTemplate.transform.Find("Collider").gameObject;

                GameObject = cloneClassCharaTemplate;
                // The same side tag goes on the root, the model and the collider, so a hit on any
                // of them can be told apart by side.
                GameObject.tag = GetTagName();
                GameObject.transform.localPosition = GetPosition();
                _initPosition = GameObject.transform.position;
                classCharaModelObj.transform.localScale = Global.CLASS_BATTLE_SCALE;
                classCharaModelObj.tag = GetTagName();
                collisionObject.tag = GetTagName();

                // ---- フレームの作成

                classCharaModelObj.transform.Find("Class").GetComponent<MeshFilter>().sharedMesh     = Toolbox.ResourcesManager.LoadObject<Mesh>( Toolbox.ResourcesManager.GetAssetTypePath( "md_Encampment_Frame" , ResourcesManager.AssetLoadPathType.ClassCharaMesh , true ) );
                // CardTemplate lets the class character carry the same wrap object, collider,
                // frame effect and life label references as a card.
                var cardTemplate = cloneClassCharaTemplate.AddComponent<CardTemplate>();
                cardTemplate.CardWrapObjTemp = classCharaModelObj;
                cardTemplate.Collider = collisionObject.GetComponent<BoxCollider>();

                Transform classFrame = classCharaModelObj.transform.Find("Class").transform;

                // The subclass may turn the back panel; the player version returns the rotation
                // unchanged.
                classFrame.localRotation = ConvertBackPanelRotation( classFrame.localRotation );

                // ---- シールドの作成
                GameObject shield        = classCharaModelObj.transform.Find("Shield").gameObject;
                // The texture is assigned through sharedMaterial, which changes the loaded
                // material itself for every renderer that uses it.
                shield.GetComponent<MeshFilter>().sharedMesh = Toolbox.ResourcesManager.LoadObject<Mesh>( Toolbox.ResourcesManager.GetAssetTypePath( "md_Encampment_Shield" , ResourcesManager.AssetLoadPathType.ClassCharaMesh , true ) );
                shield.GetComponent<MeshRenderer>().sharedMaterial  = Toolbox.ResourcesManager.LoadObject<Material>( Toolbox.ResourcesManager.GetAssetTypePath( "mt_Encampment_Shield" , ResourcesManager.AssetLoadPathType.ClassCharaMaterial , true ));
                shield.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>( Toolbox.ResourcesManager.GetAssetTypePath( "tx_Encampment_Shield" , ResourcesManager.AssetLoadPathType.ClassCharaTexture ,  true ));
                shield.transform.localPosition   = GetShieldPosition();
                shield.transform.localScale      = new Vector3(1.5f, 1.5f, 1.0f);

                GameMgr.GetIns().GetEffectMgr().SetParticleShader( shield );

                // フレームのマテリアル設定
                MeshRenderer frameMeshRenderer = classCharaModelObj.transform.Find("Class").GetComponent<MeshRenderer>();
                // Loaded with "as Material", so a missing asset gives null: the texture step is
                // skipped and null is passed on to SetupClassMaterialToCenterCharacterMesh.
                Material     frameTexMaterial  =  Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( "mt_Encampment_Frame" , ResourcesManager.AssetLoadPathType.ClassCharaMaterial , true ) ) as Material ;
                if ( null != frameTexMaterial )
                {
                    frameTexMaterial.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>( Toolbox.ResourcesManager.GetAssetTypePath( "tx_Encampment_Frame" , ResourcesManager.AssetLoadPathType.ClassCharaFrameTexture , true ));
                }

                var classTexPath = Toolbox.ResourcesManager.GetAssetTypePath( GetTextureName() , ResourcesManager.AssetLoadPathType.ClassCharaMaterial , true );

                var classTex     = Toolbox.ResourcesManager.LoadObject<Material>( classTexPath ) ;
                // The texture name is the class color id as two digits, for example id 3 gives
                // "03" and id 12 gives "12".
                classTex.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>( Toolbox.ResourcesManager.GetAssetTypePath( ( (int)master.ClassColorId ).ToString( "00" ) , ResourcesManager.AssetLoadPathType.ClassCharaEncampment, true ));

                // Combines the class material and the frame material on the frame mesh renderer.
                CardCreatorBase.SetupClassMaterialToCenterCharacterMesh( frameMeshRenderer , classTex , frameTexMaterial );

                shield.SetActive(true);

                // ---- エフェクトの生成

                SBattleLoad sBattleLoad = BattleMgrBase.GetIns().SBattleLoad;

                var normalFrameEffectPath = Toolbox.ResourcesManager.GetAssetTypePath( "cmn_frame_class_1" , ResourcesManager.AssetLoadPathType.Effect2D , true );
                GameObject normalFrameEffectTemplate = Toolbox.ResourcesManager.LoadObject<GameObject>( normalFrameEffectPath );

                // Cloned under the 3D container for shader setup, then reparented to the model and
                // placed in its local space.
                GameObject effectFrame =  GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent( normalFrameEffectTemplate , BattleMgrBase.GetIns().Battle3DContainer );
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( effectFrame, null, true, true );
                effectFrame.transform.parent = classCharaModelObj.transform;
                effectFrame.transform.localPosition = new Vector3( 0, 0.1f, 0.15f );
                effectFrame.transform.localRotation = GetMaskImageRotation();
                effectFrame.transform.localScale = SPINE_DEFAULT_SCALE;

                // Kept inactive and stored on the CardTemplate as FrameEffectNormal.
                effectFrame.SetActive( false );

                cardTemplate.FrameEffectNormal = effectFrame;

                // ライフプールのアイコン
                var clonelifePoolIcon = GameMgr.GetIns().GetPrefabMgr().CloneObjectToParent(sBattleLoad.LifePoolIcon, BattleMgrBase.GetIns().Battle3DContainer);
                // The scale is set before reparenting; assigning transform.parent keeps the world
                // transform, so this 0.5 scale is converted into the shield's space, while
                // localPosition is set afterwards directly in shield space.
                clonelifePoolIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                clonelifePoolIcon.transform.parent = shield.transform;
                clonelifePoolIcon.transform.localPosition = GetLifeIconPosition();

                // 当たり判定の大きさを合わせる
                classCharaModelObj.transform.localScale = new Vector3( 80.0f, 80.0f, 25.0f );
                // The collider gets the same scale as the model, so the hit area matches what is
                // drawn.
                collisionObject.transform.localScale = new Vector3(80.0f, 80.0f, 25.0f);

                CardParameter cardParam = CardMaster.GetInstanceForBattle().GetCardParameterFromId( 0 ); // ステータス表示のため0を指定

                UILabel classLifeLabel = clonelifePoolIcon.transform.Find("LifeLabel").GetComponent<UILabel>();
                cardTemplate.LifeLabelTemp = classLifeLabel;
                // The life label shows card 0's Life value, not a per-player value.
                classLifeLabel.text = cardParam.Life.ToString();

                // Created at scene root, then parented to the model.
                _maskSprite = new GameObject().AddComponent<SpriteRenderer>();
                _maskSprite.sprite = Toolbox.ResourcesManager.LoadObject<Sprite>( Toolbox.ResourcesManager.GetAssetTypePath( "tx_encampment_mask" , ResourcesManager.AssetLoadPathType.ClassCharaTexture , true ) );
                // Instantiated copy, so _Stencil is set per character; both mask sprites share
                // this one copy.
                _maskMaterial = UnityEngine.Object.Instantiate(Toolbox.ResourcesManager.LoadObject<Material>( Toolbox.ResourcesManager.GetAssetTypePath( "mt_encampment_mask" , ResourcesManager.AssetLoadPathType.ClassCharaMaterial , true ) )) as Material;
                // The same GetStencil value is written to the Spine material below, which pairs
                // this mask with this character.
                _maskMaterial.SetInt("_Stencil", GetStencil());
                _maskSprite.material = _maskMaterial;
                _maskSprite.transform.parent = classCharaModelObj.transform;
                _maskSprite.transform.localPosition = GetMaskImagePosition();
                _maskSprite.transform.localScale = Vector3.one * 0.46f;
                _maskSprite.gameObject.layer = 10;
                _maskSprite.sortingOrder = GetMaskSortingOrder();
                _maskSprite.name = "SpineMask";
                _maskSprite.transform.localRotation = GetMaskImageRotation();
                // Larger copy of the mask with the same material, used to keep the character
                // visible beyond the frame while it is out; it starts inactive.
                _maskOutSprite = new GameObject().AddComponent<SpriteRenderer>();
                _maskOutSprite.sprite = Toolbox.ResourcesManager.LoadObject<Sprite>( Toolbox.ResourcesManager.GetAssetTypePath( "tx_encampment_mask_out" , ResourcesManager.AssetLoadPathType.ClassCharaTexture , true ) );
                _maskOutSprite.material = _maskMaterial;
                _maskOutSprite.transform.parent = classCharaModelObj.transform;
                _maskOutSprite.transform.localPosition = GetMaskImagePosition();
                _maskOutSprite.transform.localScale = new Vector3(30.0f, 30.0f, 1.0f);
                _maskOutSprite.gameObject.layer = 10;
                _maskOutSprite.sortingOrder = GetMaskSortingOrder();
                _maskOutSprite.name = "SpineMaskOut";
                _maskOutSprite.gameObject.SetActive(false);

                _spineObject = null;
                // The Spine prefab is looked up by skin id. If it is missing, every Spine field
                // stays null and the motion, face and frame methods skip their Spine work.
                GameObject mesh = Toolbox.ResourcesManager.LoadObject<GameObject>( Toolbox.ResourcesManager.GetAssetTypePath( GetSkinId().ToString() , ResourcesManager.AssetLoadPathType.ClassCharaSpine , true ) );
                if (mesh != null)
                {
                    _spineObject = UnityEngine.Object.Instantiate(mesh) as GameObject;
                    // Used below without a null check, so the prefab must have an
                    // AnimationTransform child.
                    _animationTransform = _spineObject.transform.Find(ANIMATION_TRANSFORM_NAME);
                    Transform spineTransform = _spineObject.transform;
                    spineTransform.parent = classCharaModelObj.transform;
                    spineTransform.localPosition = GetSpinePosition();
                    spineTransform.localScale = ConvertSpineScale(spineTransform.localScale);
                    _skeletonAnimator = spineTransform.GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
                    _skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = GetSpineSortingOrder();

                    _animator = spineTransform.GetComponentInChildren<UnityEngine.Animator>();
                    _animator.speed = 1.0f; // 再生スピードを強制で変えることによって、たまに姿勢がずれる現象を防ぐ
                    // Material copy so the stencil value does not leak into the shared Spine
                    // material.
                    _spineMaterial = UnityEngine.Object.Instantiate(_skeletonAnimator.GetComponent<MeshRenderer>().material) as Material;
                    _spineMaterial.SetInt("_Stencil", GetStencil());
                    _skeletonAnimator.GetComponent<MeshRenderer>().material = _spineMaterial;

                    // Mathf.Abs keeps the target positive when AnimationTransform is mirrored with
                    // a negative scale.
                    _spineEvolveScale = new Vector3(SPINE_DEFAULT_SCALE.x * Mathf.Abs(_animationTransform.localScale.x),
                                                    SPINE_DEFAULT_SCALE.y * Mathf.Abs(_animationTransform.localScale.y),
                                                    SPINE_DEFAULT_SCALE.z * Mathf.Abs(_animationTransform.localScale.z)) * 1.3f;
                }

                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EmotionMessage");
                // Emotion message under the battle UI container; the subclass sets its panel
                // depth, and it starts hidden.
                _emotionLabel = NGUITools.AddChild(BattleMgrBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EmotionMessage"));
                _emotionLabel.transform.Find("Scale").GetComponent<UIPanel>().depth = GetEmoteLabelDepth();
                _emotionLabel.SetActive(false);

                // 環境メッセージ
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/EnvironmentMessage");
                // Environment message from the same kind of setup, but with no depth override; it
                // also starts hidden.
                _enviromentLabel = NGUITools.AddChild(BattleMgrBase.GetIns().BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/EnvironmentMessage"));
                _enviromentLabel.SetActive(false);

                // The whole root is left inactive; no method in this class activates it.
                GameObject.SetActive(false);
            } );
        }

        /// <summary>
        /// スパインの削除
        /// </summary>
        public void ClearSpineObject()
        {
            // Only the Spine object is destroyed; the root, mask sprites and labels remain.
            // Nulling the fields makes PlayMotion, ChangeFace and SetAnimationEnable return early
            // afterwards.
            if (_spineObject != null)
            {
                UnityEngine.Object.Destroy(_spineObject);
            }
            _spineObject = null;
            _skeletonAnimator = null;
            _animator = null;
            _spineMaterial = null;
            _maskMaterial = null;
        }

        /// <summary>
        /// スパインモーションの再生
        /// </summary>
        public void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
            // 復帰中の場合はモーション再生しない
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                // Motions are skipped while the battle is recovering.
                return;
            }

            if (!_isAnimation)
            {
                // モーション再生が無効化されている場合
                return;
            }

            if (_animator == null)
            {
                // ゲームオブジェクトが完全に削除されていた場合
                return;
            }

            // The trigger name is the enum name, so the animator controller needs a trigger of
            // that exact name.
            _animator.SetTrigger(motionType.ToString());
            // Run through BattleCoroutine because this class is not a MonoBehaviour and cannot
            // start coroutines itself. Each call starts its own wait.
            BattleCoroutine.GetInstance().StartCoroutine(WaitMotionEnd());
        }

        /// <summary>
        /// モーションが再生し切るのを待つ（そのままだと、切り替わり遷移中の瞬間でモーションの切り替わりが発生してしまう）
        /// </summary>
        /// <returns></returns>
        IEnumerator WaitMotionEnd()
        {
            // Waits one frame so the trigger has been taken and layer 0 reports the new state.
            yield return null;
            var waitTime = 0.0f;
            // Idle waits half its clip, other motions the whole clip. For example, a 2.0 s clip at
            // 60 fps waits 1.0 − 0.033 ≈ 0.967 s for idle, or 2.0 − 0.033 ≈ 1.967 s otherwise.
            if ( GetCurrentClipIsName( ClassCharaPrm.MotionType.idle ) )
            {
                var animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                waitTime = animatorStateInfo.length * 0.5f;
            }
            else
            {
                waitTime = _animator.GetCurrentAnimatorStateInfo(0).length;
            }

            // いったんdeltaTimeを引く
            waitTime -= Time.deltaTime * 2;
            yield return new WaitForSeconds(waitTime);
            // After the motion, the face goes back to skin_01, subject to ChangeFace's own checks.
            ChangeFace(ClassCharaPrm.FaceType.skin_01);
        }

        /// <summary>
        /// 表情の切り替え
        /// </summary>
        public void ChangeFace(ClassCharaPrm.FaceType faceType)
        {
            // Unlike PlayMotion, this also handles a missing BattleMgrBase.
            if (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery)
            {
                // 復帰中の場合は表情の切り替えをしない
                return;
            }

            if (!_isAnimation)
            {
                // モーション再生が無効化されている場合
                return;
            }

            if (_skeletonAnimator == null)
            {
                // ゲームオブジェクトが完全に削除されていた場合
                return;
            }

            // The skin change itself is deferred one frame in WaitChangeFace.
            BattleCoroutine.GetInstance().StartCoroutine(WaitChangeFace(faceType));
        }

        /// <summary>
        /// シーン移動用の一瞬再生と、再生と再生が被る瞬間が存在しており、
        /// それの対応
        /// </summary>
        /// <param name="faceType"></param>
        /// <returns></returns>
        IEnumerator WaitChangeFace(ClassCharaPrm.FaceType faceType)
        {
            yield return null;
            var faceStr = faceType.ToString();
            // A face name with no matching skin leaves the current skin unchanged.
            if ( _skeletonAnimator.skeleton.data.skins.Any(a => a.name == faceStr ) )
            {
                // 表情が存在する場合
                _skeletonAnimator.skeleton.SetSkin(faceStr);
            }
        }

        /// <summary>
        /// モーションを再生を許可する
        /// </summary>
        public void SetAnimationEnable(bool enable)
        {
            // The flag is stored even when no animator exists yet, so it also governs a character
            // that is loaded later.
            _isAnimation = enable;

            if (_animator == null)
            {
                return;
            }

            // デフォルトのポーズに戻す
            _animator.gameObject.SetActive(false);
            _animator.gameObject.SetActive(true);

            if (_isAnimation)
            {
                // When enabled, only the animator is turned back on; the face is not touched.
                _animator.enabled = true;
            }
            else
            {
                // 再生オフ時
                _animator.enabled = false;
                // When disabled, the face is set at once to skin_01, without the one-frame wait
                // and the recovery check of ChangeFace, and the skeleton is updated immediately.
                var faceStr = ClassCharaPrm.FaceType.skin_01.ToString();
                if (_skeletonAnimator.skeleton.data.skins.Any(a => a.name == faceStr))
                {
                    // 表情が存在する場合
                    _skeletonAnimator.skeleton.SetSkin(faceStr);
                }
                _skeletonAnimator.skeleton.Update(Time.deltaTime);
            }
        }

        public VfxBase CreateLoadVoiceResource(string voiceId)
        {
            // Records the step in OpeningVfx.OpenningLogStep before passing on to the voice
            // manager.
            OpeningVfx.OpenningLogStep = "CreateLoadVoiceResource " + voiceId;
            return _leaderVoiceManager.CreateLoadResouceVfx(voiceId);
        }

        public VfxBase PlayVoice(string voiceId, bool forcePlay = false)
        {
            OpeningVfx.OpenningLogStep = "PlayVoice " + voiceId;
            // forcePlay is passed on unchanged; the returned effect comes from the voice manager.
            return _leaderVoiceManager.CreatePlayVfx(voiceId, forcePlay);
        }

        public VfxBase ShowVoiceMessage(string text)
        {
            // The label must already exist, so the load effect has to have run before this effect
            // plays.
            return InstantVfx.Create( () =>
            {
                if (GameMgr.GetIns().IsWatchBattle)
                {
                    _emotionLabel.SetLayer(LayerMask.NameToLayer("FrontUI"), true);   // 他人視点ではオブジェクトの子もレイヤー変更（UIAnchorで必要）
                }
                else
                {
                    _emotionLabel.layer = LayerMask.NameToLayer("FrontUI");           // 部品側でレイヤー設定の対応ができてないのでその対応する箇所まではここのまま
                }

                _emotionLabel.SetActive(true);
                _emotionLabel.transform.Find("Scale/MessageLabel").GetComponent<UILabel>().text = text;
                // Position comes from the subclass's MessagePosition, evaluated when the effect
                // plays.
                _emotionLabel.transform.position = MessagePosition;
            } );
        }

        public VfxBase HideVoiceMessage()
        {
            return InstantVfx.Create( () =>
            {
                _emotionLabel.SetActive(false);
            } );
        }

        /// <summary>
        /// 環境メッセージ表示
        /// </summary>
        public VfxBase ShowEnviromentMessage(string text)
        {
            return InstantVfx.Create( () =>
            {
                // Does nothing if the load effect has not yet created the label.
                if (_enviromentLabel != null)
                {
                    _enviromentLabel.layer = LayerMask.NameToLayer("FrontUI");
                    _enviromentLabel.SetActive(true);
                    _enviromentLabel.transform.Find("Scale/MessageLabel").GetComponent<UILabel>().text = text;
                    _enviromentLabel.transform.position = MessagePosition;
                }
            } );
        }

        /// <summary>
        /// 環境メッセージを隠す
        /// </summary>
        public VfxBase HideEnviromentMessage()
        {
            return InstantVfx.Create( () =>
            {
                if (_enviromentLabel != null)
                {
                    _enviromentLabel.SetActive(false);
                }
            } );
        }

        /// <summary>
        /// モーション再生を許可しない設定であればなにもしない
        /// </summary>
        public void OutFrame()
        {
            if (!_isAnimation)
            {
                return;
            }

            // モーション再生可能な設定
            _maskOutSprite.gameObject.SetActive(true);
            if (_skeletonAnimator != null)
            {
                _skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = 1000;
                _maskOutSprite.sortingOrder = 1000;
            }

            if (_spineObject != null)
            {
                // Local target is OUT_OF_FRAME_POSITION plus AnimationTransform's local position;
                // an AnimationTransform at (0, 0.5, 0) gives (3, 2.5, -6). All three tweens last
                // 0.3 s.
                iTween.MoveTo(_spineObject, iTween.Hash("position", OUT_OF_FRAME_POSITION + _animationTransform.localPosition, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                iTween.ScaleTo(_spineObject, iTween.Hash("scale", _spineEvolveScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo));
                iTween.RotateTo(_spineObject, iTween.Hash("rotation", SPINE_EVOLVE_ROTATION, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            }
        }

        /// <summary>
        /// フレーム内に戻す
        /// </summary>
        public void IntoFrame()
        {
            // No _isAnimation check here, unlike OutFrame, so the return tween runs even when
            // motions are disabled.
            BattleCoroutine.GetInstance().StartCoroutine(WaitReturnFrame());
        }

        IEnumerator WaitReturnFrame()
        {
            if (_spineObject != null)
            {
                // Tweens back to the subclass's Spine position and the default scale and rotation
                // over 0.3 s.
                iTween.MoveTo(_spineObject, iTween.Hash("position", GetSpinePosition(), "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
                iTween.ScaleTo(_spineObject, iTween.Hash("scale", SPINE_DEFAULT_SCALE, "time", 0.3f, "easetype", iTween.EaseType.easeInExpo));
                iTween.RotateTo(_spineObject, iTween.Hash("rotation", SPINE_DEFAULT_ROTATION, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
            }

            // Waits out the same 0.3 s before restoring sort orders and hiding the mask-out
            // sprite, so the character stays on top while it returns.
            yield return new WaitForSeconds(0.3f);
            if (_skeletonAnimator != null)
            {
                _skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = GetSpineSortingOrder();
                _maskOutSprite.sortingOrder = GetMaskSortingOrder();
            }
            _maskOutSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// 現在再生中のアニメーションの時間を取得
        /// </summary>
        /// <returns></returns>
        public float GetCurrentClipTime()
        {
            if ( null == _animator )
            {
                return 0.0f;
            }
            // Full length of the current state on layer 0, not the time left in it.
            return _animator.GetCurrentAnimatorStateInfo(0).length;
        }

        public bool GetCurrentClipIsName( ClassCharaPrm.MotionType motionType )
        {
            if ( null == _animator )
            {
                return false;
            }
            // Only layer 0 is checked.
            return _animator.GetCurrentAnimatorStateInfo(0).IsName( motionType.ToString() );  // enum Motion と同名指定
        }

        /// <summary>
        /// Side-specific hooks, all called from the load effect, except MessagePosition, which is
        /// read when a message is shown. GetSpinePosition, GetSpineSortingOrder and
        /// GetMaskSortingOrder are also read again by IntoFrame.
        /// </summary>
        protected abstract Vector3 MessagePosition { get; }
        protected abstract string GetTagName();
        protected abstract Quaternion ConvertBackPanelRotation(Quaternion originalRotation);
        protected abstract Vector3 GetPosition();
        protected abstract void SetUpAnchor(GameObject o);
        protected abstract void AttachOtherUI(GameObject o);
        protected abstract Vector3 GetSpinePosition();
        protected abstract Vector3 GetMaskImagePosition();
        protected abstract Vector3 GetShieldPosition();
        protected abstract Vector3 GetLifeIconPosition();
        protected abstract string GetTextureName();
        protected abstract Quaternion GetMaskImageRotation();
        protected abstract Vector3 ConvertSpineScale(Vector3 originalScale);
        protected abstract int GetSpineSortingOrder();
        protected abstract int GetMaskSortingOrder();
        protected abstract int GetEmoteLabelDepth();
        protected abstract int GetCharaId();
        protected abstract int GetSkinId();
        /// <summary>
        /// One value written to both the mask and the Spine material's _Stencil.
        /// </summary>
        protected abstract int GetStencil();
    }
}
