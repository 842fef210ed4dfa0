/*
 * Checks that an AIScriptFunctionToken converted to its mutable form and back keeps its argument
 * count, 3, as both ArgCount and Value.
 */
using Xunit;

namespace Wizard.Tests.Defects
{
	public class AIScriptTokenTests
	{
		[Fact]
		public void FunctionTokenKeepsItsArgumentCountThroughTheMutableForm()
		{
			var token = new AIScriptFunctionToken(AIScriptTokenFuncType.HAND_COUNT, 3);

			var back = (AIScriptFunctionToken)token.ConvertToAIScriptToken().translateIntoTokenBase();

			Assert.Equal(3, back.ArgCount);
			Assert.Equal(3f, back.Value);
		}
	}
}
