/*
 * Lets the user pick a saved status from a generic chooser. Open reverses the list it receives and
 * passes it on. Each entry is labelled with its id, its name and its creation time with the first
 * two date fields swapped.
 */
using System.Collections.Generic;
using Jalnolin.Common.Ui;
using Stories.Framework.Api;

namespace Jalnolin.Authoring.Ui
{
    public class StatusChooserDialog : GenericChooserDialog<StatusResponse>
    {
        #region Public methods

        public void Open(List<StatusResponse> statuses, System.Action<StatusResponse> onStatusChosen,
            System.Action onCancelClicked = null)
        {
            // Reverse changes the caller's list in place, so the caller sees the reversed order
            // too.
            statuses.Reverse();
            base.Open(statuses, displayDelegate, onStatusChosen, onCancelClicked);
        }

        #endregion

        #region Private methods

        private string displayDelegate(StatusResponse status)
        {
            return string.Format("Save {0} {1}: {2}", status.Id, status.Name, beautifyTime(status.Created));
        }

        private string beautifyTime(string time)
        {
            var parts = time.Split('/', ' ', ':');
            // Splits on '/', ' ' and ':' and swaps the first two fields, so "a/b/c d:e:f" becomes
            // "b/a/c d:e:f". The time needs at least six parts.
            return string.Format("{0}/{1}/{2} {3}:{4}:{5}", parts[1], parts[0], parts[2], parts[3], parts[4], parts[5]);
        }

        #endregion
    }
}
