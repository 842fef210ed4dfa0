namespace Wizard
{
    // 召喚時 ([戦場で「相手」を][ランダムに]1体まで選んでいる相手兵士)を進化させる。
    // 召喚時 ([戦場にいる味方武者以外のornothingを兵士を選ぶ])を進化する。
    // Evolves when summoned
    public class AISummonEvo : AIFiltersOnlyArgument
    {

        /// <summary>
        /// Parses nothing of its own. The effect is described entirely by the inherited filters.
        /// </summary>
        public AISummonEvo(string text) : base(text)
        {
        }
    }
}
