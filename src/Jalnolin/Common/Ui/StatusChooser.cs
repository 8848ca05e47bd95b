/*
 * Lists saved statuses in reversed order, each labelled as "Save id: day/month/year hour:minute".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Stories.Framework.Api;

namespace Jalnolin.Common.Ui {
	public class StatusChooser : GenericChooser<StatusResponse> {

		public void Open(List<StatusResponse> statuses, Action<StatusResponse> onStatusChosen, Action onCancelClicked = null) {
			// Reverses the caller's list in place, not a copy.
			statuses.Reverse();
			base.Open(statuses, displayDelegate, onStatusChosen, onCancelClicked);
		}

		private string displayDelegate(StatusResponse status) {
			Debug.Log(status.Name);
			return string.Format("Save {0}: {1}", status.Id, beautifyTime(status.Created));
		}

		/// <summary>
		/// Splitting a YYYY-MM-DDThh:mm:ss timestamp on these separators puts year, month, day,
		/// hour and minute at indexes 0 to 4; fewer than five parts throws.
		/// </summary>
		private string beautifyTime(string time) {
			var splitted = time.Split(new[]{'-', 'T', ':', '+'});
			return string.Format("{0}/{1}/{2} {3}:{4}", splitted[2], splitted[1], splitted[0], splitted[3], splitted[4]);
		}
	}
}
