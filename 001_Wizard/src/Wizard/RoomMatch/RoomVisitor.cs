using UnityEngine;
using Wizard.RoomMatch;


namespace Wizard.RoomMatch
{
	/// <summary>
	/// プレイヤー情報は一旦実装
	/// </summary>
	public class RoomVisitor : Player
	{
		/// オーナーか
		public override bool IsOwner { get{return false;} }

		/// デッキ
		public override DeckData Deck { get{return null;} }

		// Fatal Errorを防ぐ為に定義しておく
		public override void CreateRoom(){}
		/// <summary>
		/// These are empty on purpose so that calls on a visitor have no effect and do not fail.
		/// </summary>
		public override void CloseRoom(){}

	}
}
