/*
 * A result phase is an IPhase that also raises OnSetupEnd, a parameterless event that subscribers
 * can hook.
 */
namespace Wizard.Battle.Phase
{
    //====================================================================================================
    // 結果のフェーズを定義するためのインターフェース
    //====================================================================================================
    public interface IResultPhase : IPhase
    {
        event System.Action OnSetupEnd;
    }
}
