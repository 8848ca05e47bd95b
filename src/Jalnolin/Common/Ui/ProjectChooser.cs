/*
 * Specializes the generic chooser for projects, labelling each one by its title and, with the
 * filtering overload, loading its cover by id.
 */
using System;
using System.Collections.Generic;

using Stories.Framework.Api;

using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui {
	public class ProjectChooser : GenericChooser<Project> {

		public void Open(List<Project> projects, Action<Project> onProjectChosen, bool filterActivity, Action onCancelClicked = null) {
			base.Open (projects, displayDelegate, displayImageDelegate, filterActivity, onProjectChosen, onCancelClicked);
		}

		public void Open(List<Project> projects, Action<Project> onProjectChosen, Action onCancelClicked = null) {
			base.Open (projects, displayDelegate, onProjectChosen, onCancelClicked);
		}

		private string displayDelegate(Project project) {
			return project.Title;
		}

		/// <summary>
		/// A project without a cover yields null, which the entry treats as no image.
		/// </summary>
		private string displayImageDelegate(Project project) {
			if (project.Cover != null)
				return project.Cover.Id;
			return null;
		}

	}
}
