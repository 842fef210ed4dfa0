// Stand-in for the game's server (not rebuilt): the matching of the free, ranked and arena (two pick, sealed,
// colosseum and its ranked) battles (do_matching).
// Of two players who ask for a battle of one kind one after the other, the first waits (3003) and asks
// again after the retry period, the second is matched (3004) and the first, asking again, is matched as
// the battle's owner (3007), with the same battle id, whose room (BattleRoom) the real-time server on
// this machine (an empty node_server_url) then holds and logs for its replay (Answers.Replay.cs); the
// first to ask goes first. Each side plays the deck its request names (deck_no, a default deck being
// its class id + 90; a deck of the player's own, which this stand-in does not keep, nor an arena's two
// pick or sealed deck, counts as class 1's): forty cards, the shipped card master's cards of that
// class and the neutral ones over and over, in the master's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> matchingRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["rotation_free_battle/do_matching"] = Matching("rotation_free_battle"),
            ["unlimited_free_battle/do_matching"] = Matching("unlimited_free_battle"),
            ["rotation_rank_battle/do_matching"] = Matching("rotation_rank_battle"),
            ["unlimited_rank_battle/do_matching"] = Matching("unlimited_rank_battle"),
            ["arena_two_pick_battle/do_matching"] = Matching("arena_two_pick_battle"),
            ["arena_sealed_battle/do_matching"] = Matching("arena_sealed_battle"),
            ["colosseum_battle/do_matching"] = Matching("colosseum_battle"),
            ["colosseum_rank_battle/do_matching"] = Matching("colosseum_rank_battle"),
        };

        const int DeckSize = 40;
        internal const int DefaultDeckNo = 90;

        // The player waiting for a battle of each kind, and the battles of the players matched while they waited.
        static readonly Dictionary<string, BattleRoom.Player> waiting = new Dictionary<string, BattleRoom.Player>();
        static readonly Dictionary<(string, int), string> matched = new Dictionary<(string, int), string>();
        // Battles and rooms are numbered from one count, so that the real-time server finds each by its id.
        static int lastBattleId;

        static Func<JsonData, JsonData, JsonData> Matching(string kind)
        {
            return (request, headers) =>
            {
                int viewerId = (int)headers["viewer_id"];
                int deckNo = request.Keys.Contains("deck_no") ? int.Parse(request["deck_no"].ToString()) : DefaultDeckNo + 1;
                var data = JsonMapper.ToObject(@"{ ""matching_state"": 3003, ""battle_id"": """", ""node_server_url"": """", ""timeout_period"": 60, ""retry_period"": 1 }");
                lock (waiting)
                {
                    // The first request of a matching (need_init 1) forgets the player's earlier one.
                    if (request.Keys.Contains("need_init") && request["need_init"].ToString() == "1")
                    {
                        matched.Remove((kind, viewerId));
                        if (waiting.TryGetValue(kind, out BattleRoom.Player self) && self.ViewerId == viewerId) waiting.Remove(kind);
                    }
                    if (matched.Remove((kind, viewerId), out string battleId))
                    {
                        data["matching_state"] = 3007;
                        data["battle_id"] = battleId;
                    }
                    else if (waiting.Remove(kind, out BattleRoom.Player first) && first.ViewerId != viewerId)
                    {
                        battleId = Interlocked.Increment(ref lastBattleId).ToString();
                        Logged(BattleRoom.Open(battleId, first, Player(viewerId, deckNo)), battleId, kind);
                        matched[(kind, first.ViewerId)] = battleId;
                        data["matching_state"] = 3004;
                        data["battle_id"] = battleId;
                    }
                    else
                    {
                        waiting[kind] = Player(viewerId, deckNo);
                    }
                }
                return data;
            };
        }

        // A player with the deck that deck_no names: the card master's cards of its class and the neutral ones (read as the program reads them).
        internal static BattleRoom.Player Player(int viewerId, int deckNo)
        {
            int classId = deckNo > DefaultDeckNo ? deckNo - DefaultDeckNo : 1;
            JsonData master = cardMaster["card_master"]["default"];
            var cards = Enumerable.Range(0, master.Count).Select(i => new Wizard.CardParameter(master[i]))
                .Where(card => card.Clan == Wizard.CardBasePrm.ClanType.NEUTRAL || (int)card.Clan == classId).Select(card => card.CardId).ToList();
            return new BattleRoom.Player(viewerId, classId, Enumerable.Range(0, DeckSize).Select(i => cards[i % cards.Count]));
        }
    }
}
