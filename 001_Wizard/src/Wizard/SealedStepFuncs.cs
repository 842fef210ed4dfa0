/*
 * Pairs a coroutine-returning init callback with a final action; both are fixed at construction,
 * as their setters are private.
 */
namespace Wizard
{
    using System;
    using System.Collections;
    using Wizard.DeckCardEdit;


    public class SealedStepFuncs
    {
        public SealedStepFuncs(Func<IEnumerator> initFunc, Action finalFunc)
        {
            InitFunc = initFunc;
            FinalFunc = finalFunc;
        }

        public Func<IEnumerator> InitFunc { get; private set; }
        public Action FinalFunc { get; private set; }
    }
}
