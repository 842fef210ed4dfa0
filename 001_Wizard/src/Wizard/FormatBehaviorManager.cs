/*
 * Maps a Format to the IFormatBehavior that holds its deck rules. Each plain format gets one
 * shared instance, while a convention deck list gets a fresh ConventionFormatBehavior wrapped
 * around that instance.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// フォーマットの決まり(IFormatBehavior)を返す。ローテーションはローテーションの決まり、事前リリースは
	/// 事前リリースのカードマスターを使うローテーションの決まり、封印戦はシールドプールの決まり、
	/// それ以外(アンリミテッド、全カードなど)はアンリミテッドの決まりを使う。
	/// </summary>
	public static class FormatBehaviorManager
	{
		private static readonly IFormatBehavior _rotation = new RotationFormatBehavior();
		private static readonly IFormatBehavior _unlimited = new UnlimitedFormatBehavior();
		private static readonly IFormatBehavior _preRotation = new PreRotationFormatBehavior();
		private static readonly IFormatBehavior _sealed = new SealedFormatBehavior();

		public static IFormatBehavior GetDefaultBehaviour(Format format)
		{
			// Anything other than Rotation, PreRotation or Sealed, including Unlimited, gets
			// _unlimited.
			return format == Format.Rotation ? _rotation : format == Format.PreRotation ? _preRotation : format == Format.Sealed ? _sealed : _unlimited;
		}

		/// <summary>デッキのフォーマットの決まり。大会のデッキはそのフォーマットの決まりに従い、大会のデッキとして保存する</summary>
		public static IFormatBehavior Create(Format format, ConventionDeckList conventionDeckList)
		{
			// Without a list the shared instance itself is returned, so callers must not rely on
			// getting a new object.
			return conventionDeckList != null ? new ConventionFormatBehavior(GetDefaultBehaviour(format), conventionDeckList) : GetDefaultBehaviour(format);
		}

		public static string GetFormatName(Format format)
		{
			return GetDefaultBehaviour(format).Name;
		}
	}
}
