/*
 * Holds a list of asset names to load and an optional callback for when loading ends.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class SealedClassSelectLoadRequest
    {
        public List<string> LoadAssetList { get; private set; } = new List<string>();

        public Action LoadEndCallback { get; set; } = null;
    }
}
