/*
 * Wraps a scene GameObject for scenario use and caches its position, rotation and scale so that
 * only changed values are written to the transform. The object is compensated for the UI manager
 * root's local scale: its scale is divided by the root scale once at construction, and positions
 * are multiplied by it on every update. Hiding can fade alpha out over a set time. BgData only
 * holds three sprites.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Wizard.ScenarioData
{
    public class _3dObjectData
    {
        readonly ScenarioUI _scenarioUI;
        readonly GameObject _gameObj;
        float _fadeoutTime;
        float _posX;
        float _posY;
        float _posZ;
        float _rotateX;
        float _rotateY;
        float _rotateZ;
        /// <summary>
        /// True after a timed fade-out starts, so the next activation restores full alpha.
        /// </summary>
        bool _isDidFadeout;
        /// <summary>
        /// Scale last applied through SetScale; it starts at 1, so the first change multiplies by
        /// the new value.
        /// </summary>
        float _scale = 1;


        public _3dObjectData(ScenarioUI scenarioUI, string id, GameObject gameObj, float fadeoutTime)
        {
            _scenarioUI = scenarioUI;
            _gameObj = gameObj;
            _fadeoutTime = fadeoutTime;

            var rootScaleOffset = UIManager.GetInstance().UIManagerRoot.transform.localScale;
            // Cancels the root's scale: a root scale of 2 on an axis gives the object 0.5 on that
            // axis.
            _gameObj.transform.localScale = new Vector3(1 / rootScaleOffset.x, 1 / rootScaleOffset.y, 1 / rootScaleOffset.z);
            _gameObj.SetActive(false);
            // Forced so that the origin is written to the transform even though the fields already
            // hold 0.
            SetPos(0, 0, 0, true);
        }

        public void SetActive(bool active)
        {
            if (active) {
                _gameObj.SetActive(true);

                // フェードアウトしていたら、フェードインさせる
                if (_isDidFadeout) {
                    iTween.FadeTo(_gameObj, 1, 0);
                    _isDidFadeout = false;
                }
            } else {
                // フェードアウト時間が指定されている時
                if (_fadeoutTime > 0.0f) {
                    if (_gameObj.GetComponent<TweenColor>() == null) {
                        _gameObj.AddComponent<TweenColor>();
                    }

                    // べレットを透明にする
                    iTween.FadeTo(_gameObj, iTween.Hash("alpha", 0.0f, "time", _fadeoutTime, 
                        "oncomplete", "OnEndFadeoutPrefab", "oncompleteparams", _gameObj, "oncompletetarget", _scenarioUI.GetRootObj()));

                    // The object stays active after this branch. When the fade ends, iTween calls
                    // OnEndFadeoutPrefab on the scenario UI root object with this GameObject.
                    _isDidFadeout = true;
                } else {
                    _gameObj.SetActive(false);
                }
            }
        }

        public void SetVisibility(bool isOn)
        {
            if (_gameObj.GetComponent<TweenColor>() == null) {
                _gameObj.AddComponent<TweenColor>();
            }

            // Sets alpha instantly and leaves the active state and _isDidFadeout unchanged.
            iTween.FadeTo(_gameObj, isOn ? 1 : 0, 0);
        }

        public void SetPos(float? x, float? y, float? z, bool isForce = false)
        {
            var isExecuted = false;

            // A null axis keeps its stored value. With isForce every axis is written, so all three
            // arguments must then be non-null for .Value.
            if (isForce || (x != null && (_posX != x || x == null))) {
                _posX = x.Value;
                isExecuted = true;
            }
            if (isForce || (y != null && (_posY != y || y == null))) {
                _posY = y.Value;
                isExecuted = true;
            }
            if (isForce || (z != null && (_posZ != z || z == null))) {
                _posZ = z.Value;
                isExecuted = true;
            }

            if (isExecuted) {
                var rootScaleOffset = UIManager.GetInstance().UIManagerRoot.transform.localScale;
                // Stored coordinates are multiplied by the root scale: stored (2, 1, 0) under a
                // root scale of 0.5 gives the world position (1, 0.5, 0).
                _gameObj.transform.position = new Vector3(_posX * rootScaleOffset.x, _posY * rootScaleOffset.y, _posZ * rootScaleOffset.z);
            }
        }

        public void SetRotate(float? x, float? y, float? z, bool isForce = false)
        {
            var isExecuted = false;

            if (isForce || (x != null && (_rotateX != x || x == null))) {
                _rotateX = x.Value;
                isExecuted = true;
            }
            if (isForce || (y != null && (_rotateY != y || y == null))) {
                _rotateY = y.Value;
                isExecuted = true;
            }
            if (isForce || (z != null && (_rotateZ != z || z == null))) {
                _rotateZ = z.Value;
                isExecuted = true;
            }

            if (isExecuted) {
                // Rotation is applied as Euler angles in local space and is not adjusted for the
                // root scale.
                _gameObj.transform.localRotation = Quaternion.Euler(new Vector3(_rotateX, _rotateY, _rotateZ));
            }
        }

        public void SetScale(float scale)
        {
            if (_scale == scale) {
                return;
            }

            // Multiplies by the ratio so the root compensation is kept: starting from 0.5 with
            // _scale 1, SetScale(3) gives 1.5, and then SetScale(1.5) gives 0.75.
            _gameObj.transform.localScale *= scale / _scale;
            _scale = scale;
        }
    }

    /// <summary>
    /// The three sprites are set once in the constructor and have private setters.
    /// </summary>
    public class BgData
    {
        public Sprite BackSprite { get; private set; }
        public Sprite FrontSprite { get; private set; }
        public Sprite FilterSprite { get; private set; }


        public BgData(Sprite backSprite, Sprite frontSprite, Sprite filterSprite)
        {
            BackSprite   = backSprite;
            FrontSprite  = frontSprite;
            FilterSprite = filterSprite;
        }
    }
}
