using System.Collections.Generic;
using System.IO;
using LitJson;
using Wizard.Battle.Operation;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// A battle's recovery file read back: how the battle was set up, and the recorded operations
	/// that can be played again as commands.
	/// </summary>
	public class RecoveryOperationInfo
	{
		private const string OPERATIONS_KEY = "operations";
		private const string OPERATION_KEY = "operation";

		private readonly List<IOperationCommand> _actionCommands = new List<IOperationCommand>();

		public RecoveryOperationInfo(JsonData recoveryData)
		{
			// The sides' setup is read from the root; a file with none gives empty sides.
			foreach (var side in new[] { "player", "enemy" })
			{
				if (recoveryData.IsObject && !recoveryData.Keys.Contains(side))
				{
					recoveryData[side] = null;
				}
			}
			SetupInfo = new SetupConditionInfo(recoveryData);
			if (recoveryData.IsObject && recoveryData.Keys.Contains(OPERATIONS_KEY) && recoveryData[OPERATIONS_KEY].IsArray)
			{
				var operations = recoveryData[OPERATIONS_KEY];
				for (int i = 0; i < operations.Count; i++)
				{
					var command = CreateCommand(operations[i]);
					if (command != null)
					{
						_actionCommands.Add(command);
					}
				}
			}
		}

		public SetupConditionInfo SetupInfo { get; private set; }

		/// <summary>
		/// The recorded operations that have a command, in the order recorded.
		/// </summary>
		public IEnumerable<IOperationCommand> ActionCommands => _actionCommands;

		/// <summary>
		/// The file's JSON; an empty object when it cannot be read.
		/// </summary>
		public static JsonData ReadRecoveryFile(string filePath)
		{
			try
			{
				var data = JsonMapper.ToObject(File.ReadAllText(filePath));
				if (data != null)
				{
					return data;
				}
			}
			catch (IOException)
			{
			}
			catch (JsonException)
			{
			}
			var empty = new JsonData();
			empty.SetJsonType(JsonType.Object);
			return empty;
		}

		private static IOperationCommand CreateCommand(JsonData operation)
		{
			if (!operation.IsObject || !operation.Keys.Contains(OPERATION_KEY))
			{
				return null;
			}
			switch (operation[OPERATION_KEY].ToString())
			{
				case "turn_end":
					return new TurnEndOperationCommand();
				case "change_ai":
					int queueCount;
					return operation.Keys.Contains("queue_count") && int.TryParse(operation["queue_count"].ToString(), out queueCount)
						? new ChangeAIOperationCommand(queueCount)
						: null;
				default:
					return null;
			}
		}
	}
}
