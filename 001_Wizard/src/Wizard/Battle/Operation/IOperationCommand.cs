/*
 * Commands implementing this act on the BattleMgrBase passed to Operation.
 */
namespace Wizard.Battle.Operation
{
    public interface IOperationCommand
    {
        void Operation(BattleMgrBase battleMgr);
    }
}
