/*
 * Shows balloon slots as images. Slots below the capacity are active or spent, those above are
 * marked not purchased, and _index points at the last still-active slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury.MazelCannon
{
    public class ClipUIManager : MonoBehaviour
    {
        public Image[] Displays;
        int _index;
        int _clipCapacity = 0;
        public Sprite ActiveDisplay;
        public Sprite DeactiveDisplay;
        public Sprite NotPurchasedDisplay;

        public int ClipCapacity
        {
            get { return _clipCapacity; }
            set { SetClipCapacity(value); }
        }

        private void SetClipCapacity(int capacity)
        {
            _clipCapacity = capacity;
            foreach(Image display in Displays)
            {
                display.gameObject.SetActive(true);
                display.sprite = ActiveDisplay;
            }
            _index = Displays.Length - 1;
            // With 5 displays and capacity 2, slots 4, 3 and 2 get the not-purchased sprite and
            // _index ends at 1.
            while( _index + 1 > capacity )
            {
                Displays[_index].sprite = NotPurchasedDisplay;
                _index--;
            }
        }

        public void UsedOne()
        {
            // Spends from the highest active slot down; AddOne refills upward.
            Displays[_index].sprite = DeactiveDisplay;
            _index--;
        }

        public void AddOne()
        {
            _index++;
            Displays[_index].sprite = ActiveDisplay;
        }
        
        public void ReplenishAll()
        {
            _index = _clipCapacity - 1;
            // Every display, including unpurchased ones, gets the active sprite here.
            for (int i = 0; i < Displays.Length; i++)
            {
                Displays[i].sprite = ActiveDisplay;
            }
        }
    }
}
