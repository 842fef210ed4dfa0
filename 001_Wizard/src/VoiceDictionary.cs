/*
 * Parses a comma-separated voice string into entries, each of which may carry a wait time in
 * braces, and sorts them by substrings in their names into normal, ally or enemy combo,
 * fixed-use-cost, earth rite and summon-token slots. The static builders split a "//"-joined
 * string into a normal half and an evolved half, then build one dictionary per half, or a list of
 * single-entry dictionaries per half. The constructor runs Initialize once. After that, the
 * getters return the stored entry, or the shared empty VoiceAndWaitTime._nullVoice when nothing
 * matched. Combo lookups go by the card ID number taken from the last underscore-separated segment
 * of each combo entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 部屋ボイス辞書
/// </summary>
public class VoiceDictionary
{
    /// <summary>
    /// コンボ演出用ボイスであることを判別する文
    /// </summary>
    const string DESTROY_COMVO_VOICE_CHECK = "_4_";
    /// <summary>
    /// Initialize sends entries containing this string or DESTROY_COMVO_VOICE_CHECK to
    /// EnemyComvoList; any other combo entry goes to AllyComvoList.
    /// </summary>
    const string ENEMY_COMVO_VOICE_CHECK = "_7_";
    const string ALLY_COMVO_VOICE_CHECK = "_8_";
    /// <summary>
    /// 使用コスト減少用ボイスであることを判別する文
    /// </summary>
    const string ENHANCE_VOICE_CHECK = "_enh";
    /// <summary>
    /// 地脈覚醒ボイスであることを判別する文
    /// </summary>
    const string EARTH_RITE_VOICE_CHECK = "_ear";
    /// <summary>
    /// トークン召喚ボイスであることを判別する文
    /// </summary>
    const string SUMMON_TOKEN_VOICE = "_11";

    /// <summary>
    /// コンボ盤面を使うコンボID位置
    /// </summary>
    public const int CONVE_ID_INDEX = 2;

    /// <summary>
    /// ボイス取得と同時にWaitTimeを合わせて取得したもの
    /// </summary>
    VoiceAndWaitTime[] _parsedVoice = new VoiceAndWaitTime[0];
    /// <summary>
    /// ボイスの文字列のみ
    /// </summary>
    string[] _allVoiceID = new string[0];

    //通常ボイス
    VoiceAndWaitTime _normalVoice;

    //コンボ盤面で使えるボイスリスト
    /// <summary>
    /// 敵コンボ時に設定されたカードIDのコンボ名称に一致するボイスがある場合に格納される
    /// </summary>
    public List<int> EnemyComvoList { get; private set; }
    /// <summary>
    /// 自分コンボ時に設定されたカードIDのコンボ名称に一致するボイスがある場合に格納される
    /// </summary>
    public List<int> AllyComvoList { get; private set; }

    //消費コスト固定ボイス
    List<VoiceAndWaitTime> _fixedUseCostVoice = new List<VoiceAndWaitTime>();

    //地脈覚醒ボイス
    VoiceAndWaitTime _earthRiteVoice;

    //トークン召喚ボイス
    VoiceAndWaitTime _summonTokenVoice;

    /// <summary>
    /// 使用コスト固定ボイスを持っているか
    /// </summary>
    public bool HasFixedUseCost
    {
        get
        {
            return _fixedUseCostVoice != null && 0 < _fixedUseCostVoice.Count;
        }
    }

    /// <summary>
    /// 地脈覚醒ボイスを持っているか
    /// </summary>
    public bool HasEarthRite
    {
        get
        {
            return null != _earthRiteVoice;
        }
    }

    /// <summary>
    /// トークン召喚ボイスを持っているか
    /// </summary>
    public bool HasSummonTokenVoice
    {
        get
        {
            return null != _summonTokenVoice;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize(string voiceStr)
    {
        // Null or empty input keeps the empty arrays set by the constructor, so every getter falls
        // back to _nullVoice.
        if (string.IsNullOrEmpty(voiceStr))
        {
            return;
        }

        // Empty pieces are kept, so "a,,b" yields three entries; the middle one has an empty name,
        // matches no special kind and can become the normal voice.
        string[] voiceIdArray = voiceStr.Split(new[] { "," }, StringSplitOptions.None);

        _parsedVoice = new VoiceAndWaitTime[voiceIdArray.Count()];
        _allVoiceID = new string[voiceIdArray.Count()];

        string targetVoiceId = string.Empty;
        for ( int i = 0, max = voiceIdArray.Length; i < max; ++i )
        {
            targetVoiceId = voiceIdArray[i];
            _parsedVoice[i] = ExtractionVoice(targetVoiceId);
            // _allVoiceID holds the names with any {wait} suffix removed.
            _allVoiceID[i] = _parsedVoice[i].Voice;

            if (IsConvVoice(targetVoiceId))
            {
                var comvoName = _parsedVoice[i].Voice.Split(new[] { "_" }, StringSplitOptions.None);
                var convoIdNameIndex = comvoName.Length - 1;
                // Parses the last underscore segment, so "abc_8_100011010" stores 100011010; a
                // non-numeric last segment throws FormatException and aborts construction.
                var convoCardID = int.Parse(comvoName[convoIdNameIndex]);
                if (targetVoiceId.Contains(DESTROY_COMVO_VOICE_CHECK) || targetVoiceId.Contains(ENEMY_COMVO_VOICE_CHECK))
                {
                    EnemyComvoList.Add(convoCardID);
                }
                else
                {
                    AllyComvoList.Add(convoCardID);
                }
            }

            // Only the first entry that matches no special kind becomes the normal voice; the
            // earth rite and summon-token slots below also keep their first match.
            if (null == _normalVoice && IsNormalVoice(targetVoiceId))
            {
                _normalVoice = _parsedVoice[i];
            }

            // Every match is kept in input order, so GetEnhanceVoice's index counts only among
            // "_enh" entries.
            if (IsFixedUseCostVoice(targetVoiceId))
            {
                _fixedUseCostVoice.Add(_parsedVoice[i]);
            }

            if (null == _earthRiteVoice && IsEarthRiteVoice(targetVoiceId))
            {
                _earthRiteVoice = _parsedVoice[i];
            }

            if (null == _summonTokenVoice && IsSummonTokenVoice(targetVoiceId))
            {
                _summonTokenVoice = _parsedVoice[i];
            }
        }
    }

    /// <summary>
    /// ボイスデータ作成
    /// </summary>
    public static void SettingVoiceData(ref VoiceDictionary normal, ref VoiceDictionary evolution, string voice)
    {
        //ボイスの区切り文字がからうの場合鬼化ボイスがない方の対応が必要
        List<string> voiceStr = voice.Split(new[] { "//" }, StringSplitOptions.None).ToList();
        // The first half feeds the normal dictionary and the second feeds the evolved one; pieces
        // after a second "//" are ignored. For example, "a,b//c" gives normal "a,b" and evolved
        // "c".
        if (voiceStr.Count > 1)
        {
            normal = new VoiceDictionary(voiceStr[0]);
            evolution = new VoiceDictionary(voiceStr[1]);
        }
        else if (voiceStr.Count == 1 && voiceStr[0] != string.Empty)
        {
            normal = new VoiceDictionary(voiceStr[0]);
            evolution = new VoiceDictionary(string.Empty);
        }
        else
        {
            // Reached only for an empty voice string; a null string throws at Split.
            normal = new VoiceDictionary(string.Empty);
            evolution = new VoiceDictionary(string.Empty);
        }
    }

    public static void SettingVoiceDataList(out List<VoiceDictionary> normal, out List<VoiceDictionary> evolution, string voice)
    {
        if (voice.IndexOf("//") == 0)
        {
            voice.Insert(0, "none");
        }

        //ボイスの区切り文字がからうの場合鬼化ボイスがない方の対応が必要
        List<string> voiceStr = voice.Split(new[] { "//" }, StringSplitOptions.None).ToList();
        if (voiceStr.Count > 1)
        {
            // An empty half gives null rather than an empty list, so callers must null-check both
            // outputs.
            normal = CreateVoiceDataList(voiceStr[0]);
            evolution = CreateVoiceDataList(voiceStr[1]);
        }
        else if (voiceStr.Count == 1 && voiceStr[0] != string.Empty)
        {
            normal = CreateVoiceDataList(voiceStr[0]);
            evolution = CreateVoiceDataList(string.Empty);
        }
        else
        {
            normal = CreateVoiceDataList(string.Empty);
            evolution = CreateVoiceDataList(string.Empty);
        }
    }

    private static List<VoiceDictionary> CreateVoiceDataList(string voice)
    {
        // Empty input returns null, not an empty list.
        if (voice == string.Empty)
            return null;

        // Each comma-separated entry becomes its own dictionary; for plain names "a,b{0.5}" gives
        // two dictionaries whose normal voices are a and b (wait 0.5).
        var voiceStr = voice.Split(new[] { "," }, StringSplitOptions.None).ToList();

        List<VoiceDictionary> items = null;
        if (voiceStr.Count > 0)
        {
            items = new List<VoiceDictionary>();
            for (int i = 0; i < voiceStr.Count; i++)
            {
                items.Add(new VoiceDictionary(voiceStr[i]));
            }
        }
        return items;
    }

    /// <summary>
    /// ボイスデータ作成 鬼化による上書きは無いものはこちら
    /// </summary>
    public static void SettingVoiceData(ref VoiceDictionary normal, string voice)
    {
        List<string> voiceStr = voice.Split(new[] { "//" }, StringSplitOptions.None).ToList();
        // Only the part before the first "//" is used; any evolved half is dropped.
        if (voiceStr.Count >= 1 && voiceStr[0] != string.Empty)
        {
            normal = new VoiceDictionary(voiceStr[0]);
        }
        else
        {
            normal = new VoiceDictionary(string.Empty);
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public VoiceDictionary(string voice)
    {
        // Both lists must exist before Initialize runs, because it appends combo IDs to them.
        EnemyComvoList = new List<int>();
        AllyComvoList = new List<int>();

        _parsedVoice = new VoiceAndWaitTime[0];
        _allVoiceID = new string[0];

        Initialize(voice);
    }

    /// <summary>
    /// 全ボイスをリストで取得する
    /// </summary>
    public string[] GetAllVoiceList()
    {
        return _allVoiceID;
    }

    /// <summary>
    /// 通常演出ボイス
    /// </summary>
    public VoiceAndWaitTime GetNormalVoice()
    {
        // Returns the shared sentinel (empty name, zero wait) instead of null, so callers can read
        // Voice directly.
        return _normalVoice == null ? VoiceAndWaitTime._nullVoice : _normalVoice;
    }

    private bool IsNormalVoice(string voiceName)
    {
        // Uses the raw entry, braces included, the same way Initialize's other checks do.
        return (!IsConvVoice(voiceName)
                && !IsFixedUseCostVoice(voiceName)
                && !IsEarthRiteVoice(voiceName)
                && !IsSummonTokenVoice(voiceName));
    }

    /// <summary>
    /// 味方コンボボイス, 番号指定カードIDでボイスを探す
    /// </summary>
    public VoiceAndWaitTime GetAllyConvVoice(int cardId)
    {
        var convIdStr = cardId.ToString();
        // The first stored ID whose decimal text contains the requested ID's text wins; for
        // example, stored 100011010 matches card ID 100011010 and also 11010.
        for (int i = 0; i < AllyComvoList.Count; i++)
        {
            if (IsConvMatch(AllyComvoList[i].ToString(), convIdStr))
            {
                // Picks the first parsed entry whose name contains that stored ID and "_8_".
                return _parsedVoice.FirstOrDefault(c => c.Voice.Contains(AllyComvoList[i].ToString()) && c.Voice.Contains(ALLY_COMVO_VOICE_CHECK));
            }
        }
        return VoiceAndWaitTime._nullVoice;
    }

    /// <summary>
    /// 敵コンボボイス, 番号指定カードIDでボイスを探す
    /// </summary>
    public VoiceAndWaitTime GetEnemyConvVoice(int cardId)
    {
        var convIdStr = cardId.ToString();
        for (int i = 0; i < EnemyComvoList.Count; i++)
        {
            if (IsConvMatch(EnemyComvoList[i].ToString(), convIdStr))
            {
                // The stored ID came from a "_7_" or a "_4_" entry, as Initialize files both here.
                return _parsedVoice.FirstOrDefault(c => c.Voice.Contains(EnemyComvoList[i].ToString()) && (c.Voice.Contains(ENEMY_COMVO_VOICE_CHECK) || c.Voice.Contains(DESTROY_COMVO_VOICE_CHECK)));
            }
        }
        return VoiceAndWaitTime._nullVoice;
    }

    /// <summary>
    /// 名前からコンボを使うボイスかどうか
    /// </summary>
    /// <param name="voiceName">ボイス名</param>
    private bool IsConvVoice(string voiceName)
    {
        // A "_4_" entry counts as a combo only with at least three segments and a last segment of
        // exactly nine characters that parses as an int: "v_4_100011010" qualifies, "v_4_12" does
        // not.
        if (voiceName.Contains(DESTROY_COMVO_VOICE_CHECK))
        {
            var comvoName = voiceName.Split(new[] { "_" }, StringSplitOptions.None);
            var comvoIdIndex = comvoName.Length - 1;
            var comvoId = default(int);
            return 2 < comvoName.Length && comvoName[comvoIdIndex].Length == 9 && int.TryParse(comvoName[comvoIdIndex], out comvoId); 
        }
        else
        {
            // "_7_" and "_8_" entries get no numeric check here, so Initialize's int.Parse decides
            // whether they load.
            return voiceName.Contains(ALLY_COMVO_VOICE_CHECK) || voiceName.Contains(ENEMY_COMVO_VOICE_CHECK);
        }
    }

    /// <summary>
    /// 数字のついたボイスと指定したカードでボイスが同じものであるか
    /// </summary>
    private bool IsConvMatch(string voiceName, string cardIDStr)
    {
        return voiceName.Contains(cardIDStr);
    }

    /// <summary>
    /// 使用コスト制限ボイスの取得
    /// </summary>
    public VoiceAndWaitTime GetEnhanceVoice(int index)
    {
        // An empty list returns _nullVoice; otherwise index must be in 0..Count-1, or
        // ArgumentOutOfRangeException is thrown.
        if (_fixedUseCostVoice.Count <= 0 )
        {
            return VoiceAndWaitTime._nullVoice;
        }
        return _fixedUseCostVoice[index];
    }

    /// <summary>
    /// 使用コスト制限ボイスか
    /// </summary>
    private bool IsFixedUseCostVoice(string voiceName)
    {
        return voiceName.Contains(ENHANCE_VOICE_CHECK);
    }

    /// <summary>
    /// 地脈覚醒ボイスの取得
    /// </summary>
    public VoiceAndWaitTime GetEarthRiteVoice()
    {
        return _earthRiteVoice == null ? VoiceAndWaitTime._nullVoice : _earthRiteVoice;
    }

    /// <summary>
    /// 地脈覚醒ボイスか
    /// </summary>
    private bool IsEarthRiteVoice(string voiceName)
    {
        return voiceName.Contains(EARTH_RITE_VOICE_CHECK);
    }

    /// <summary>
    /// トークン召喚ボイスの取得
    /// </summary>
    public VoiceAndWaitTime GetSummonTokenVoice()
    {
        return _summonTokenVoice == null ? VoiceAndWaitTime._nullVoice : _summonTokenVoice;
    }

    /// <summary>
    /// トークン召喚ボイスか
    /// </summary>
    private bool IsSummonTokenVoice(string voiceName)
    {
        // Matches by suffix on the raw entry, so only names ending in "_11" qualify.
        return voiceName.EndsWith(SUMMON_TOKEN_VOICE);
    }

    /// <summary>
    /// パラメータ付きのボイス名からのパラメータ抽出
    /// <param name="order">habaq001_12_003{0.5}</param>
    /// <return>VoiceAndWaitTime(habaq001_12_003, 0.5)</return>
    /// </summary>
    private VoiceAndWaitTime ExtractionVoice(string order)
    {
        string voiceFileName = order;
        float waitTime = 0.0f;
        if (order.Contains("{"))
        {
            var voiceWithWaitTimeList = order.Split(new[] { "{" }, StringSplitOptions.None).ToList();
            // Text after the first "{", with "}" removed, is parsed with float.Parse in the
            // current culture; a malformed value throws FormatException, and text after a second
            // "{" is ignored.
            waitTime = float.Parse(voiceWithWaitTimeList[1].Replace("}", string.Empty));
            voiceFileName = voiceWithWaitTimeList[0];
        }
        return new VoiceAndWaitTime(voiceFileName, waitTime);
    }
}

/// <summary>
/// ボイスとウエイトタイムの組
/// </summary>
public class VoiceAndWaitTime
{
    public VoiceAndWaitTime(string voice, float waitTime)
    {
        Voice = voice;
        WaitTime = waitTime;
    }

    public string Voice { get; private set; }   // habaq001_12_003
    public float WaitTime { get; private set; } // 0.5f

    /// <summary>
    /// One instance shared by every dictionary and returned by all getters whenever a slot is
    /// empty.
    /// </summary>
    public static VoiceAndWaitTime _nullVoice = new VoiceAndWaitTime(string.Empty, 0);
}
