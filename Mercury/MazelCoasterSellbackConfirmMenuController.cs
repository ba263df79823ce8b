/*
 * Confirm menu for selling back. When a sellback is requested, it fills the price label with the
 * current sellback value and opens. Yes runs the base confirm handling and then
 * SellbackManager.Sell.
 */
using Imagine.Interface;
using Zenject;

namespace Imagine.Mercury
{
	public class MazelCoasterSellbackConfirmMenuController : ConfirmMenu
	{
		#region Public Members
		public UILabel PriceLabelInjection;
		public IUILabel PriceLabel;
		#endregion
		
		#region Injected Members
		[Inject]
		public ISellbackTrigger SellbackTrigger { get; set; }
		[Inject]
		public ISellbackManager SellbackManager { get; set; }
		#endregion
		
		[PostInject]
		public override void ManualInjection()
		{
			base.ManualInjection();
			// Interface view of the inspector label, set after the base class's own injection.
			PriceLabel = PriceLabelInjection;
		}
		
		public void Start()
		{
			SellbackTrigger.SellbackRequested += SellbackRequested;
		}

		private void SellbackRequested()
		{
			PriceLabel.text = SellbackManager.SellbackValue().ToString();

			OpenMenu();
		}
		
		public override void YesButtonPressed()
		{
			base.YesButtonPressed();
			SellbackManager.Sell();
		}
		
	}
}
