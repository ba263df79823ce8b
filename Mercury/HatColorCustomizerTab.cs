/*
 * Shows the hat color tab only when the hair just set on the avatar resolves to a prefab tagged
 * "Hat". Otherwise it hides the tab. It subscribes before base.Start runs.
 */
using QuaviTix;
using Zenject;

namespace Imagine.Mercury {
	public class HatColorCustomizerTab : uCustomizerTab {
		[Inject] private IAvatarData _avatarData;
		[Inject] private IHairList _hairList;

		public override void Start() {
			_avatarData.HairSet += HairSet;
			base.Start();
		}

		private void HairSet(object sender, HairEventArgs e) {
			var prefab = _hairList.FetchHair(e.Name);
		  
			// If item is not a hat
		    if (prefab == null || !prefab.CompareTag("Hat"))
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
