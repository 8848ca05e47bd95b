/*
 * Creates a book's rendered spreads on demand and keeps only a window around the focused spread
 * alive: the previous, current and next entries. The spreads list has one slot per book spread,
 * null for unloaded ones, and the indexer hands these entries to callers. Init must run before any
 * focus call. Each focus moves the index by one, destroys the spread that left the window and
 * spawns the one that entered it.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(Canvas))]
    public class BookRenderer : MonoBehaviour {
        private int currentSpreadIndex;

        [SerializeField]
        private GameObject spreadPrefab;
        private Framework.Book bookData;
        private Canvas canvas;

        private Vector3 defaultSpreadPosition;
        private Vector3 defaultSpreadOffset;
        
        /// <summary>
        /// One entry per book spread; null marks a spread that hasn't been spawned.
        /// </summary>
        private readonly List<Spread> spreads = new List<Spread>();

        public Spread this[int i] => spreads[i];

        private void Awake() {
            // Fixed offset added to every spread's local position.
            defaultSpreadOffset = new Vector3(3000, 3000, 0);
            canvas = GetComponent<Canvas>();
        }
        
        /// <summary>
        /// Returns the centers of spreadIndex and spreadIndex + 1; out-of-range or unloaded entries
        /// give Vector3.zero.
        /// </summary>
        public Vector3[] GetSpreadCenter(int spreadIndex) {
            return new Vector3[] {
                calculateSpreadCenter(spreadIndex),
                calculateSpreadCenter(spreadIndex + 1)
            };
        }
        
        private Vector3 calculateSpreadCenter(int spreadIndex) {
            return spreads.InRange(spreadIndex) && spreads[spreadIndex] != null ? spreads[spreadIndex].transform.position : Vector3.zero;
        }

        /// <summary>
        /// Spawns the spread at spreadIndex and its neighbours where they exist. Example with 10
        /// spreads and spreadIndex 9: spreads 8 and 9 are spawned, and there is no next one.
        /// </summary>
        public void Init(Framework.Book bookData, int spreadIndex) {
            this.bookData = bookData;
            // Spread n is placed at n * defaultSpreadPosition + defaultSpreadOffset, where the
            // step is the page width and height scaled by the spacing modifier.
            defaultSpreadPosition = Vector3.right * bookData.Size.X * Config.SpreadSpaceModifier;
            defaultSpreadPosition += Vector3.up * bookData.Size.Y * Config.SpreadSpaceModifier;
            Debug.Log(defaultSpreadPosition);
            for (int i = 0; i < bookData.Spreads.Count; i++) {
                spreads.Add(null);
            }
            if (spreadIndex > 0) {
                spreads[spreadIndex - 1] = spawnSpread(bookData.Spreads[spreadIndex - 1]);
            }
            spreads[spreadIndex] = spawnSpread(bookData.Spreads[spreadIndex]);
            if (spreadIndex < bookData.Spreads.Count - 1) {
                spreads[spreadIndex + 1] = spawnSpread(bookData.Spreads[spreadIndex + 1]);
            }
            currentSpreadIndex = spreadIndex;
        }
        
        private Spread spawnSpread(Framework.Spread spreadData) {
            // The index comes from IndexOf, so if the same spread object appears twice in the
            // book, both calls resolve to its first position.
            int index = bookData.Spreads.IndexOf(spreadData);
            var spread = spreadPrefab.Spawn<Spread>(transform);
            spread.DefaultFontSettings = bookData.Settings.Font;
            spread.PageSize = (Vector2) bookData.Size;
            spread.Canvas = canvas;
            spread.transform.localPosition = defaultSpreadPosition * index + defaultSpreadOffset;
            spread.name = $"Spread {index + 1}";
            spread.DefaultSettings = bookData.Settings;
            spread.Data = new Spread.SpreadData {
                LeftPageData = spreadData.LeftPage,
                RightPageData = spreadData.RightPage
            };
            spreads[index] = spread;
            return spread;
        }
        
        /// <summary>
        /// Provides new spread for rendering
        /// </summary>
        [ContextMenu("Next Page")]
        public int FocusNextSpread() {
            focusSpread(1);
            return currentSpreadIndex;
        } 
        
        /// <summary>
        /// Provides new spread for rendering
        /// </summary>
        [ContextMenu("Previous Page")]
        public int FocusPreviousSpread() {
            focusSpread(-1);
            return currentSpreadIndex;
        }

        /// <summary>
        /// Example moving forward from spread 3: the index becomes 4, spread 2 is unloaded and
        /// spread 5 is loaded if it exists. Moving back from 3: the index becomes 2, spread 4 is
        /// unloaded and spread 1 is loaded. The new index itself isn't range-checked here.
        /// </summary>
        private void focusSpread(int diff) {
            currentSpreadIndex += diff;
            //unload if exists
            int unloadingIndex = currentSpreadIndex - diff * 2;
            if (spreads.InRange(unloadingIndex) && spreads[unloadingIndex] != null) {
                unloadSpread(unloadingIndex);
            }
            //load if not exists
            int loadingIndex = currentSpreadIndex + diff;
            if (spreads.InRange(loadingIndex) && spreads[loadingIndex] == null) {
                spreads[loadingIndex] = spawnSpread(bookData.Spreads[loadingIndex]);
            }
        }
        
        /// <summary>
        /// Clears the spread before destroying its game object; the list slot keeps the reference.
        /// </summary>
        private void unloadSpread(int index) {
            var unloadingSpread = spreads[index];
            unloadingSpread.Clear();
            Destroy(unloadingSpread.gameObject);
        }
    }
}
