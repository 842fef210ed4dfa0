/*
 * Parses a skill option text once into a key-to-value dictionary, then turns values into integers
 * with a small recursive-descent evaluator. ParseSum handles + and -, ParseProduct handles * and
 * /, and ParseFactor handles unary minus, parentheses, {name} variables and runs of digits, so *
 * and / bind tighter than + and -. Each variable is read first from the values given to
 * SetVariable. Otherwise, once SetupFilterVariable has stored a player pair, it is computed from
 * that battle state, and before that it reads as 0. A formula that fails to parse, or that leaves
 * text unread, gives the caller's default, or 0 in ParseInt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;

/// <summary>
/// The option text of a skill, "key=value" pairs joined by '&amp;' (for example
/// "random_range=3&amp;max=4"). A number may be a formula of + - * / and parentheses over numbers and
/// variables such as {me.inplay.unit.count}; the variables are read from the battle state given to
/// SetupFilterVariable, or from the values set with SetVariable.
/// </summary>
public class SkillOptionValue
{
    /// <summary>
    /// In "100:200|3", ParseOptionTokenID reads the part before this separator and ParseTokenOption
    /// reads the part after it.
    /// </summary>
    public const string TOKEN_COUNT_SEPARATOR = "|";

    readonly Dictionary<string, string> _options = new Dictionary<string, string>();
    /// <summary>
    /// Names are kept without braces. SetVariable trims them, and ParseFactor looks up only the
    /// text between the braces, so both use the same key. Entries here win over battle-state
    /// lookups.
    /// </summary>
    readonly Dictionary<string, int> _variables = new Dictionary<string, int>();

    /// <summary>
    /// Stays null until SetupFilterVariable runs. While it is null, any variable not set with
    /// SetVariable reads as 0.
    /// </summary>
    BattlePlayerReadOnlyInfoPair _playerInfoPair;
    BattleCardBase _ownerCard;
    SkillConditionCheckerOption _checkerOption;

    public SkillOptionValue(string option)
    {
        // A null option is treated as empty text, so Text is never null and the dictionary stays
        // empty.
        Text = option ?? string.Empty;
        foreach (var info in SkillFilterCreator.ParseContents(Text))
        {
            // Assigning through the indexer means a repeated key keeps its last value instead of
            // throwing.
            _options[info.Key] = info.Value;
        }
    }

    public string Text { get; private set; }

    public bool HasOption(SkillFilterCreator.ContentKeyword keyword)
    {
        return _options.ContainsKey(keyword.ToStringCustom());
    }

    /// <summary>
    /// A missing key returns the marker text "OPT_NULL" unless a default is passed. GetString uses
    /// an empty string as its default instead.
    /// </summary>
    public string GetOption(SkillFilterCreator.ContentKeyword keyword, string defaultValue = "OPT_NULL")
    {
        string value;
        return _options.TryGetValue(keyword.ToStringCustom(), out value) ? value : defaultValue;
    }

    public string GetString(SkillFilterCreator.ContentKeyword keyword, string defaultValue = "")
    {
        return GetOption(keyword, defaultValue);
    }

    public int GetInt(SkillFilterCreator.ContentKeyword keyword, int defaultValue = 0)
    {
        string value;
        // A key that is present but has an empty value is treated like a missing key.
        if (!_options.TryGetValue(keyword.ToStringCustom(), out value) || string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }
        int result;
        // For example, "2*{x}+1" with x set to 3 gives 7, while "abc" or "3)" fail to parse and
        // return defaultValue.
        return TryEvaluate(value, this, out result) ? result : defaultValue;
    }

    public SkillGainType GetSkillGainType(SkillFilterCreator.ContentKeyword keyword, string defaultValue)
    {
        // A missing key parses defaultValue instead, with SkillGainType.Null passed to ParseEnum
        // as its fallback.
        return SkillFilterCreator.ParseEnum(GetOption(keyword, defaultValue), SkillGainType.Null);
    }

    public void SetVariable(string name, int value)
    {
        // Only braces at the ends are trimmed, so "{x}" and "x" set the same variable.
        _variables[name.Trim('{', '}')] = value;
    }

    /// <summary>
    /// A variable given as text (a number; anything else counts as 0).
    /// </summary>
    public void SetVariable(string name, string value)
    {
        int number;
        // For example, "5" stores 5, while "abc" or "" stores 0.
        SetVariable(name, int.TryParse(value, out number) ? number : 0);
    }

    /// <summary>
    /// Remembers the battle state that the variables of the option are read from.
    /// </summary>
    public void SetupFilterVariable(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillProcessor skillProcessor, BattleCardBase ownerCard, bool isPast = false, SkillConditionCheckerOption checkerOption = null)
    {
        // These are only stored here. Later GetVariable calls read from them, and values set with
        // SetVariable still take precedence.
        _playerInfoPair = playerInfoPair;
        _ownerCard = ownerCard;
        _checkerOption = checkerOption;
    }

    public int ParseInt(string text)
    {
        return ParseInt(text, this);
    }

    public static int ParseInt(string text, SkillOptionValue option)
    {
        int result;
        // A failed parse also gives 0, so it cannot be told apart from a formula whose value is 0.
        return TryEvaluate(text, option, out result) ? result : 0;
    }

    public static bool IsContainVariableValue(string text)
    {
        // Only checks that a '{' is present, not that the formula is well formed.
        return !string.IsNullOrEmpty(text) && text.Contains("{");
    }

    /// <summary>
    /// The card IDs of a token text, "id:id:id", with an optional "|count" at its end.
    /// </summary>
    public static IEnumerable<int> ParseOptionTokenID(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new int[0];
        }
        // Takes everything before the first '|', or the whole text when there is no '|'.
        var ids = text.Split(new[] { TOKEN_COUNT_SEPARATOR }, StringSplitOptions.None)[0];
        // Empty pieces, as in "1::2" or a trailing ':', are skipped. ToList evaluates the list
        // here, so a non-numeric piece makes int.Parse throw during this call rather than later.
        return ids.Split(':').Where(s => s.Trim().Length > 0).Select(s => int.Parse(s.Trim())).ToList();
    }

    /// <summary>
    /// The count written after '|' in a token text, -1 when there is none.
    /// </summary>
    public static int ParseTokenOption(string text)
    {
        if (string.IsNullOrEmpty(text) || !text.Contains(TOKEN_COUNT_SEPARATOR))
        {
            return -1;
        }
        int count;
        // Reads the text after the first '|'. For example, "100:200|3" gives 3, while "100|" or
        // "100|x" gives -1.
        return int.TryParse(text.Substring(text.IndexOf(TOKEN_COUNT_SEPARATOR, StringComparison.Ordinal) + 1).Trim(), out count) ? count : -1;
    }

    /// <summary>
    /// Uses a value from SetVariable first, then 0 when no battle state is set. Otherwise it builds
    /// a fresh collection, so the value is recomputed from the battle state on every read.
    /// </summary>
    int GetVariable(string name)
    {
        int value;
        if (_variables.TryGetValue(name, out value))
        {
            return value;
        }
        if (_playerInfoPair == null)
        {
            return 0;
        }
        var collection = new VariableSkillFilterCollection();
        SkillFilterCreator.SetupVariable(collection, name, _ownerCard);
        return collection.GetValue(_playerInfoPair, _checkerOption, this);
    }

    static bool TryEvaluate(string text, SkillOptionValue option, out int result)
    {
        // The result stays 0 on every failure path.
        result = 0;
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        int position = 0;
        try
        {
            // ParseFactor throws FormatException on any syntax error, such as a missing operand,
            // ')' or '}'. Catching it here turns the error into a false return.
            result = ParseSum(text, ref position, option);
        }
        catch (FormatException)
        {
            return false;
        }
        SkipSpace(text, ref position);
        // The whole text must be read. In "3 4", for example, parsing stops after 3, so the call
        // fails.
        return position == text.Length;
    }

    static void SkipSpace(string text, ref int position)
    {
        while (position < text.Length && char.IsWhiteSpace(text[position]))
        {
            position++;
        }
    }

    /// <summary>
    /// The loop folds from the left, so "10-3-2" is (10-3)-2 = 5.
    /// </summary>
    static int ParseSum(string text, ref int position, SkillOptionValue option)
    {
        int value = ParseProduct(text, ref position, option);
        while (true)
        {
            SkipSpace(text, ref position);
            if (position >= text.Length || (text[position] != '+' && text[position] != '-'))
            {
                return value;
            }
            char op = text[position++];
            int rhs = ParseProduct(text, ref position, option);
            value = op == '+' ? value + rhs : value - rhs;
        }
    }

    static int ParseProduct(string text, ref int position, SkillOptionValue option)
    {
        // Products are parsed below sums, so "1+2*3" gives 1+6 = 7.
        int value = ParseFactor(text, ref position, option);
        while (true)
        {
            SkipSpace(text, ref position);
            if (position >= text.Length || (text[position] != '*' && text[position] != '/'))
            {
                return value;
            }
            char op = text[position++];
            int rhs = ParseFactor(text, ref position, option);
            // Integer division truncates toward zero, so 7/2 is 3 and -7/2 is -3. Dividing by zero
            // gives 0 instead of throwing.
            value = op == '*' ? value * rhs : (rhs == 0 ? 0 : value / rhs);
        }
    }

    static int ParseFactor(string text, ref int position, SkillOptionValue option)
    {
        SkipSpace(text, ref position);
        if (position >= text.Length)
        {
            throw new FormatException(text);
        }
        char c = text[position];
        if (c == '-')
        {
            position++;
            // The recursion allows chained signs, so "--2" is 2 and "-(1+2)" is -3.
            return -ParseFactor(text, ref position, option);
        }
        if (c == '(')
        {
            position++;
            int value = ParseSum(text, ref position, option);
            SkipSpace(text, ref position);
            if (position >= text.Length || text[position] != ')')
            {
                throw new FormatException(text);
            }
            position++;
            return value;
        }
        if (c == '{')
        {
            // The name runs up to the next '}', so braces cannot nest.
            int end = text.IndexOf('}', position);
            if (end < 0)
            {
                throw new FormatException(text);
            }
            string name = text.Substring(position + 1, end - position - 1);
            position = end + 1;
            // With a null option, such as the preprocess factory passes, every variable reads as
            // 0.
            return option != null ? option.GetVariable(name) : 0;
        }
        // Only digits are read here, so a '.' or any other character leaves start equal to
        // position and fails the parse.
        int start = position;
        while (position < text.Length && char.IsDigit(text[position]))
        {
            position++;
        }
        if (start == position)
        {
            throw new FormatException(text);
        }
        return int.Parse(text.Substring(start, position - start));
    }
}
