using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Player.VR.Data;

namespace Jalnolin.Player.VR.Controller
{
	/// <summary>
	/// A persistent singleton. It spawns both hands under the camera rig, mounts the loaded book on
	/// the left hand, and tracks the spread index against the spread count for joystick navigation.
	/// </summary>
	public class VRController : MonoBehaviour, IMessageReceiver, IMessageReceiver<Jalnolin.Player.Display.Book>, IMessageReceiver<InteractionManager>, IMessageReceiver<Jalnolin.Framework.Book> , 
	IMessageReceiver<string>, IMessageReceiver<string,Transform>, IMessageReceiver<int>
	{

	    ///Reference to hand controllers
		private Transform lefthand;
		private Transform righthand;

		///Interaction manager to pass to the VR controllers after instantiation and limiting the interactions to only run on VR
		private InteractionManager interactionManager;




		///Header to denote VR page navigation related fields
		[Header("VR Page Navigation")]

		///A boolean to check if the pages are transitioning in VR
		[SerializeField] 
		private bool vrpagetransitioning;

		///current spread being just under the VR player and posssibility to interact with
		[SerializeField] 
		private int spreadIndex;
		
		///Total number of spreads in the book to mainain limits in VR Interface navigation
		[SerializeField]
		private int totalspreads;



		///Header to denote VR colony only related fields 
		[Header("Colony Settings")]

		///Max Radius it will raycast. Defaults to 30m.
		[SerializeField]
		private float grabRadius;

		///Mask to denote to start interaction radius of the raycast. Defaults to "Everything".
		[SerializeField] 
		private LayerMask grabMask;

		[SerializeField] 
		private Control_Method ControlMethod;


		///Controller prefabs.
		[Header("Controller Prefabs")]

		///Left hand prefab
		[SerializeField] 
		private GameObject lefthandprefab;

		///Right hand prefab
		[SerializeField] 
		private GameObject righthandprefab;


		///The parent gameobject pivot from which the controllers have to move around.
		[Header("Camera Pivot")]
		[SerializeField] 
		private Transform vrcameraparent;


		[Header("VR Book Scale")]
		[SerializeField]
		private float VRbooksize;

		[SerializeField]
		private Transform environmentCamera;
		
		public Transform LeftHand { get { return lefthand; }}

		///Static instance of VRController called singleton pattern
		public static VRController instance = null;

		///Added flags to detect if Oculus Display is missing and Oculus Tracker as well
		private bool OCULUSDISPLAYDETECTION;
		private bool OCULUSTRACKERDETECTION;


		void Awake()
		{
			// The object is kept across scene loads. Later copies destroy themselves, so instance
			// always stays the first one.
			Object.DontDestroyOnLoad(this.gameObject);
			Debug.Log("VRController Awake()");
			if (instance != null)
			{
				Debug.LogWarning("VRController instance not null");

				if(lefthand != null){
					Destroy(lefthand.gameObject);
				}
				if(righthand != null){
					Destroy(righthand.gameObject);
				}

				GameObject.Destroy(this.gameObject);
				return;
			}
			instance = this;

			this.AddObserver<string>(new Events[] {Events.ChangeScene});
			this.AddObserver<string, Transform>(new Events[] {Events.EnvironmentSceneLoaded});
			// BookLoaded is observed with three payload types. Each overload handles one part:
			// mounting the display book, storing the interaction manager, and counting spreads.
			this.AddObserver<Jalnolin.Player.Display.Book>(new Events[] {Events.BookLoaded});
			this.AddObserver<InteractionManager>(new Events[] {Events.BookLoaded});
			this.AddObserver<Jalnolin.Framework.Book>(new Events[] {Events.BookLoaded});

			this.AddObserver<int>(new Events[] {Events.DestroyAllManagers});


			this.Observe(new Events[] { Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned, Events.DestroyAllManagers});
		}

		void OnDestroy()
		{
			this.RemoveObserver<string>(new Events[] {Events.ChangeScene});
			this.RemoveObserver<string, Transform>(new Events[] {Events.EnvironmentSceneLoaded});
			this.RemoveObserver<Jalnolin.Framework.Book>(new Events[] {Events.BookLoaded}); 
			this.RemoveObserver<InteractionManager>(new Events[] {Events.BookLoaded});
			this.RemoveObserver<Jalnolin.Player.Display.Book>(new Events[] {Events.BookLoaded});
			this.RemoveObserver<int>(new Events[] {Events.DestroyAllManagers});

			this.StopObserving(new Events[] { Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned, Events.DestroyAllManagers});
		}

		void Start()
		{
			setupHandController();
		}

		private void RemoveOculus() {
			Destroy(lefthand.gameObject);
			Destroy(righthand.gameObject);
			GameObject.Destroy(this.gameObject);
		}
			
		private void setupHandController()
		{
			// Hands are created only once. Later calls, from BookLoaded or SetupForColony, reuse
			// them but still repost VrControllersReady.
			if (lefthand == null && righthand == null)
			{
				// Camera.main must exist and have a parent. The hands are parented to it so
				// moveToPoint carries them along.
				vrcameraparent = Camera.main.transform.parent;
				lefthand = Instantiate(lefthandprefab).transform;
				righthand = Instantiate(righthandprefab).transform;
				lefthand.SetParent(vrcameraparent);
				righthand.SetParent(vrcameraparent);
				lefthand.GetComponent<Jalnolin.Player.VR.Controller.HandController>().startController();
				righthand.GetComponent<Jalnolin.Player.VR.Controller.HandController>().startController();
			}

			Debug.Log("post vr controllers");
			this.Post<Transform, Transform>(Events.VrControllersReady, lefthand, righthand);
		}

		/// <summary>
		///	Assign same book in VR scene to hand controller as well as static method to access the book for main camera pivot.
		/// </summary>
		/// <param name="book">Book object which does not depend on isVR, it is common</param>
		private void assignBookToHand(Transform book)
		{
			resizeBookForVR(book);
			book.SetParent(lefthand);
			book.transform.localPosition = Vector3.zero;
			// spreadIndex starts from the stored spread so navigation limits match the spread the
			// book opened on.
			spreadIndex = Jalnolin.Common.LoginCredentials.Spread;
		}

		/// <summary>
		/// Always resize book around a minimum dotscale to scale equally on all devices. 
		/// </summary>
		/// <param name="book"></param>
		private void resizeBookForVR(Transform book)
		{			
			Debug.Log("Resize book for VR");
			// The scale is uniform, e.g. VRbooksize 0.2 gives (0.2, 0.2, 0.2).
			book.localScale = Vector3.one *  VRbooksize;
			Debug.Log(book.localScale);
		}


		///Request function to navigate book forward nad backward. 
		/// <param name="x">Left joystick x axis +/- 1</param>
		public void requestChangePageVR(float x)
		{
			Debug.LogFormat("request change page VR {0}", x);
			// vrpagetransitioning blocks new requests from a Next/Previous request until
			// PageTurned.
			if (!vrpagetransitioning)
			{
				Debug.Log("!vrpagetransitioning");
				Debug.LogFormat("x={0}    spreadIndex={1}     totalspreads={2}", x, spreadIndex, totalspreads);
				// Forward works only below the last index and back only above 0. With 10 spreads,
				// index 9 ignores forward, and with totalspreads 0 forward never fires.
				if (x > 0 && spreadIndex < totalspreads-1)
				{
					Debug.Log("Next page requested");
					// This class observes its own message, so spreadIndex is changed in
					// onMessageReceived, not here.
					this.PostMessage(Events.NextPageRequested);
				}
				if (x < 0 && spreadIndex > 0)
				{
					Debug.Log("Previous page requested");
					this.PostMessage(Events.PreviousPageRequested);
				}
			}
		}
		
		/// <summary>
		///  Colony level parameters setup.
		/// </summary>
		public void SetupForColony()
		{
			setupHandController();		
		}

		public void moveToPoint(Vector3 point)
		{
			// Moving the rig parent carries the camera and both hands to the point.
			vrcameraparent.position = point;
		}

		public InteractionManager getInteractionManager()
		{
			return interactionManager;
		}
		

		///Message received for book loaded
		public void onMessageReceived(int messageType, Jalnolin.Player.Display.Book payload)
		{
			Debug.Log(((Events)messageType).ToString());
			switch ((Events)messageType) {
				case Events.BookLoaded:

					Debug.Log("Got Book for VR");
					setupHandController();
					assignBookToHand(payload.transform);
					break;
				default:
					break;
			}
		}

		public void onMessageReceived(int messageType)
		{
			Debug.Log(((Events)messageType).ToString());
			switch ((Events)messageType) {
				case Events.NextPageRequested:
					vrpagetransitioning = true;
					spreadIndex++;
					break;
				case Events.PreviousPageRequested:
					vrpagetransitioning = true;
					spreadIndex--;
					break;
				case Events.PageTurned:
					vrpagetransitioning = false ;
					break;
				default:
					break;
			}
		}

		public void onMessageReceived(int messageType, Jalnolin.Framework.Book payload)
		{
			Debug.Log(((Events)messageType).ToString());
			switch ((Events)messageType) {
				case Events.BookLoaded:
					// Until BookLoaded arrives, totalspreads keeps its serialized value.
					totalspreads = payload.Spreads.Count;
					Debug.Log(totalspreads);
					break;
				default:
					break;
			}
		}

		public void onMessageReceived(int messageType, string payload)
		{
			switch ((Events)messageType) {
				case Events.ChangeScene:
					// Returning to login tears down both hands and this object.
					if (payload == "login") {
						RemoveOculus();
					}
					break;
			}
		}

		public void onMessageReceived(int messageType, InteractionManager payload)
		{
			Debug.Log(((Events)messageType).ToString());
			switch ((Events)messageType) {
				case Events.BookLoaded:
					interactionManager = payload;
					break;
				default:
					break;
			}
		}

		public void onMessageReceived(int messageType, string payload1, Transform payload2)
		{
			Debug.Log(((Events)messageType).ToString());
			if (messageType == (int)Events.EnvironmentSceneLoaded) {
				// The camera is taken from child 0 of child 0 of the loaded scene's transform, so
				// that hierarchy must exist.
				environmentCamera = payload2.GetChild(0).GetChild(0);
			}
		}

		public void onMessageReceived(int messageType, int payload)
		{
			switch ((Events)messageType) {
				case Events.DestroyAllManagers:
					Debug.Log("DESTROY VR MANAGER");
					Destroy(lefthand.gameObject);
					Destroy(righthand.gameObject); 
					Destroy(this.gameObject);
					break;
			}
		}
	}
}
