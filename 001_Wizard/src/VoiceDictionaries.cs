/*
 * Builds a card's voice dictionaries from its card-master parameters, then derives one VoiceId
 * from them. The constructor fills every dictionary through VoiceDictionary helpers. Attack and
 * destroy each fill a normal and an evolved dictionary from one string, and skill voices fill two
 * lists. It then computes VoiceId once, so later changes to the public dictionary fields do not
 * update it. VoiceId is the text before the first underscore of the first voice entry found,
 * checked in this order: play, evolve, attack, evolved attack, destroy, evolved destroy, skill
 * list, evolved skill list.
 */
using System;
using System.Collections.Generic;
using Wizard;

/// <summary>
/// ボイスファイル名を扱う辞書クラス群
/// </summary>
public class VoiceDictionaries {
    /// <summary>
    /// Separator for splitting a voice file name; for example "100011_play" yields the id "100011".
    /// </summary>
    const string UNDER_BAR = "_";

    // ボイス名（プレイ）
    public VoiceDictionary playVoices;
    // ボイス名（進化）
    public VoiceDictionary evoVoices;
    // ボイス名（攻撃）
    public VoiceDictionary atkVoices;
    // ボイス名（攻撃進化）
    public VoiceDictionary evoAtkVoices;
    // ボイス名（破壊）
    public VoiceDictionary destroyVoices;
    // ボイス名（破壊進化）
    public VoiceDictionary evoDestroyVoices;
    // ボイス名（スキル）
    public List<VoiceDictionary> skillVoices;
    // ボイス名（進化スキル）
    public List<VoiceDictionary> evoSkillVoices;

    // ============================================
    //  プロパティ
    // ============================================
    public string VoiceId { get; private set; }

    //---------------------------------------------
    public VoiceDictionaries(int cardId, CardMaster.UseType cardMasterUseType) {
        // The use type selects which card master to read. A null parameter is handled by the check
        // below.
        var cardParameter = CardMaster.GetInstance(cardMasterUseType).GetCardParameterFromId(cardId);

        // An unknown card leaves every dictionary null. GetVoiceId then skips the null dictionaries
        // and yields an empty id.
        if (cardParameter != null) {
            // プレイ
            VoiceDictionary.SettingVoiceData(ref this.playVoices, (!string.IsNullOrEmpty(cardParameter.PlayVoice)) ? cardParameter.PlayVoice : string.Empty);
            // 進化プレイ
            VoiceDictionary.SettingVoiceData(ref this.evoVoices, (!string.IsNullOrEmpty(cardParameter.EvoVoice)) ? cardParameter.EvoVoice : string.Empty);
            // 攻撃
            VoiceDictionary.SettingVoiceData(ref this.atkVoices, ref this.evoAtkVoices, (!string.IsNullOrEmpty(cardParameter.AtkVoice)) ? cardParameter.AtkVoice : string.Empty);
            // 破壊
            VoiceDictionary.SettingVoiceData(ref this.destroyVoices, ref this.evoDestroyVoices, (!string.IsNullOrEmpty(cardParameter.DestroyVoice)) ? cardParameter.DestroyVoice : string.Empty);
            // スキルボイス（進化スキルボイスも同時取得）
            VoiceDictionary.SettingVoiceDataList(out this.skillVoices, out this.evoSkillVoices, (!string.IsNullOrEmpty(cardParameter.SkillVoice)) ? cardParameter.SkillVoice : string.Empty);
        }

        // Runs after all dictionaries are set, so it sees the full priority chain. It yields
        // string.Empty when no dictionary holds a usable first entry.
        this.VoiceId = GetVoiceId();
    }

    // "_" で分割した先頭を取得
    private bool GetVoiceIDBeforeUnderBar(VoiceDictionary dic, ref string retVoiceID) {
        // A null dictionary counts as "no id" and leaves retVoiceID unchanged, so the caller can
        // fall through to the next dictionary.
        if (dic == null) {
            return false;
        }
        // Only the first entry of the list is used. Later entries never affect the id.
        var voiceList = dic.GetAllVoiceList();
        if (voiceList.Length <= 0) {
            return false;
        }
        // An empty first entry also counts as no id, even if later entries are non-empty.
        if (string.IsNullOrEmpty(voiceList[0])) {
            return false;
        }

        // With StringSplitOptions.None, a name with no underscore is returned whole ("abc" gives
        // "abc"). A leading underscore gives "" and still returns true, which ends the search in
        // GetVoiceId.
        retVoiceID = voiceList[0].Split(new string[] { UNDER_BAR }, System.StringSplitOptions.None)[0];
        return true;
    }

    // "_" で分割した先頭を取得（リスト版）
    private bool GetVoiceIDListBeforeUnderBar(List<VoiceDictionary> dicList, ref string retVoiceID) {
        // A null or empty list reports no id and leaves retVoiceID untouched.
        if (dicList != null && dicList.Count > 0) {
            for (int i = 0; i < dicList.Count; ++i) {
                // Dictionaries are tried in list order, and the first one that yields an id wins.
                if (GetVoiceIDBeforeUnderBar(dicList[i], ref retVoiceID)) {
                    return true;
                }
            }
        }

        return false;
    }

    // 呼んだ後、それぞれのボイス辞書のどれかにボイスIDがある前提
    private string GetVoiceId() {
        // Helpers write voiceId only on success, so this initial empty value is what comes back
        // when every dictionary fails.
        var voiceId = string.Empty;

        // プレイボイス
        if (GetVoiceIDBeforeUnderBar(playVoices, ref voiceId)) {
            return voiceId;
        }

        // 進化プレイボイス
        if (GetVoiceIDBeforeUnderBar(evoVoices, ref voiceId)) {
            return voiceId;
        }

        // 攻撃
        if (GetVoiceIDBeforeUnderBar(atkVoices, ref voiceId)) {
            return voiceId;
        }

        // 進化攻撃
        if (GetVoiceIDBeforeUnderBar(evoAtkVoices, ref voiceId)) {
            return voiceId;
        }

        // 破壊
        if (GetVoiceIDBeforeUnderBar(destroyVoices, ref voiceId)) {
            return voiceId;
        }

        // 進化破壊
        if (GetVoiceIDBeforeUnderBar(evoDestroyVoices, ref voiceId)) {
            return voiceId;
        }

        // スキル
        if (GetVoiceIDListBeforeUnderBar(skillVoices, ref voiceId)) {
            return voiceId;
        }

        // 進化スキル
        if (GetVoiceIDListBeforeUnderBar(evoSkillVoices, ref voiceId)) {
            return voiceId;
        }

        // ボイスがなかった場合
        return voiceId;
    }
}
