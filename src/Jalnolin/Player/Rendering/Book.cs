/*
 * On Start, walks the spreads of the assigned Data and passes each one, with the index IndexOf
 * finds for it, to spawnSpread; Data must be set before Start runs.
 */
using System;
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using Spread = Jalnolin.Framework.Spread;

namespace Jalnolin.Player.Rendering {
    public class Book : MonoBehaviour {
        [SerializeField] private GameObject spreadPrefab;
        private int currentSpread;

        public Framework.Book Data { get; set; }

        private void Start() {
            Data.Spreads.ForEach(x => spawnSpread(x, Data.Spreads.IndexOf(x)));
        }

        private void spawnSpread(Framework.Spread spreadData, int index) {
        }
    }
}
