/*
 * Keeps a snapshot of a UILabel's color, gradient and effect settings so they can be changed and
 * later put back. SaveParam creates or overwrites the entry for a label, RestoreParam writes the
 * snapshot back to the label and can drop it afterwards, and DeleteSavedParam drops it directly.
 * All three share one static dictionary keyed by the label instance.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// UILabelの各種パラメータ一時保存用.
    /// </summary>
    public static class UILabelTemporarySaved
    {
        /// <summary>
        /// UILabelの各種パラメータ.
        /// </summary>
        private class Param
        {
            public Color Color { get; set; }
            public bool ApplyGradient { get; set; }
            public Color GradientTop { get; set; }
            public Color GradientBottom { get; set; }
            public UILabel.Effect EffectStyle { get; set; }
            public Color EffectColor { get; set; }
        }

        /// <summary>
        /// 一時保存データ.
        /// </summary>
        private static System.Collections.Generic.Dictionary<UILabel, Param> _savedParamDic;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        static UILabelTemporarySaved()
        {
            _savedParamDic = new System.Collections.Generic.Dictionary<UILabel, Param>();
        }

        /// <summary>
        /// 指定したUIlabelのパラメータを一時保存する.
        /// </summary>
        /// <param name="label">ラベル.</param>
        public static void SaveParam( UILabel label )
        {
            Param saveParam;

            // Saving the same label again reuses its existing Param, so the later call overwrites
            // the earlier snapshot.
            if( !_savedParamDic.TryGetValue( label, out saveParam ) )
            {
                // 無かったら新規作成.
                saveParam = new Param();

                _savedParamDic.Add( label, saveParam );
            }

            // 値を保存.
            saveParam.Color           = label.color;
            saveParam.ApplyGradient   = label.applyGradient;
            saveParam.GradientTop     = label.gradientTop;
            saveParam.GradientBottom  = label.gradientBottom;
            saveParam.EffectStyle     = label.effectStyle;
            saveParam.EffectColor     = label.effectColor;
        }

        /// <summary>
        /// 指定したUIlabelの一時保存したパラメータを復元する.
        /// </summary>
        /// <param name="label">ラベル.</param>
        /// <param name="isDeleteSavedParam">保存したパラメータを削除するか？.</param>
        public static bool RestoreParam( UILabel label, bool isDeleteSavedParam )
        {
            Param saveParam;

            // Returns false and leaves the label unchanged when nothing is saved for it, including
            // after a delete.
            if( !_savedParamDic.TryGetValue( label, out saveParam ) )
            {
                // 無かったら何もせず終了.
                return false;
            }

            // 値を復元.
            label.color           = saveParam.Color;
            label.applyGradient   = saveParam.ApplyGradient;
            label.gradientTop     = saveParam.GradientTop;
            label.gradientBottom  = saveParam.GradientBottom;
            label.effectStyle     = saveParam.EffectStyle;
            label.effectColor     = saveParam.EffectColor;

            // With false, the snapshot stays, so the same values can be restored again later.
            if( isDeleteSavedParam )
            {
                DeleteSavedParam( label );
            }

            return true;
        }

        /// <summary>
        /// 指定したUIlabelの一時保存パラメータを削除する.
        /// </summary>
        /// <param name="label">ラベル.</param>
        public static void DeleteSavedParam( UILabel label )
        {
            // Removing a label that has no entry does nothing.
            _savedParamDic.Remove( label );
        }
    }

}
