/*
 * Owns the cart and character models. It places them at their starting spot, on the customizer
 * locators, or on the joints of the track piece now playing. It also keeps their chosen prefabs
 * and colors in sync with the student data store. Any swap or color change builds a
 * MazelCoasterCharacterData and saves it. Start requests the saved value, and on arrival the
 * matching prefabs are instantiated, swapped in and recolored. ManualInjection must run before
 * Start, because Start relies on the interface fields and helper transforms it sets up.
 */
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Uniject.Impl;
using UnityEngine;
using Zenject;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
	public class MazelCoasterCharacterManager : MonoBehaviour, ICharacterManager, ISpinnable
	{
		/// <summary>
		/// Degrees turned per SpinLeft or SpinRight call.
		/// </summary>
		private const float RotationSpeed = 2f;

		/// <summary>
		/// Searched by exact object name when saved settings load. The size of four is only the
		/// default.
		/// </summary>
		public GameObject[] CartPrefabs = new GameObject[4];
		public GameObject[] MazelPrefabs = new GameObject[4];

		#region Private Members

		[Inject]
		private IAdminPasswordMenuTrigger _adminPasswordMenuTrigger;

		private Transform _mazelNode;
		private Transform _cartNode;

		/// <summary>
		/// Local Euler rotations applied after parenting to a track joint: (90, -90, 0) for the
		/// cart, (0, 90, 0) for the character, and (-80, 90, 0) for the cart camera below.
		/// </summary>
		private Vector3 _cartRotationOffset = new Vector3(90, -90, 0);
		private Vector3 _mazelRotationOffset = new Vector3(0, 90, 0);

		private Vector3 _cartCameraRotationOffset = new Vector3(-80, 90, 0);

		#endregion


		#region Public Members

		// Cart
		public SwappableGameObject SwappableCartInjection;
		/// <summary>
		/// Interface view of the inspector-assigned component, filled in ManualInjection. The rest
		/// of the class works only through these interface fields.
		/// </summary>
		public ISwappableGameObject SwappableCart;
		public TwoTone CartShaderInjection;
		public ITwoTone CartShader;

		// Mazel
		public SwappableGameObject SwappableMazelInjection;
		public ISwappableGameObject SwappableMazel;
		public TwoTone MazelShaderInjection;
		public ITwoTone MazelShader;

		public Transform CartCamera;

		public Transform CustomizerCartLocator;
		public Transform CustomizerMazelLocator;

		/// <summary>
		/// Empty objects that record the parent and pose the cart and character had at Start, so
		/// closing the customizer can restore them.
		/// </summary>
		private Transform _initCartTransform;
		private Transform _initMazelTransform;

		#endregion

		#region Injected Members

		[Inject]
		public ICustomizerTrigger CustomizerTrigger { get; set; }

		[Inject]
		public ITrackManager TrackManager { get; set; }

		[Inject]
		public IStudentDataProvider StudentDataProvider { get; set; }

		[Inject]
		public IInstantiator Instantiator { get; set; }

		[Inject]
		public ILogger Logger { get; set; }

		[PostInject]
		public void ManualInjection()
		{
			SwappableCart = SwappableCartInjection;
			CartShader = CartShaderInjection;

			SwappableMazel = SwappableMazelInjection;
			MazelShader = MazelShaderInjection;

			// Scene objects whose transforms only hold a stored parent and pose.
			_initCartTransform = new GameObject("InitialCartTransformInfo").transform;
			_initMazelTransform = new GameObject("InitialMazelTransformInfo").transform;
		}

		#endregion

		public void Start()
		{
			CustomizerTrigger.OpenCustomizerButtonPressed += OpenCustomizerButtonPressed;
			CustomizerTrigger.CloseCustomizerButtonPressed += CloseCustomizerButtonPressed;
			_adminPasswordMenuTrigger.ProtectedKeysPressed += CloseCustomizerButtonPressed;
			TrackManager.NewPiecePlaying += NewTrackPiecePlaying;

			// The reply handler is attached before the request made at the end of Start, so the
			// loaded value is not missed.
			StudentDataProvider.OnSetValueCompleted += StudentCharacterDataSaved;
			StudentDataProvider.OnGetValueCompleted += StudentCharacterDataDownloaded;

			SwappableCart.GameObjectSwapped += SwapCart;
			SwappableMazel.GameObjectSwapped += SwapMazel;

			CartShader.OnChange += CreateAndSendCharacterData;
			MazelShader.OnChange += CreateAndSendCharacterData;

			// The nodes must be read before SetTransformInfo records their starting parent and
			// pose.
			_cartNode = SwappableCart.Node;
			_mazelNode = SwappableMazel.Node;

			SetTransformInfo(_initCartTransform, _cartNode);
			SetTransformInfo(_initMazelTransform, _mazelNode);

			// The result comes back through StudentCharacterDataDownloaded.
			StudentDataProvider.GetValueAsync(StudentDataKey.GazelleMazelSettings.ToString());
		}

		public void SpinRight()
		{
			// Only the cart locator turns. A negative angle about the up axis spins it the
			// opposite way to SpinLeft.
			CustomizerCartLocator.Rotate(Vector3.up, -RotationSpeed);
		}

		public void SpinLeft()
		{
			CustomizerCartLocator.Rotate(Vector3.up, RotationSpeed);
		}

		#region Private Members

		private void NewTrackPiecePlaying()
		{
			AttachToTrackPiece(TrackManager.CurrentTrackPiece);
		}

		private void SwapCart()
		{
			CreateAndSendCharacterData();
		}

		private void SwapMazel()
		{
			CreateAndSendCharacterData();
		}

		private void CreateAndSendCharacterData()
		{
			// Get the cart and mazel prefab names
			var cart = SwappableCart.GetGameObject();
			// Instances carry a "(Clone)" suffix. Cutting at the first "(" leaves the prefab name,
			// so "CartA(Clone)" becomes "CartA", the form the loader matches against CartPrefabs.
			var cartPrefabName = cart.name.Contains("(Clone)") ? cart.name.Substring(0, cart.name.IndexOf("(")) : cart.name;

			var mazel = SwappableMazel.GetGameObject();
			var mazelPrefabName = mazel.name.Contains("(Clone)") ? mazel.name.Substring(0, mazel.name.IndexOf("(")) : mazel.name;

			// Now create all the data
			var char_data = new MazelCoasterCharacterData(
				cartPrefabName,
				CartShader.Color1.ToImagineColor(),
				CartShader.Color2.ToImagineColor(),
				mazelPrefabName,
				MazelShader.Color1.ToImagineColor(),
				MazelShader.Color2.ToImagineColor());

			// Save it with the Student Data Provider
			StudentDataProvider.SetValueAsync(StudentDataKey.GazelleMazelSettings.ToString(), char_data);
		}

		/// <summary>
		/// Runs on every NewPiecePlaying with the track manager's current piece, so the riders and
		/// cart camera hop from joint to joint.
		/// </summary>
		public void AttachToTrackPiece(ITrackPiece trackPiece)
		{
			// Parent the cart and mazel to the track piece joints so they move with the track
			_cartNode.parent = trackPiece.CartJoint;
			_mazelNode.parent = trackPiece.MazelJoint;
			CartCamera.parent = trackPiece.CartCameraJoint;

			// Zeroing local position, rotation and unit scale puts each object exactly on its
			// joint before the fixed offsets are applied.
			ResetTransformation(_cartNode, _mazelNode, CartCamera);

			_cartNode.localRotation = Quaternion.Euler(_cartRotationOffset);
			_mazelNode.localRotation = Quaternion.Euler(_mazelRotationOffset);
			CartCamera.localRotation = Quaternion.Euler(_cartCameraRotationOffset);
		}

		/// <summary>
		/// Parents target to origin itself or to origin's parent, then copies origin's world
		/// position and rotation; scale is not copied. Parenting first means the world pose written
		/// afterward holds under the new parent.
		/// </summary>
		private void SetTransformInfo(Transform target, Transform origin, bool originIsParent = false)
		{
			target.parent = originIsParent ? origin : origin.parent;
			target.position = origin.position;
			target.rotation = origin.rotation;
		}

		private void ResetTransformation(params Transform[] transforms)
		{
			foreach (var target in transforms)
			{
				target.localPosition = Vector3.zero;
				target.localRotation = Quaternion.identity;
				target.localScale = Vector3.one;
			}
		}

		private void OpenCustomizerButtonPressed()
		{
			// Parenting to the locators makes spinning the cart locator turn the cart with it.
			SetTransformInfo(_cartNode, CustomizerCartLocator, true);
			SetTransformInfo(_mazelNode, CustomizerMazelLocator, true);
		}
		private void CloseCustomizerButtonPressed()
		{
			// Restores the parent and pose recorded at Start.
			SetTransformInfo(_cartNode, _initCartTransform);
			SetTransformInfo(_mazelNode, _initMazelTransform);
		}

		private void StudentCharacterDataSaved(object sender, StudentDataProviderEventArgs e)
		{
			if (!e.Success)
			{
				Logger.Error("Unable to save student " + e.Key + " information.");
			}
			else
			{
				Logger.Debug("Successfully saved student " + e.Key + " information!");
			}
		}

		private void StudentCharacterDataDownloaded(object sender, StudentDataProviderEventArgs e)
		{
			if (e.Success)
			{
				// A null value leaves the current models and colors unchanged.
				var char_data = e.GetValue<MazelCoasterCharacterData>();

				if (char_data != null)
				{
					// Update the Cart
					var cart = CartPrefabs.FirstOrDefault(x => x.name == char_data.CartPrefabName);
					if (cart != null)
					{
						// _cartNode is read again after the swap, so later moves and attachments
						// use the swappable's current node.
						var cart_inst = Instantiator.Instantiate(cart);
						SwappableCart.SwapGameObject(cart_inst);
						_cartNode = SwappableCart.Node;

						CartShader.Color1 = char_data.CartMainColor.ToUnityColor();
						CartShader.Color2 = char_data.CartDetailColor.ToUnityColor();
					}
					else
					{
						Logger.Error("Unable to find " + char_data.CartPrefabName + " in the Cart List:");
						for (var i = 0; i < CartPrefabs.Length; i++)
						{
							Logger.Error("\t" + CartPrefabs[i].name);
						}
					}

					// Update the Mazel
					var mazel = MazelPrefabs.FirstOrDefault(x => x.name == char_data.MazelPrefabName);
					if (mazel != null)
					{
						var mazel_instance = Instantiator.Instantiate(mazel);
						SwappableMazel.SwapGameObject(mazel_instance);
						_mazelNode = SwappableMazel.Node;

						MazelShader.Color1 = char_data.MazelMainColor.ToUnityColor();
						MazelShader.Color2 = char_data.MazelDetailColor.ToUnityColor();
					}
					else
					{
						Logger.Error("Unable to find " + char_data.MazelPrefabName + " in the Mazel List:");
						for (var i = 0; i < MazelPrefabs.Length; i++)
						{
							Logger.Error("\t" + MazelPrefabs[i].name);
						}
					}
				}
			}
		}

		#endregion

	}
}
