/// <summary>
/// The names of the network battle protocol: the URI of each message and the keys of its data.
/// </summary>
public static class NetworkBattleDefine
{
	public enum NetworkBattleURI
	{
		None,
		InitNetwork,
		InitBattle,
		InitRoomBattle,
		Matched,
		CancelMatching,
		Loaded,
		Ready,
		BattleStart,
		Deal,
		TurnStart,
		Touch,
		SelectSkill,
		SelectObject,
		SlideObject,
		// This program's names for the user's decided play (with or without targets), attack and
		// evolve, and for the echo that a received one was played.
		PlayCard,
		Attack,
		Evolve,
		Echo,
		TurnEndReady,
		TurnEndActions,
		TurnEnd,
		TurnEndFinal,
		Judge,
		JudgeResult,
		Retire,
		SpecialWin,
		Kill,
		BattleFinish,
		OppoDisconnect,
		Resume,
		Retry,
		RecoveryStart,
		RecoveryEnd,
		ReplayFinish,
		Watch,
		ChatStamp,
		Gungnir,
		NodeError,
		Maintenance,
	}

	/// <summary>
	/// Keys of the data of the messages.
	/// </summary>
	public static class NetworkParameter
	{
		public const string uri = "uri";
		public const string value = "value";
		public const string battleStartDate = "battleStartDate";
		public const string errorType = "errorType";
		public const string isOwner = "isOwner";
		public const string result = "result";
		public const string targetUri = "targetUri";
		public const string playCardIndex = "playCardIndex";
		public const string actionType = "actionType";
		public const string targetIndexes = "targetIndexes";
		public const string mutationAfterCardId = "mutationAfterCardId";
		public const string isWin = "isWin";
		public const string isNotRetry = "isNotRetry";
		public const string cards = "cards";
		public const string vid = "vid";
		public const string idx = "idx";
		public const string cardId = "cardId";
		public const string isTimeOut = "isTimeOut";
	}

	/// <summary>
	/// Keys every message carries.
	/// </summary>
	public static class NetworkBattleCommonKey
	{
		public const string bid = "bid";
		public const string uuid = "uuid";
		public const string viewerId = "viewerId";
	}
}
