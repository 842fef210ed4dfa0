/*
 * Guild error codes held as int constants for comparison.
 */
namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    public static class GuildErrorId
    {
        public const int NOT_JOINING_ERROR_ID = 4467;
        public const int ALREADY_CANCEL_INVITE_ERROR_ID = 4475;
        public const int ALREADY_CANCEL_JOIN_REQUEST_ERROR_ID = 4470;
        /// <summary>
        /// Shares 4475 with ALREADY_CANCEL_INVITE_ERROR_ID, so a switch statement can use only one
        /// of the two as a case label.
        /// </summary>
        public const int ALREADY_REJECT_INVITED_ERROR_ID = 4475;
        public const int ALREADY_REJECT_JOIN_REQUEST_ERROR_ID = 4469;
        public const int NOT_SUBLEADER_INVITE_ERROR_ID = 4468;
        public const int ALREADY_LEAVE_GUILD_INVITE_ERROR_ID = 4453;
    }
}
