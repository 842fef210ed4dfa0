/*
 * Adds colour to the scaling label refresh. Exec first sets the text colour and effect colour from
 * the two delegates, each given the base, new and max values. It then runs the scale check and
 * text write inherited from RefreshCardParamScale.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class RefreshCardParamScaleColor : RefreshCardParamScale
    {
        public delegate Color FuncGetFrameColor(int baseParam, int newParam, int maxParam);

        public delegate Color FuncGetTextColor(int baseParam, int newParam, int maxParam);

        private readonly int _maxParam;
        private readonly int _baseParam;
        private readonly FuncGetTextColor _funcGetTextColor;
        private readonly FuncGetFrameColor _funcGetFrameColor;

        public RefreshCardParamScaleColor(FuncGetLabel funcGetLabel, int newParam, int maxParam, int baseParam, bool isUpdateForce, FuncGetTextColor funcGetTextColor, FuncGetFrameColor funcGetFrameColor) 
            : base(funcGetLabel, newParam, isUpdateForce)
        {
            this._maxParam = maxParam;
            this._baseParam = baseParam;
            this._funcGetTextColor = funcGetTextColor;
            this._funcGetFrameColor = funcGetFrameColor;
        }

        public override void Exec()
        {
            if (_funcGetLabel() == null)
            {
                return;
            }

            // Colour is recomputed on every Exec, even when the number is unchanged and no scaling
            // happens.
            UpdateColor();

            base.Exec();
        }

        private void UpdateColor()
        {
            UILabel uiLabel = _funcGetLabel();
            uiLabel.color = _funcGetTextColor(_baseParam, _newParam, _maxParam);
            uiLabel.effectColor = _funcGetFrameColor(_baseParam, _newParam, _maxParam);
        }
    }
}
