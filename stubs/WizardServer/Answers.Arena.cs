// Stand-in for the game's server (not rebuilt): the answers of the arena screens (colosseum, two pick, sealed).
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> arenaRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
        };
    }
}
