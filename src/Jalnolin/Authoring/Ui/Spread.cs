/*
 * Shows one spread of the book as up to two Page views and keeps them in step with the spread's
 * data. Assigning Data shows or hides each page by the spread type's flags. It also hands each
 * present page the default page and font settings before that page's data. On Normal spreads,
 * moving an element across the centre reattaches it to the other page, and every move is reposted
 * as ElementMoved. ShowElementHierarchy opens the hierarchy panel for this spread's data.
 */
using System;
using System.Collections.Generic;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Page = Jalnolin.Authoring.Ui.Page;

namespace Jalnolin.Authoring.Ui
{
	[RequireComponent(typeof(RectTransform))]
	public class Spread : MonoBehaviour,
						  IMessageReceiver<Element, Vector3>, IMessageReceiver
	{
		#region Instance variables

		private Framework.Spread   data;
		private PageSettings       defaultPageSettings;
		private Framework.FontStyle defaultFontSettings;

		[SerializeField]
		private Page leftPage;

		[SerializeField]
		private Page rightPage;

		[SerializeField]
		private SpreadHierarchyPanel hierarchyPanel;

		private RectTransform rectTransform;

		#endregion

		#region Properties

		public Framework.Spread Data
		{
			get { return data; }
			set
			{
				data = value;
				updateData();
			}
		}

		public BackgroundSettings? LeftPageBackgroundSettings { set { leftPage.BackgroundSettings = value; } }
		public BackgroundSettings? RightPageBackgroundSettings { set { rightPage.BackgroundSettings = value; } }

		public PageSettings DefaultPageSettings
		{
			get { return defaultPageSettings; }
			set
			{
				defaultPageSettings = value;
				// Pages without data are skipped here; they receive the defaults in updateData
				// once data is assigned.
				if(leftPage.Data != null) { leftPage.DefaultSettings = value; }
				if(rightPage.Data != null) { rightPage.DefaultSettings = value; }
			}
		}

		public Framework.FontStyle DefaultFontSettings
		{
			get { return defaultFontSettings; }
			set
			{
				defaultFontSettings = value;
				if(leftPage.Data != null) { leftPage.DefaultFontSettings = value; }
				if(rightPage.Data != null) { rightPage.DefaultFontSettings = value; }
			}
		}

		public List<string> Playlist
		{
			get { return data.Playlist; }
			set { data.Playlist = value; }
		}

		public RectTransform RectTransform
		{
			get
			{
				if(rectTransform == null) { rectTransform = GetComponent<RectTransform>(); }
				return rectTransform;
			}
		}

		/// <summary>
		/// A left page exists when the type includes the BackCover flag, and a right page when it
		/// includes FrontCover.
		/// </summary>
		private bool hasLeftPage  => data.Type.HasFlag(Framework.Spread.Types.BackCover);
		private bool hasRightPage => data.Type.HasFlag(Framework.Spread.Types.FrontCover);

		#endregion

		#region Instance methods

		private void Awake()
		{
			this.AddObserver<Element, Vector3>(Events.MoveElement);
			this.Observe(Events.ShowElementHierarchy);

			// Both pages stay hidden until Data is assigned.
			leftPage.SetActive(false);
			rightPage.SetActive(false);
		}

		private void OnDestroy()
		{
			this.RemoveObserver<Element, Vector3>(Events.MoveElement);
			this.StopObserving(Events.ShowElementHierarchy);
		}

		public void Clear()
		{
			if(data == null) { return; }

			if(hasLeftPage) { leftPage.Clear(); }
			if(hasRightPage) { rightPage.Clear(); }
		}

		private void updateData()
		{
			leftPage.SetActive(hasLeftPage);
			rightPage.SetActive(hasRightPage);

			if(hasLeftPage)
			{
				// Defaults are assigned before Data, so they are already in place when the page
				// receives its data.
				leftPage.DefaultSettings = DefaultPageSettings;
				leftPage.DefaultFontSettings = DefaultFontSettings;
				leftPage.Data = data.LeftPage;
			}

			if(hasRightPage)
			{
				rightPage.DefaultSettings = DefaultPageSettings;
				rightPage.DefaultFontSettings = DefaultFontSettings;
				rightPage.Data = data.RightPage;
			}
		}

		private void moveElement(Element element, Vector3 oldPosition)
		{

			// Elements are reattached between pages only on spreads of the Normal type.
			if(data.Type == Framework.Spread.Types.Normal)
			{
				// Mathf.Sign gives 1 for zero or positive values and -1 for negative ones, so diff
				// is -2, 0 or 2. Example: an element dragged from x = 3 to x = -2 gives -1 - 1 =
				// -2 and moves from the right page to the left.
				float diff = Mathf.Sign(element.transform.localPosition.x) - Mathf.Sign(oldPosition.x);

				if(diff < 0f)
				{
					// The element is attached to the left page only if the right page actually
					// detached it.
					if(rightPage.DetachElement(element))
					{
						leftPage.AttachElement(element);
					}
				}
				else if(diff > 0f)
				{
					if(leftPage.DetachElement(element))
					{
						rightPage.AttachElement(element);
					}
				}
			}

			// Posted for every move, whether or not the element changed page.
			this.Post(Events.ElementMoved, element, oldPosition);
			Analytics.LogEvent(Analytics.Actions.MoveElement);
		}

		public void Resize(Framework.Spread.Types type, Vector2 pageSize)
		{
			// Which pages are resized follows the type argument, not the current data's type.
			if(type.HasFlag(Framework.Spread.Types.BackCover))
			{
				((RectTransform) leftPage.transform).sizeDelta = pageSize;
			}

			if(type.HasFlag(Framework.Spread.Types.FrontCover))
			{
				((RectTransform) rightPage.transform).sizeDelta = pageSize;
			}
		}

		public void StopElements()
		{
			if(data == null) { return; }

			if(hasLeftPage) { leftPage.StopElements(); }
			if(hasRightPage) { rightPage.StopElements(); }
		}

		#endregion

		#region IMessageReceiver implementation

		public void onMessageReceived(int messageType, Element payload1, Vector3 payload2)
		{
			switch((Events) messageType)
			{
				case Events.MoveElement:
					moveElement(payload1, payload2);
					break;
			}
		}

		public void onMessageReceived(int messageType)
		{
			switch((Events) messageType)
			{
				case Events.ShowElementHierarchy:
					hierarchyPanel.Open(data);
					break;
			}
		}

		#endregion
	}
}
