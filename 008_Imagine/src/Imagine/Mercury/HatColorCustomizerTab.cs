using QuaviTix;
using Zenject;

namespace Imagine.Mercury {
	public class HatColorCustomizerTab : uCustomizerTab {
		[Inject] private IAvatarData _avatarData;
		[Inject("Hair")] private IItemManager _hairItemManager;

		public override void Start() {
			_avatarData.HairSet += HairSet;
			base.Start();
		}

		/// <summary>
		/// Shows the tab only when the chosen hair item's prefab is tagged "Hat". An item with no
		/// prefab hides it too.
		/// </summary>
		private void HairSet(object sender, IDEventArgs e) {
			var data = _hairItemManager.FetchData(e.ID);
		  
			// If item is not a hat
		    if (data.Prefab == null || !data.Prefab.CompareTag("Hat"))
		    {
		        Disable();
            }
            else
		    {
		        Enable();
		    }
		}
	}
}
