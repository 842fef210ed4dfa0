/*
 * Turns AI script text into token lists: ParseInt reads numeric csv columns, SplitTopLevel cuts a
 * text at separators outside any bracket, and Parse runs an expression through Tokenize and then
 * ToPolish. Tokenize walks the text once, left to right, sorting out numbers, one- and
 * two-character symbols, #ids and words. Each word goes to WordToken, which looks past the word
 * for an opening bracket to choose between a function, a variable and an argument, and calls
 * CountArguments to fix a function's arity. ToPolish then reorders the flat list with a stack so
 * each operator follows its operands. Calls share no state; unknown words, stray characters and
 * unbalanced brackets raise FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Wizard
{
    /// <summary>
    /// Reads the AI's csv columns and script texts. An expression is written in infix form, for
    /// example "HAND_COUNT(ALLY) * 2 >= NOW_TURN AND !ALLY_FOLLOWER": numbers, + - * /, brackets,
    /// commas, &gt; &lt; &gt;= &lt;= ==, MAX and MIN as binary operators, AND and OR, a function
    /// name followed by its bracketed arguments, a variable name, an argument name (a leading ! negates
    /// it) and a card id written #id. Parse turns it into polish (postfix) order.
    /// </summary>
    public static class AIScriptParser
    {
        /// <summary>
        /// An empty or unreadable column gives 0.
        /// </summary>
        public static int ParseInt(string text)
        {
            int value;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                // A column that is not a whole number gets a second try as a float, which the cast
                // truncates toward zero: "3.7" gives 3 and "-2.5" gives -2.
                float floatValue;
                if (!string.IsNullOrEmpty(text) && float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                {
                    return (int)floatValue;
                }
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Splits a text at the commas that are outside brackets and braces.
        /// </summary>
        internal static List<string> SplitTopLevel(string text, char separator)
        {
            var parts = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return parts;
            }
            int depth = 0;
            var current = new StringBuilder();
            foreach (char c in text)
            {
                // All three kinds of bracket share one depth counter, so "f(a,{b,c}),d" split at
                // ',' gives "f(a,{b,c})" and "d".
                if (c == '(' || c == '{' || c == '[') depth++;
                if (c == ')' || c == '}' || c == ']') depth--;
                if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString().Trim());
                    // Clearing the builder rather than replacing it reuses it for the next part;
                    // each part is trimmed as it is stored.
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            // A whitespace-only text yields an empty list, but once any separator has been seen
            // the last part is kept even if empty, so "a," gives "a" and "".
            if (current.ToString().Trim().Length > 0 || parts.Count > 0)
            {
                parts.Add(current.ToString().Trim());
            }
            return parts;
        }

        /// <summary>
        /// Converts one infix expression into its tokens in polish (postfix) order.
        /// </summary>
        internal static List<AIScriptTokenBase> Parse(string expression)
        {
            return ToPolish(Tokenize(expression));
        }

        private static List<AIScriptTokenBase> Tokenize(string text)
        {
            var tokens = new List<AIScriptTokenBase>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // An operand is expected at the start or right after an operator, '(' or ',', but
                // not after ')'. This lets "3 - -2" read the second minus as part of the literal
                // -2, while "3-2" keeps '-' as MINUS.
                bool operandExpected = tokens.Count == 0 || IsOperatorOrOpen(tokens[tokens.Count - 1]);
                // A leading '.' also starts a number, so ".5" reads as 0.5; the loop below takes
                // every following digit and dot.
                if (char.IsDigit(c) || c == '.' || (c == '-' && operandExpected && i + 1 < text.Length && (char.IsDigit(text[i + 1]) || text[i + 1] == '.')))
                {
                    int start = i++;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    tokens.Add(new AIScriptNumericToken(float.Parse(text.Substring(start, i - start), CultureInfo.InvariantCulture)));
                    continue;
                }
                // Two-character operators are checked before single symbols so ">=" is not split
                // into '>' and '='. "&&" and "||" are the same AND and OR as the words.
                string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                if (two == ">=" || two == "<=" || two == "==" || two == "&&" || two == "||")
                {
                    tokens.Add(new AIScriptOperatorSymbolToken(two == ">=" ? AIScriptTokenType.MORE_EQUAL : two == "<=" ? AIScriptTokenType.LESS_EQUAL
                        : two == "==" ? AIScriptTokenType.EQUAL : two == "&&" ? AIScriptTokenType.AND : AIScriptTokenType.OR));
                    i += 2;
                    continue;
                }
                AIScriptTokenType symbol;
                if (TrySymbol(c, out symbol))
                {
                    tokens.Add(new AIScriptOperatorSymbolToken(symbol));
                    i++;
                    continue;
                }
                // A '!' is consumed here and its flag is passed on only to an id or an argument
                // token; the other word tokens are built without it.
                bool isNot = false;
                if (c == '!')
                {
                    isNot = true;
                    i++;
                }
                if (i < text.Length && text[i] == '#')
                {
                    // Only digits after '#' form the id, so "#12A" gives id "12" and leaves "A" to
                    // be read as a word.
                    int start = ++i;
                    while (i < text.Length && char.IsDigit(text[i])) i++;
                    tokens.Add(new AIScriptIDToken(text.Substring(start, i - start), isNot));
                    continue;
                }
                int wordStart = i;
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                if (i == wordStart)
                {
                    throw new FormatException("AI script: unexpected character '" + text[i] + "' in " + text);
                }
                // Words are upper-cased before lookup, so "and", "hand_count" and "AND" are
                // matched alike.
                tokens.Add(WordToken(text.Substring(wordStart, i - wordStart).ToUpperInvariant(), isNot, text, i));
            }
            return tokens;
        }

        private static bool TrySymbol(char c, out AIScriptTokenType type)
        {
            switch (c)
            {
                case '+': type = AIScriptTokenType.PLUS; return true;
                case '-': type = AIScriptTokenType.MINUS; return true;
                case '*': type = AIScriptTokenType.MULTI; return true;
                case '/': type = AIScriptTokenType.DIV; return true;
                case '(': type = AIScriptTokenType.LEFT_BLACKET; return true;
                case ')': type = AIScriptTokenType.RIGHT_BLACKET; return true;
                case ',': type = AIScriptTokenType.COMMA; return true;
                case '>': type = AIScriptTokenType.MORE_THAN; return true;
                case '<': type = AIScriptTokenType.LESS_THAN; return true;
                // A single '=' is taken as EQUAL, the same as "==".
                case '=': type = AIScriptTokenType.EQUAL; return true;
            }
            // The out value on failure is only a placeholder; callers use it only when true is
            // returned.
            type = AIScriptTokenType.NUMERIC;
            return false;
        }

        private static AIScriptTokenBase WordToken(string word, bool isNot, string text, int next)
        {
            switch (word)
            {
                case "AND": return new AIScriptOperatorSymbolToken(AIScriptTokenType.AND);
                case "OR": return new AIScriptOperatorSymbolToken(AIScriptTokenType.OR);
                case "MAX": return new AIScriptOperatorSymbolToken(AIScriptTokenType.MAX);
                case "MIN": return new AIScriptOperatorSymbolToken(AIScriptTokenType.MIN);
            }
            while (next < text.Length && char.IsWhiteSpace(text[next])) next++;
            AIScriptTokenFuncType func;
            // A word becomes a function only when a '(' follows and it names a non-NONE function;
            // otherwise the same word may still match a variable or argument below.
            if (next < text.Length && text[next] == '(' && Enum.TryParse(word, out func) && func != AIScriptTokenFuncType.NONE)
            {
                return new AIScriptFunctionToken(func, CountArguments(text, next));
            }
            AIScriptTokenVariableType variable;
            // Enum.TryParse also accepts numeric text, so words starting with a digit are refused
            // here and fall through to the exception.
            if (Enum.TryParse(word, out variable) && variable != AIScriptTokenVariableType.NONE && !char.IsDigit(word[0]))
            {
                return new AIScriptVariableToken(variable);
            }
            AIScriptTokenArgType arg;
            if (Enum.TryParse(word, out arg) && !char.IsDigit(word[0]))
            {
                return new AIScriptArgumentToken(arg, isNot);
            }
            throw new FormatException("AI script: unknown word " + word + " in " + text);
        }

        // The number of arguments inside the brackets that start at open: top-level commas plus one,
        // or 0 for empty brackets.
        private static int CountArguments(string text, int open)
        {
            // open points at the '(' itself, so the first character raises depth to 1; the loop
            // stops at the matching ')'. Example: "F(a, G(b,c))" counts only the comma at depth 1,
            // giving 2 arguments, while "F( )" gives 0, since brackets and whitespace never set
            // hasContent.
            int depth = 0;
            int commas = 0;
            bool hasContent = false;
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(')
                {
                    depth++;
                    continue;
                }
                if (c == ')')
                {
                    depth--;
                    if (depth == 0) break;
                    continue;
                }
                if (depth == 1 && c == ',') commas++;
                if (!char.IsWhiteSpace(c)) hasContent = true;
            }
            return hasContent ? commas + 1 : 0;
        }

        private static bool IsOperatorOrOpen(AIScriptTokenBase token)
        {
            // Right brackets are also operator-symbol tokens, which is why they are excluded: a
            // value has just been closed.
            return token is AIScriptOperatorSymbolToken && token.Type != AIScriptTokenType.RIGHT_BLACKET;
        }

        private static bool IsOperand(AIScriptTokenBase token)
        {
            // Function tokens are not operands: they are held on the stack until their closing
            // bracket.
            return token.Type == AIScriptTokenType.NUMERIC || token.Type == AIScriptTokenType.ARG
                || token.Type == AIScriptTokenType.ID || token.Type == AIScriptTokenType.VARIABLE;
        }

        // Shunting-yard: operators of equal priority are left associative.
        private static List<AIScriptTokenBase> ToPolish(List<AIScriptTokenBase> tokens)
        {
            var output = new List<AIScriptTokenBase>();
            var stack = new Stack<AIScriptTokenBase>();
            foreach (var token in tokens)
            {
                if (IsOperand(token))
                {
                    output.Add(token);
                }
                else if (token.Type == AIScriptTokenType.FUNC || token.Type == AIScriptTokenType.LEFT_BLACKET)
                {
                    // A function is stacked beneath its own '(' so that it is output right after
                    // its arguments.
                    stack.Push(token);
                }
                else if (token.Type == AIScriptTokenType.COMMA)
                {
                    // A comma flushes the current argument's operators but is never output itself;
                    // the arity stored on the function token replaces it.
                    while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET)
                    {
                        output.Add(stack.Pop());
                    }
                }
                else if (token.Type == AIScriptTokenType.RIGHT_BLACKET)
                {
                    while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET)
                    {
                        output.Add(stack.Pop());
                    }
                    if (stack.Count == 0)
                    {
                        throw new FormatException("AI script: unbalanced brackets");
                    }
                    // The '(' is dropped; if a function lies beneath it, that function is output
                    // now, so "HAND_COUNT(ALLY) * 2" becomes ALLY HAND_COUNT 2 *.
                    stack.Pop();
                    if (stack.Count > 0 && stack.Peek().Type == AIScriptTokenType.FUNC)
                    {
                        output.Add(stack.Pop());
                    }
                }
                else
                {
                    // Stacked operators whose Priority is at least the new one's are output first,
                    // stopping at a bracket or function boundary; with two MINUS tokens this turns
                    // "1 - 2 - 3" into 1 2 - 3 -.
                    while (stack.Count > 0 && stack.Peek().Type != AIScriptTokenType.LEFT_BLACKET
                        && stack.Peek().Type != AIScriptTokenType.FUNC && stack.Peek().Priority >= token.Priority)
                    {
                        output.Add(stack.Pop());
                    }
                    stack.Push(token);
                }
            }
            // Operators still stacked at the end are appended in pop order; any '(' left here had
            // no matching ')'.
            while (stack.Count > 0)
            {
                var token = stack.Pop();
                if (token.Type == AIScriptTokenType.LEFT_BLACKET)
                {
                    throw new FormatException("AI script: unbalanced brackets");
                }
                output.Add(token);
            }
            return output;
        }
    }
}
