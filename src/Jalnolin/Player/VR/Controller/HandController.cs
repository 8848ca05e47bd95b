using UnityEngine;
using UnityEngine.UI;
using Jalnolin.Player.Rendering;
using Jalnolin.Player.VR.Data;
using Prime31.MessageKitLite;

namespace Jalnolin.Player.VR.Controller
{
	/// <summary>
	/// Drives one hand. The right hand points, activates page elements and UI buttons, and
	/// teleports. The left hand turns spreads with its joystick. Nothing runs until startController
	/// is called.
	/// </summary>
	public class HandController : MonoBehaviour, IMessageReceiver
	{

		///Assign which hand to player: left or right.
		[SerializeField]
		private OVRInput.Controller touchController;


	    ///Name of the trigger button to be identified based on which hand
		private string triggerName;


	    ///Where the raycast hits will point to, on which the player selects something with
		[SerializeField]
		private GameObject raycastHitPoint;


	    ///Reference to the material of raycasthitpoint to be modified
		private Renderer raycastHitPointRenderer;



		[Header("Hand Controller Settings")]

		///Max Radius it will raycast. Defaults to 30m.
		[SerializeField]
		private float grabRadius;

		///Mask to denote to start interaction radius of the raycast. Defaults to "Everything".
		[SerializeField]
		private LayerMask grabMask;


		///Control method: raycast or spherecast.
		[SerializeField] 
		private Control_Method ControlMethod;

		///If terrain or wall is targeted, what should be the radial size of maximum size of the raycasthitpoint
		[SerializeField]
		private float terrainRaycastPointScale;

		///Raycast hit color for interactive pages
		[SerializeField]
		private Color interactableColor;

		///Raycast hit color for terrains and walls to move and jump users to
		[SerializeField]
		private Color nonInteractableColor;

		///Player object
		private GameObject Player;


		///Flag to denote if left joystick is in use by the player
		private bool leftXaxisinuse;

		///Flag to denote if controller is enabled or not
		private bool controllerenabled;

		///Flag to denote if page transition is happening, so that it cannot be interrupted by the user.
		private bool isTransitioning;

		/// a bool to prevent double page turns when finger is counted as pressing consecutive page turn buttons
       	private bool m_RocketAnimationIsProgress;

        ///Flag to denote if page is jumping to another page or not
		private bool jumpingToPage;


		///Vector of point to move user to
		Vector3 pointtomove = Vector3.zero;

		///Interactable object selected by the raycast
		GameObject selectedinteractable;

		///Original size of the selector object
		Vector3 originalRaycastPointScale;



		void Awake()
		{
			// These page-turn events keep isTransitioning in step, so joystick page requests are
			// ignored from a Next/Previous request until PageTurned arrives.
			this.Observe(new Events[] { Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned });
		}

		void OnDestroy()
		{
			this.StopObserving(new Events[] { Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned });
		}

		/// <summary>
		/// Function to start controller and make it respond to controls
		/// </summary>
		public void startController() {
			if (ControlMethod == Control_Method.Raycast)
			{
				// In Raycast mode the marker is always child 0, replacing the serialized
				// reference, so the prefab must keep the marker first.
				raycastHitPoint = this.transform.GetChild(0).gameObject;
				raycastHitPointRenderer = raycastHitPoint.GetComponent<Renderer>();
				// The base scale is captured once. Terrain hits multiply this stored value and
				// other hits restore it, so repeated hits never compound the scale.
				originalRaycastPointScale = raycastHitPoint.transform.localScale;
			}
			if (ControlMethod == Control_Method.Spherecast && raycastHitPoint)
			{
				raycastHitPoint.SetActive(false);
			}


			if (touchController == OVRInput.Controller.RTouch)
			{
				triggerName = "RHandTrigger";
			}
			else
			{
				triggerName = "LHandTrigger";
			}
			controllerenabled = true;
		}


		private void Update()
		{
			//If the start controller starting touch controllers function if called...
			if (controllerenabled)
			{

				//The continuous running functions: always make it responsive
				LeftJoystickControl();
				// ButtonDetect runs before ControllerRaycast, so a press acts on the target found
				// in the previous frame.
				ButtonDetect();

				//Update hands
				UpdateHand();

				//Raycast control method defines if the raycast is used to point to items 
				if (ControlMethod == Control_Method.Raycast)
				{
					ControllerRaycast();
				}
			}
		}


		///Update singular hand like bone position and rotation
		private void UpdateHand()
		{
			// This is a local pose, so the hands follow their parent pivot when it is moved or
			// turned.
			transform.localPosition = OVRInput.GetLocalControllerPosition(touchController);
			transform.localRotation = OVRInput.GetLocalControllerRotation(touchController);
		}

		///Logic for spherecasting or raycasting
		private void ControllerRaycast()
		{
			Vector3 fwd = transform.TransformDirection(Vector3.forward);

			//Declare origin and direction of the ray
			Ray ray = new Ray(transform.position, fwd);

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, grabRadius, grabMask))
			{
				Debug.Log("Hit Something");

				raycastHitPoint.SetActive(true);
				raycastHitPoint.transform.position = hit.point;

				// Hits on any other layer change only the marker position, leaving
				// selectedinteractable and pointtomove as they were.
				if (hit.collider.gameObject.layer == LayerMask.NameToLayer("BookDisplay"))
				{
					if (VRController.instance.getInteractionManager() == null)
					{
						Debug.Log("INTERACTION MANAGER NULL!!");
					}

					// The hit is converted into the page's local space so the interaction manager
					// can map it onto the spread. The Page component is looked up on the
					// collider's parent.
					Vector3 localHit = hit.transform.InverseTransformPoint(hit.point);
					Collider coll;

					Jalnolin.Player.Display.Page pageController = hit.transform.parent.GetComponent<Jalnolin.Player.Display.Page>();

					VRController.instance.getInteractionManager().raycastToRenderingSpread(pageController.RenderedSpread, pageController.PageType, localHit,out coll);

					// When no element lies under the point, the previous selection is kept.
					if (coll != null)
					{
						selectedinteractable = coll.gameObject;
					}
					pointtomove = Vector3.zero;
					if (ControlMethod == Control_Method.Raycast)
					{
						raycastHitPoint.transform.localScale = originalRaycastPointScale;
					}

				}
				else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
				{
					Debug.Log("Hitting terrain");
					pointtomove = hit.point;
					selectedinteractable = null;
					if (ControlMethod == Control_Method.Raycast)
					{
						// For example, a base scale of 0.1 with terrainRaycastPointScale 3 gives a
						// 0.3 marker on terrain.
						raycastHitPoint.transform.localScale = originalRaycastPointScale * terrainRaycastPointScale;
					}

				}
				else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
				{
					Debug.Log("Hitting UI");

					Collider coll = hit.collider;
					if (coll != null)
					{
						selectedinteractable = coll.gameObject;
					}
					pointtomove = Vector3.zero;
					if (ControlMethod == Control_Method.Raycast)
					{
						raycastHitPoint.transform.localScale = originalRaycastPointScale;
					}

				}
			}
			else
			{
				// Clearing both makes A and B do nothing while the ray hits nothing.
				raycastHitPoint.SetActive(false);
				pointtomove = Vector3.zero;
				selectedinteractable = null;
			}
		}

		///Helper function for detecting button presses.
		private void ButtonDetect()
		{
			if (touchController == OVRInput.Controller.RTouch)
			{
				// Only the right hand selects, activates and teleports. It uses
				// raycastHitPointRenderer, which is set only in Raycast mode, the only mode that
				// selects.
				if (selectedinteractable != null)
				{
					if (selectedinteractable.GetComponent<Element>())
					{
						raycastHitPointRenderer.material.color = interactableColor;

						if (OVRInput.GetDown(OVRInput.RawButton.A))
						{
							selectedinteractable.GetComponent<Element>().Interact();
							selectedinteractable = null;
						}

					}
					else if (selectedinteractable.GetComponent<Button>())
					{
						raycastHitPointRenderer.material.color = interactableColor;
						if (OVRInput.GetDown(OVRInput.RawButton.A))
						{
							selectedinteractable.GetComponent<Button>().onClick.Invoke();
							selectedinteractable = null;
						}
					}
					else
					{
						raycastHitPointRenderer.material.color = nonInteractableColor;
					}
				}
				else if (ControlMethod == Control_Method.Raycast)
				{
					raycastHitPointRenderer.material.color = nonInteractableColor;
				}

				if (OVRInput.GetDown(OVRInput.RawButton.B))
				{
					// Vector3.zero means "no target", so a terrain hit exactly at the world origin
					// cannot be teleported to.
					if (pointtomove != Vector3.zero)
					{

						// This lifts the pivot 1.5 units above the hit, e.g. ground at (4,0,2)
						// moves the pivot to (4,1.5,2).
						pointtomove += new Vector3(0, 1.5f, 0);
						VRController.instance.moveToPoint(pointtomove);
						pointtomove = Vector3.zero;
					}
				}
				else if (OVRInput.GetDown(OVRInput.RawButton.RThumbstick))
				{
					// Clicking the right stick turns the whole parent pivot 180° about world up. B
					// takes priority when both are pressed in the same frame.
					this.transform.parent.Rotate(Vector3.up, 180, Space.World);

				}
			}
		}


		///Helper function ot check joystick movement to move pages forward and backward for left hand.
		private void LeftJoystickControl()
		{
			if (touchController == OVRInput.Controller.LTouch)
			{

				//Detect movements and see if trigger is currently not being used
				if (Input.GetAxisRaw("LHandJoystickX") == 0)
				{
					leftXaxisinuse = false;
				}
				else if (Input.GetAxisRaw("LHandJoystickX") > 0 && !OVRInput.Get(OVRInput.RawButton.LThumbstick) && !leftXaxisinuse )
				{
					// The latch is not set when a turn is in progress, so a push held through a
					// transition fires as soon as it ends.
					if (isTransitioning == true || m_RocketAnimationIsProgress || jumpingToPage)
					{
						return;
					}

					Debug.Log("LTouch change page >0");
					leftXaxisinuse = true;
					// Only the sign of this value decides the direction in requestChangePageVR.
					VRController.instance.requestChangePageVR(Input.GetAxis("LHandJoystickX"));
				}
				else if (Input.GetAxisRaw("LHandJoystickX") < 0 && !OVRInput.Get(OVRInput.RawButton.LThumbstick) && !leftXaxisinuse)
				{
					if (isTransitioning == true || m_RocketAnimationIsProgress || jumpingToPage)
					{
						return;
					}

					Debug.Log("LTouch change page <0");
					leftXaxisinuse = true;
					VRController.instance.requestChangePageVR(Input.GetAxis("LHandJoystickX"));
				}
				else if (leftXaxisinuse)
				{
					Debug.Log("Left Axis in Use");
				}
			}
		}


		public void onMessageReceived(int messageType)
		{
			switch ((Events)messageType) {
				case Events.NextPageRequested:
					isTransitioning = true;
					break;
				case Events.PreviousPageRequested:
					isTransitioning = true;
					break;
				case Events.PageTurned:
					isTransitioning = false ;
					break;
				default:
					break;
			}
		}
	}
}
