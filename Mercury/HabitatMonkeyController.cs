/*
 * Drives a habitat monkey's AI by turning event-bus notifications into entries of the AI's
 * Context. The constructor wires handlers onto the bus. Those handlers set boolean flags, or keep
 * three GameObject lists in Context (bananas, huts, instruments) in step with placements and
 * sales, and many of them then call Reevaluate. Texture and colour requests are written straight
 * to the monkey material. Update ticks the AI, and Dispose disposes it and detaches the method
 * handlers it names.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class HabitatMonkeyController : System.IDisposable, IMonoBehaviourHookReceiver
    {
        #region Fields
        private IEventBus _eventBus;
        private IAI _ai;
		private Material _monkeyMaterial;
		#endregion

		#region Constructor
		public HabitatMonkeyController(IEventBus eventBus, IAI ai, Material monkeyMaterial)
        {
			_eventBus = eventBus;
			_ai = ai;
			_monkeyMaterial = monkeyMaterial;

			// Time notifications only raise a flag in Context and then force an immediate
			// Reevaluate.
			_eventBus.OnTimeWarning += (s, e) => 
			{
				ai.Context[MonkeyContextKeys.TimeWarning_Bool.ToString()] = true;
				ai.Reevaluate();
			};

			_eventBus.OnOutOfTime += (s, e) => 
			{
				ai.Context[MonkeyContextKeys.TimeToLeave_Bool.ToString()] = true;
				ai.Reevaluate();
			};

			_eventBus.OnItemBeingPlaced += ItemBeingPlaced;
			_eventBus.OnItemPlaced += ItemPlaced;
			_eventBus.OnAllItemsPlaced += AllItemsPlaced;
			_eventBus.OnPlaceableItemSold += PlaceableItemSold;
			_eventBus.OnBananaFired += BananaFired;
			_eventBus.OnPlaceableItemPurchased += ItemPuchased;
			_eventBus.OnSetMonkeyTextureRequested += SetMonkeyTextureRequested;
			_eventBus.OnSetMonkeyColorRequested += SetMonkeyColorRequested;
			_eventBus.OnMonkeyCustomizationEnded += MonkeyCustomizationEnded;
			_eventBus.OnMonkeyCustomizationStarted += MonkeyCustomizationStarted;
			// CustomizationOccured takes a plain EventArgs, and method-group conversion lets it
			// join typed slots. On the texture and color slots it is added after the material
			// handlers, and multicast delegates run in subscription order, so the material has
			// already changed when the AI reevaluates.
			_eventBus.OnHatEquipped += CustomizationOccured;
			_eventBus.OnSetMonkeyTextureRequested += CustomizationOccured;
			_eventBus.OnSetMonkeyColorRequested += CustomizationOccured;
		}

		private void ItemPuchased(object sender, PlaceableItemPurchasedArgs e)
		{
			// Only Piano and Bongos count as instruments here; the flag is set without calling
			// Reevaluate.
			if(e.PlaceableType == PlaceableType.Piano || e.PlaceableType == PlaceableType.Bongos)
			{
				_ai.Context[MonkeyContextKeys.InstrumentJustPurchased_Bool.ToString()] = true;
			}
		}

		private void CustomizationOccured (object sender, System.EventArgs e)
		{
			_ai.Context[MonkeyContextKeys.CustomizationOccured_Bool.ToString()] = true;
			_ai.Reevaluate();
		}
		#endregion
		#region Dispose
		public void Dispose()
        {
            // The AI is disposed first. Each removal passes the same method group used in the
            // constructor, which matches and removes that subscription.
            _ai.Dispose();
			_eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
			_eventBus.OnItemPlaced -= ItemPlaced;
			_eventBus.OnPlaceableItemSold -= PlaceableItemSold;
			_eventBus.OnBananaFired -= BananaFired;
			_eventBus.OnSetMonkeyTextureRequested -= SetMonkeyTextureRequested;
			_eventBus.OnSetMonkeyColorRequested -= SetMonkeyColorRequested;
			_eventBus.OnMonkeyCustomizationEnded -= MonkeyCustomizationEnded;
			_eventBus.OnMonkeyCustomizationStarted -= MonkeyCustomizationStarted;
			_eventBus.OnHatEquipped -= CustomizationOccured;
			_eventBus.OnSetMonkeyTextureRequested -= CustomizationOccured;
			_eventBus.OnSetMonkeyColorRequested -= CustomizationOccured;
		}
		#endregion

		#region Update
		public void Update()
        {
            // Advances the AI one step for each call made by the owner.
            _ai.Tick();
        }
		#endregion

		#region Events
		#region EventBus
		private void BananaFired(object sender, BananaFiredEventArgs e)
		{
			((List<GameObject>)_ai.Context[MonkeyContextKeys.Bananas_ListGameObject.ToString()]).Add(e.Banana);
			_ai.Reevaluate();
		}

		private void ItemBeingPlaced(object sender, PlaceableItemArgs e)
		{
			// Marks that a placement is in progress until AllItemsPlaced clears it. The item is
			// then taken out of its list while it is being moved.
			_ai.Context[MonkeyContextKeys.NoItemBeingPlaced_Bool.ToString()] = false;
			ItemUnavailable(e.Item);
		}

		private void ItemPlaced(object sender, PlaceableItemArgs e)
		{
			List<GameObject> list = null;

			// Picks the Context list by placeable type; for any other type, list stays null and
			// nothing changes.
			if(e.Item.PlaceableType == PlaceableType.Banana_Bunch)
			{
				list = (List<GameObject>)_ai.Context[MonkeyContextKeys.Bananas_ListGameObject.ToString()];
			}
			else if(e.Item.PlaceableType == PlaceableType.Hut)
			{
				list = (List<GameObject>)_ai.Context[MonkeyContextKeys.Huts_ListGameObjects.ToString()];
			}
			else if (e.Item.PlaceableType == PlaceableType.Piano || e.Item.PlaceableType == PlaceableType.Bongos)
			{
				list = (List<GameObject>)_ai.Context[MonkeyContextKeys.Instruments_ListGameObjects.ToString()];
			}

			// An object already in the list is neither added twice nor the cause of a Reevaluate.
			if (list != null && !list.Contains(e.Item.GameObject))
			{
				list.Add(e.Item.GameObject);
				_ai.Reevaluate();
			}
		}

		private void ItemUnavailable(HabitatPlaceableItem item)
		{
			List<GameObject> list = null;

			// Banana bunches have no branch here, so moving or selling one leaves the bananas list
			// unchanged. Trees have no list but still force a Reevaluate; list stays null, so the
			// removal block below is skipped.
			if (item.PlaceableType == PlaceableType.Hut)
			{
				list = (List<GameObject>)_ai.Context[MonkeyContextKeys.Huts_ListGameObjects.ToString()];
			}
			else if (item.PlaceableType == PlaceableType.Piano || item.PlaceableType == PlaceableType.Bongos)
			{
				list = (List<GameObject>)_ai.Context[MonkeyContextKeys.Instruments_ListGameObjects.ToString()];
			}
			else if(item.PlaceableType == PlaceableType.Tree_1 || item.PlaceableType == PlaceableType.Tree_2 || item.PlaceableType == PlaceableType.Tree_3)
			{
				_ai.Reevaluate();
			}

			if (list != null && list.Contains(item.GameObject))
			{
				list.Remove(item.GameObject);
				_ai.Reevaluate();
			}
		}

		private void AllItemsPlaced(object sender, System.EventArgs e)
		{
			// Clears the placement flag without a Reevaluate.
			_ai.Context[MonkeyContextKeys.NoItemBeingPlaced_Bool.ToString()] = true;
		}

		private void PlaceableItemSold(object sender, PlaceableItemSoldArgs e)
		{
			ItemUnavailable(e.Item);
		}

		private void MonkeyCustomizationStarted(object sender, System.EventArgs e)
		{
			_ai.Context[MonkeyContextKeys.IsBeingCustomized_Bool.ToString()] = true;
			_ai.Reevaluate();
		}

		private void MonkeyCustomizationEnded(object sender, System.EventArgs e)
		{
			_ai.Context[MonkeyContextKeys.IsBeingCustomized_Bool.ToString()] = false;
			_ai.Reevaluate();
		}

		private void SetMonkeyTextureRequested(object sender, MonkeyTextureSelectedArgs e)
		{
			// The material is changed in place, so every renderer sharing this Material instance
			// shows the new texture or colour.
			_monkeyMaterial.mainTexture = e.Pattern;
		}

		private void SetMonkeyColorRequested(object sender, MonkeyColorSelectedArgs e)
		{
			_monkeyMaterial.color = e.Color;
		}
		#endregion

		#region MonoBehaviourHookReceiver
		/// <summary>
		/// The hook's input, trigger, collision and gizmo callbacks do nothing here; the controller
		/// reacts only to bus events and Update.
		/// </summary>
		public void OnClick()
		{
		}

		public void OnPress()
		{
		}

		public void OnRelease()
		{
		}

		public void OnMouseDrag()
		{
		}

		public void OnTriggerEnter(Collider collider)
		{
		}

		public void OnTriggerExit(Collider other)
		{
		}

		public void OnTriggerStay(Collider other)
		{
		}

		public void OnCollisionEnter(Collision collision)
		{
		}

		public void OnCollisionExit(Collision collision)
		{
		}

		public void OnCollisionStay(Collision collision)
		{
		}

		public void OnDrawGizmosSelected()
		{
		}
		#endregion
		#endregion
	}
}
