// Stand-in for the game's server (not rebuilt): the answers of the shop, card packs, lottery and the tutorial's mail and pack.
// The card pack shop sells one pack of the shipped card set 10001 (card_set_name.csv) for 100 rupies, the
// sum the load's player holds; opening packs draws, for each pack asked for, a page of 8 cards at random from
// that set's cards in the shipped card master. The sleeve and leader skin shops each offer one product of the
// one series that the master tables sleeve_series.csv and leader_skin_series.csv hold.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> shopRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["lottery/info"] = Plain(@"{ ""campaign_id"": 0, ""info_url"": """", ""start_time"": ""2020-01-01 00:00:00"", ""end_time"": ""2020-01-01 00:00:00"",
                ""close_time"": ""2020-01-01 00:00:00"", ""campaign_banner"": """", ""campaign_bg_image"": """",
                ""lottery_reward_list"": [" + string.Join(", ", Enumerable.Repeat(LotteryReward, 8)) + "] }"),
            ["lottery/Receive"] = Plain(@"{ ""lottery_reward"": " + LotteryReward + " }"),
            ["lottery/receive_double_chance"] = Plain(@"{ ""lottery_reward"": " + LotteryReward + " }"),
            ["lottery/receive_tweet_reward"] = Plain(@"{ ""tweet_text"": """", ""tweet_tag"": """", ""tweet_url"": """", ""tweet_image"": """" }"),
            ["tutorial/gift_top"] = (request, headers) => table["gift/top"](request, headers),
            ["tutorial/gift_receive"] = (request, headers) => table["gift/receive_gift"](request, headers),
            ["pack/info"] = Plain(PackInfoData),
            ["pack/open"] = PackOpen,
            ["tutorial/pack_info"] = Plain(PackInfoData),
            ["tutorial/pack_open"] = PackOpen,
            ["arena_sealed/pack_info"] = Plain(@"{ ""pack_config_list"": [] }"),
            ["sleeve/info"] = Plain(@"{ ""sleeve_list"": [{ ""series_id"": 1, ""product_info"": [{ ""product_id"": 1, ""name"": ""Standard Sleeve"", ""price_rupy"": 100,
                ""is_purchased_product"": false, ""rewards"": [{ ""reward_type"": 10, ""reward_detail_id"": 3000011, ""reward_number"": 1 }] }] }] }"),
            ["leader_skin/products"] = Plain(@"{ ""leader_skin_list"": [{ ""series_id"": 1, ""name"": ""Ranger Set"", ""price_rupy"": 100,
                ""product_info"": [{ ""product_id"": 1, ""leader_skin_id"": 1, ""name"": ""Ranger"", ""price_rupy"": 100, ""is_purchased_product"": false }] }] }"),
        };

        // A lottery reward with nothing won; the lottery page lays out 8 of them (2 rows of 4).
        const string LotteryReward = @"{ ""mission_id"": 0, ""status"": 0, ""grade_id"": 0, ""is_current"": 0, ""lottery_id"": 0, ""lottery_url"": """",
            ""dialog_message"": """", ""got_reward_list"": [], ""reward_list"": [], ""description_message"": """" }";

        // The pack of the card set 10001, bought with rupies (type_detail 6) at 100 a pack.
        const string PackInfoData = @"{ ""pack_config_list"": [{ ""parent_gacha_id"": 10001, ""gacha_type"": 1, ""pack_category"": 0,
            ""commence_date"": ""2020-01-01 00:00:00"", ""complete_date"": ""2099-01-01 00:00:00"", ""is_hide"": false, ""open_count"": 0, ""open_count_limit"": 0,
            ""cardpack_banner_list"": [], ""child_gacha_info"": [{ ""gacha_id"": 1, ""type_detail"": 6, ""cost"": 100, ""count"": 1 }], ""is_pre_release"": false,
            ""gacha_detail"": null, ""override_draw_effect_pack_id"": null, ""override_ui_effect_pack_id"": null, ""gacha_point"": null }] }";

        const int CardsPerPack = 8;

        // The cards of the packs asked for (pack_num of the pack parent_gacha_id), each drawn at random from the cards of that card set.
        static JsonData PackOpen(JsonData request, JsonData headers)
        {
            string cardSet = request.Keys.Contains("parent_gacha_id") ? request["parent_gacha_id"].ToString() : string.Empty;
            int packs = request.Keys.Contains("pack_num") && int.TryParse(request["pack_num"].ToString(), out int number) ? number : 0;
            JsonData master = cardMaster["card_master"]["default"];
            var cards = Enumerable.Range(0, master.Count).Select(i => new Wizard.CardParameter(master[i])).Where(card => card.CardSetId == cardSet).ToList();
            JsonData data = JsonMapper.ToObject(@"{ ""pack_list"": [], ""reward_list"": [] }");
            for (int i = 0; cards.Count > 0 && i < packs * CardsPerPack; i++)
            {
                Wizard.CardParameter card = cards[Random.Shared.Next(cards.Count)];
                var drawn = new JsonData();
                drawn["card_id"] = card.CardId;
                drawn["base_card_id"] = card.BaseCardId;
                drawn["rarity"] = card.Rarity;
                data["pack_list"].Add(drawn);
            }
            return data;
        }
    }
}
