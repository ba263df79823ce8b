/*
 * Store button for one hat type. It shows the price, a level lock or the equip state, and a click
 * buys the hat with booster bits when purchasable, then equips or removes it. Equip changes go out
 * on the event bus and are saved in the hat data. Every hat button hears them and marks itself
 * equipped only when the event names its own type, and downloaded hat data sets the sold-out and
 * equipped state.
 */
using UnityEngine.UI;
using UnityEngine;
using Zenject;
using Uniject.Impl;
using uColor = Uniject.Impl.ColorExtensions;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
    public class MonkeyHatButton:uStoreButton
    {      
        public GameObject HatPrefab;
        public HatType HatType;
        private bool _equipped;
        private Image _sprite;
        private Text _labelText;

        [Inject]private IHatData _hatData;
        [Inject]private IEventBus _eventBus;

        public void Start()
        {
            Initialize();

            // Child objects are found by name under the button, so the prefab must have Sprite and
            // Label/Text under it.
            _sprite = _button.transform.Find("Sprite").GetComponent<Image>();
            _labelText = _button.transform.Find("Label/Text").GetComponent<Text>();
            _labelText.text = _price.ToString();

            _hatData.Downloaded += HatDataDownloaded;
            
            _eventBus.OnHatEquipped+=HatEquipped;

            UpdateButton();
        }


        private void HatDataDownloaded(object sender, SuccessArgs successArgs)
        {
            if (successArgs.Success)
            {
                // Reads ownership from the downloaded dictionary keyed by hat type.
                _soldOut = _hatData.PurchasedHats[HatType];
                _equipped =  _hatData.CurrentlyEquippedHatType == HatType;
            }
            else
            {
               // On a failed download the hat shows as not owned, and the equipped flag is left as
               // it was.
               _soldOut = false; 
            }    

            UpdateButton();
        }

        
        public override void OnClick()
        {
            // A purchase deducts the price, announces it and logs analytics before marking the hat
            // sold out.
            if (Purchasable) 
            {
                _studentData.RemoveBoosterBits(_price);
                _eventBus.OnHatPurchased.RaiseEvent(null, new HatPurchasedArgs(HatPrefab.name, _price, HatType));
                _analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), MuseumRewardsAnalyticsEventAction.HatPurchased.ToString(), HatPrefab.name, 0, true); 
                _soldOut = true;
            }

            // When the hat is owned after that, the same click toggles it: an equipped hat is
            // removed, otherwise it is equipped.
            if (SoldOut) 
            {
                if(_equipped) {
                    // Removal is announced as HatType.None with an empty name.
                    _eventBus.OnHatEquipped.RaiseEvent(null, new HatEquippedArgs(HatType.None, string.Empty));
                    _analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), MuseumRewardsAnalyticsEventAction.HatEquipped.ToString(), HatPrefab.name, 0, true);

                    _hatData.UpdateHat(HatType.None, string.Empty);
                }
                else{
                    _eventBus.OnHatEquipped.RaiseEvent(null, new HatEquippedArgs(HatType, HatPrefab.name));
                    // _equipped is left to HatEquipped, which listens to the same OnHatEquipped
                    // event.
                    _hatData.UpdateHat(HatType, HatPrefab.name);
                }
            }
        }

        private void HatEquipped(object sender, HatEquippedArgs e)
        {
            // Any other hat being equipped, or None, clears this button's equipped flag.
            _equipped = e.HatType == HatType;
            UpdateButton();
        }
        

        
        
        protected override void UpdateButton ()
        {
            // Skips calls made before Start has found the child sprite and label.
            if(_sprite == null || _labelText == null) 
                return;  
            // Equipped wins over every lock and shows REMOVE.
            if(_equipped)
            {
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = "REMOVE";
                _labelText.color = _colors.EquipTextColor.ToUnityColor();
                _button.interactable = true;           
            }


            //Level Locked and Booster Bits Locked - Sold Out or Not
            else if(_levelLocked && _boosterBitsLocked && _soldOut)
            {
                // Owned hats offer EQUIP in every lock combination, as the later sold-out branches
                // repeat.
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = "EQUIP";
                _labelText.color = _colors.EquipTextColor.ToUnityColor(); 
                _button.interactable = true;           
            }
            else if(_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                // Not owned and level locked: a silhouette with the required level that cannot be
                // clicked, whether or not bits also fall short.
                _sprite.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _labelText.text = "Level " + _levelReq;
                _labelText.color = _colors.LevelLockedBitsTextColor.ToUnityColor();     
                _button.interactable = false;           
            }   
                     
            //Level Locked but not Booster Bits Locked - Sold Out or Not
            else if(_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = "EQUIP";
                _labelText.color = _colors.EquipTextColor.ToUnityColor();
                _button.interactable = true;
            }
            else if(_levelLocked && !_boosterBitsLocked && !_soldOut)
            {
                _sprite.color = _colors.SilhouetteSpriteTint.ToUnityColor();
                _labelText.text = "Level " + _levelReq;
                _labelText.color = _colors.LevelLockedBitsTextColor.ToUnityColor();       
                _button.interactable = false;           
            }   
            
            
            //Booster Bits Locked but not Level Locked - Sold Out or Not
            else if(!_levelLocked && _boosterBitsLocked && _soldOut)
            {
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = "EQUIP";
                _labelText.color = _colors.EquipTextColor.ToUnityColor();
                _button.interactable = true;           
            }
            else if(!_levelLocked && _boosterBitsLocked && !_soldOut)
            {
                // Level met but too few bits: normal tint and the price in the insufficient
                // colour, not clickable.
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.color = _colors.InsufficientBitsTextColor.ToUnityColor();
                _labelText.text = _price.ToString();
                _button.interactable = false;           
            }


            //Neither Booster Bits Locked nor Level Locked - Sold Out or Not
            else if(!_levelLocked && !_boosterBitsLocked && _soldOut)
            {
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = "EQUIP";
                _labelText.color = _colors.EquipTextColor.ToUnityColor();     
                _button.interactable = true;
            }            
            else
            {
                // Level met, enough bits and not owned: the price in the sufficient colour,
                // clickable.
                _sprite.color = _colors.DefaultSpriteTint.ToUnityColor();
                _labelText.text = _price.ToString();
                _labelText.color = _colors.SufficientBitsTextColor.ToUnityColor();
                _button.interactable = true;                     
            }             
        }
    }
}
