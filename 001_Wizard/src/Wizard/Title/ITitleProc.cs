/*
 * Contract for a title-screen process: Start begins it. The interface has no completion event, so
 * callers learn that it ended, and whether it was cancelled, by reading IsFinished and IsCanceled.
 */
namespace Wizard.Title
{
    public interface ITitleProc
    {
        //============================================================
        // 終了したかどうか
        //============================================================
        bool IsFinished { get; }


        //============================================================
        // キャンセルしたかどうか
        //============================================================
        bool IsCanceled { get; }


        //============================================================
        // 開始
        //============================================================
        void Start();
    }
}
