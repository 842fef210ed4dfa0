/*
 * Factory contract for battle phases, with one method per phase kind each returning IPhase, except
 * the result phase, which returns IResultPhase and takes whether the player won.
 */
namespace Wizard.Battle.Phase
{
    //====================================================================================================
    // フェーズ作成クラスが持つインターフェース
    //====================================================================================================
    public interface IPhaseCreator
    {
        IPhase CreateFirstPhase();
        IPhase CreateOpeningPhase();
        IPhase CreateMulliganPhase();
        IPhase CreateMainPhase();
        IResultPhase CreateResultPhase(bool winnerIsPlayer);
    }
}
