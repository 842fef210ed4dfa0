/*
 * Token kinds in AI script text: numbers, arithmetic, brackets, comma, comparisons, max and min,
 * functions, arguments, identifiers, variables, and or/and.
 */
using System.Runtime.CompilerServices;

namespace Wizard
{
	public enum AIScriptTokenType
	{
		NUMERIC,
		PLUS,
		MINUS,
		MULTI,
		DIV,
		LEFT_BLACKET,
		RIGHT_BLACKET,
		COMMA,
		MORE_THAN,
		LESS_THAN,
		MORE_EQUAL,
		LESS_EQUAL,
		EQUAL,
		MAX,
		MIN,
		FUNC,
		ARG,
		ID,
		VARIABLE,
		OR,
		AND
	}
}
