/// <summary>
/// バトル結果の演出を動かすエージェントを持つ。バトルの種類ごとに実装する。
/// </summary>
public interface IResultAnimationHandler
{
	/// <summary>
	/// Callers can only read the agent, and each implementation supplies it.
	/// </summary>
	ResultAnimationAgent m_resultAnimationAgent { get; }
	void Destroy();
}
