namespace Wizard.Battle.View
{
    public enum HandCardFrameEffectType
    {
        NONE = 0,        // 光らない
        YELLOW = 1,        // 黄色く光る
        PURPLE = 2,        // 紫色く光る
        LIGHT_BLUE = 3, // 水色く光る
        SELECTABLE = 4, // 選択可能を意味する色で光る
        /// <summary>
        /// Implicitly 5, one past SELECTABLE. NULL is set explicitly, so it stays -1.
        /// </summary>
        MAX,

        NULL = -1,        // nullの代替
    }
}
