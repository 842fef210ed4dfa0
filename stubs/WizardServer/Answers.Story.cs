// Stand-in for the game's server (not rebuilt): the answers of the story screens.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> storyRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
        };
    }
}
