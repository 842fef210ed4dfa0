// Stand-in for the game's server (not rebuilt): the answers of the shop, card packs, lottery and the tutorial's mail and pack.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> shopRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
        };
    }
}
