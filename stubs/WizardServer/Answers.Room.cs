// Stand-in for the game's server (not rebuilt): the answers of the room match, convention room, friend battle invite and battle recovery.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> roomRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
        };
    }
}
