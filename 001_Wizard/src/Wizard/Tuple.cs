/*
 * A mutable pair; both fields can be reassigned after construction.
 */
namespace Wizard
{
	/// <summary>
	/// 2つの値の組
	/// </summary>
	public class Tuple<T1, T2>
	{
		public T1 first;
		public T2 second;

		public Tuple(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}
	}
}
