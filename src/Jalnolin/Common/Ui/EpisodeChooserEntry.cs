/*
 * List entry type for episodes that adds nothing to GenericChooserEntry.
 */
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui {
    public class EpisodeChooserEntry : GenericChooserEntry<Episode> {
    }
}
