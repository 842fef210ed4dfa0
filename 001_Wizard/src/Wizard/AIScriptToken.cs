/*
 * Holds the tokens of AI script expressions in two forms. AIScriptToken is one mutable class whose
 * Type selects which of its fields matter. AIScriptTokenBase has a subclass for each kind of
 * token. translateIntoTokenBase and ConvertToAIScriptToken convert between the two forms, Clone
 * copies a subclass token, and both forms give each type the same Priority rank.
 */
using System;

namespace Wizard
{
	public class AIScriptToken
	{
		/// <summary>
		/// Used for operator and symbol tokens, which carry only their type; Int_Value stays at its
		/// default of 0.
		/// </summary>
		public AIScriptToken(AIScriptTokenType type)
		{
			this.Type = type;
			this.Value = 0;
			this.FuncType = AIScriptTokenFuncType.NONE;
            this.VariableType = AIScriptTokenVariableType.NONE;
            this.IsNot = false;
		}

		public AIScriptToken(float value)
		{
			this.Type = AIScriptTokenType.NUMERIC;
			this.Value = value;
            this.Int_Value = 0;
            this.FuncType = AIScriptTokenFuncType.NONE;
            this.VariableType = AIScriptTokenVariableType.NONE;
            this.IsNot = false;
        }

        /// <summary>
        /// The argument kind is stored as its enum number in Value, which is a float;
        /// translateIntoTokenBase casts it back through int.
        /// </summary>
        public AIScriptToken(AIScriptTokenArgType arg, bool isNot)
        {
            this.Type = AIScriptTokenType.ARG;
			this.Value = (int)arg;
            this.Int_Value = 0;
            this.FuncType = AIScriptTokenFuncType.NONE;
            this.VariableType = AIScriptTokenVariableType.NONE;
            this.IsNot = isNot;
        }

        public AIScriptToken(AIScriptTokenFuncType funcType, int refNum)
        { 
			this.Type = AIScriptTokenType.FUNC;
			// The function's reference number (its argument count) goes into Value.
			this.Value = refNum;
            this.Int_Value = 0;
            this.FuncType = funcType;
			this.VariableType = AIScriptTokenVariableType.NONE;
            this.IsNot = false;
        }

        public AIScriptToken(AIScriptTokenVariableType valType)
        {
            this.Type = AIScriptTokenType.VARIABLE;
            this.Value = 0;
            this.Int_Value = 0;
            this.FuncType = AIScriptTokenFuncType.NONE;
            this.VariableType = valType;
            this.IsNot = false;
        }

        /// <summary>
        /// id must be decimal integer text: int.Parse throws FormatException on anything else and
        /// OverflowException outside the int range. The number goes to Int_Value, not Value.
        /// </summary>
        public AIScriptToken(string id, bool isNot)
        {
            this.Type = AIScriptTokenType.ID;
            this.Value = 0;
            this.Int_Value = int.Parse(id);
            this.FuncType = AIScriptTokenFuncType.NONE;
            this.VariableType = AIScriptTokenVariableType.NONE;
            this.IsNot = isNot;
        }

        public AIScriptTokenType Type
		{
			get; set;
		}

		public float Value
		{
			get; set;
        }

        public int Int_Value
        {
            get; set;
        }

        public AIScriptTokenFuncType FuncType
		{
			get; set;
		}

        public AIScriptTokenVariableType VariableType
        {
            get; set;
        }

        /// <summary>
        /// Only the ARG and ID constructors set this flag; every other kind keeps false.
        /// </summary>
        public bool IsNot
        {
            get;
            private set;
        }


        /// <summary>
        /// Ranks types as follows: OR -3, AND -2, the five comparisons -1, PLUS and MINUS 0, MULTI
        /// and DIV 2, MAX and MIN 3, FUNC 6. Every other type, numbers included, gets 0.
        /// AIScriptTokenBase.Priority repeats the same table, so the two must change together.
        /// </summary>
        public int Priority
        {
           get
            {
                switch (this.Type)
                {
                    case AIScriptTokenType.OR:
                        return -3;
                    case AIScriptTokenType.AND:
                        return -2;
                    case AIScriptTokenType.PLUS:
                        return 0;
                    case AIScriptTokenType.MINUS:
                        return 0;
                    case AIScriptTokenType.MULTI:
                        return 2;
                    case AIScriptTokenType.DIV:
                        return 2;
                    case AIScriptTokenType.MORE_THAN:
                        return -1;
                    case AIScriptTokenType.LESS_THAN:
                        return -1;
                    case AIScriptTokenType.MORE_EQUAL:
                        return -1;
                    case AIScriptTokenType.LESS_EQUAL:
                        return -1;
                    case AIScriptTokenType.EQUAL:
                        return -1;
                    case AIScriptTokenType.MAX:
                        return 3;
                    case AIScriptTokenType.MIN:
                        return 3;
                    case AIScriptTokenType.FUNC:
                        return 6;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Picks a dedicated subclass for NUMERIC, ARG, FUNC, VARIABLE and ID. Every other type,
        /// operators included, becomes an AIScriptOperatorSymbolToken that keeps only its type.
        /// </summary>
        public AIScriptTokenBase translateIntoTokenBase()
        {
            switch (this.Type)
            {
                case AIScriptTokenType.NUMERIC:
                    return new AIScriptNumericToken(this.Value);

                case AIScriptTokenType.ARG:
                    return new AIScriptArgumentToken((AIScriptTokenArgType)(int)this.Value, this.IsNot);

                case AIScriptTokenType.FUNC:
                    return new AIScriptFunctionToken(this.FuncType, (int)this.Value);

                case AIScriptTokenType.VARIABLE:
                    return new AIScriptVariableToken(this.VariableType);

                case AIScriptTokenType.ID:
                    // The ID is turned back into text and parsed again by AIScriptIDToken, so the
                    // number survives the round trip.
                    return new AIScriptIDToken(this.Int_Value.ToString(), this.IsNot);

            }
            return new AIScriptOperatorSymbolToken(this.Type);
        }
		
	}

    /// <summary>
    /// The subclass form of a token; Type and Value are fixed once constructed. The constructor is
    /// protected, so instances come from the subclasses or from Clone.
    /// </summary>
    public class AIScriptTokenBase
    {
        protected AIScriptTokenBase(AIScriptTokenType type, float value)
        {
            this.Type = type;
            this.Value = value;
        }

        public AIScriptTokenType Type
        {
            get;
            private set;
        }

        public float Value
        {
            get;
            private set;
        }

        public int Priority
        {
            get
            {
                switch (this.Type)
                {
                    case AIScriptTokenType.OR:
                        return -3;
                    case AIScriptTokenType.AND:
                        return -2;
                    case AIScriptTokenType.PLUS:
                        return 0;
                    case AIScriptTokenType.MINUS:
                        return 0;
                    case AIScriptTokenType.MULTI:
                        return 2;
                    case AIScriptTokenType.DIV:
                        return 2;
                    case AIScriptTokenType.MORE_THAN:
                        return -1;
                    case AIScriptTokenType.LESS_THAN:
                        return -1;
                    case AIScriptTokenType.MORE_EQUAL:
                        return -1;
                    case AIScriptTokenType.LESS_EQUAL:
                        return -1;
                    case AIScriptTokenType.EQUAL:
                        return -1;
                    case AIScriptTokenType.MAX:
                        return 3;
                    case AIScriptTokenType.MIN:
                        return 3;
                    case AIScriptTokenType.FUNC:
                        return 6;
                    default:
                        return 0;
                }
            }
        }


        /// <summary>
        /// The base conversion keeps only Type; each subclass whose Value or extra fields matter
        /// overrides it.
        /// </summary>
        public virtual AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.Type);
        }
        /// <summary>
        /// Gives a plain AIScriptTokenBase with the same type and value; each subclass overrides
        /// this to return its own class.
        /// </summary>
        public virtual AIScriptTokenBase Clone()
        {
            return new AIScriptTokenBase(this.Type,this.Value);
        }

    }



    /// <summary>
    /// Token for operators and other symbols; its Value is always 0.
    /// </summary>
    public class AIScriptOperatorSymbolToken : AIScriptTokenBase
    {
        public AIScriptOperatorSymbolToken(AIScriptTokenType type) : base(type, 0)
        { 
        }

        public override AIScriptTokenBase Clone()
        {
            return new AIScriptOperatorSymbolToken(this.Type);
        }
    }

    /// <summary>
    /// Numeric literal; the number lives in the base Value.
    /// </summary>
    public class AIScriptNumericToken : AIScriptTokenBase
    {
        public AIScriptNumericToken(float value) : base(AIScriptTokenType.NUMERIC, value)
        { }


        public override AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.Value);
        }
        public override AIScriptTokenBase Clone()
        {
            return new AIScriptNumericToken(this.Value);
        }
    }

    /// <summary>
    /// FUNC token whose reference count is held both in Value and in the public field ArgCount.
    /// ConvertToAIScriptToken reads Value, while Clone reads ArgCount.
    /// </summary>
    public class AIScriptFunctionToken : AIScriptTokenBase
    {
        public AIScriptTokenFuncType FuncType;
        public int ArgCount;

        public AIScriptFunctionToken(AIScriptTokenFuncType funcType, int refNum) : base(AIScriptTokenType.FUNC, refNum)
        {
            this.FuncType = funcType;
            this.ArgCount = refNum;
        }

        public override AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.FuncType,(int)this.Value);
        }

        public override AIScriptTokenBase Clone()
        {
            return new AIScriptFunctionToken(this.FuncType, this.ArgCount);
        }
    }




    /// <summary>
    /// ID token: the parsed number is held in ID, and the base Value stays 0. The constructor
    /// parses id with int.Parse, so non-numeric text throws.
    /// </summary>
    public class AIScriptIDToken : AIScriptTokenBase
    {
        public int ID;

        public bool IsNot
        {
            get;
            private set;
        }

        public AIScriptIDToken(string id, bool isNot) : base(AIScriptTokenType.ID, 0)
        {
            this.ID = int.Parse(id);
            this.IsNot = isNot;
        }

        public override AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.ID.ToString(), this.IsNot);
        }

        public override AIScriptTokenBase Clone()
        {
            return new AIScriptIDToken(this.ID.ToString(), this.IsNot);
        }
    }

    /// <summary>
    /// Argument token; the argument kind is held in ArgumentType and, as a number, in Value.
    /// </summary>
    public class AIScriptArgumentToken : AIScriptTokenBase
    {
        public AIScriptTokenArgType ArgumentType;

        public bool IsNot
        {
            get;
            private set;
        }

        public AIScriptArgumentToken(AIScriptTokenArgType arg,bool isNot) : base(AIScriptTokenType.ARG, (int)arg)
        {
            this.ArgumentType = arg;
            this.IsNot = isNot;
        }

        public override AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.ArgumentType, this.IsNot);
        }

        public override AIScriptTokenBase Clone()
        {
            return new AIScriptArgumentToken(this.ArgumentType, this.IsNot);
        }
    }

    /// <summary>
    /// Variable token; the variable kind is held only in VariableType, and Value stays 0.
    /// </summary>
    public class AIScriptVariableToken : AIScriptTokenBase
    {
        public AIScriptTokenVariableType VariableType;

        public AIScriptVariableToken(AIScriptTokenVariableType valType) : base(AIScriptTokenType.VARIABLE, 0)
        {
            this.VariableType = valType;
        }

        public override AIScriptToken ConvertToAIScriptToken()
        {
            return new AIScriptToken(this.VariableType);
        }

        public override AIScriptTokenBase Clone()
        {
            return new AIScriptVariableToken(this.VariableType);
        }
    }
}
