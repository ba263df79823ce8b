/*
 * Zenject installer for the avatar customization scene that first installs the shared Mercury
 * module, then binds each service either to a ToSingle concrete class or to a component found in
 * the scene with GameObject.Find. Several scene objects (ManagerContainer, MessageBox, the nav
 * menu, the admin password menu, Avatar) are found once at install time and captured by the
 * lambdas. Other lookups run inside the lambda, when the container resolves the binding. String
 * identifiers tell apart bindings of the same type, such as the eight color pickers and the five
 * nav buttons.
 */
using Zenject;
using UnityEngine;
using QuaviTix;
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
  public class AvatarCustomizationModule : MonoInstaller
  {
    public override void InstallBindings()
    {
      Container.Install<MercuryCommonModule>();

      // ToSingle gives every consumer of the interface one shared instance.
      Container.Bind<IPauseableManager>().ToSingle<TimeScalePauseManager>();
      Container.Bind<IInstantiator>().ToSingle<Instantiator>();
      Container.Bind<IAvatarData>().ToSingle<AvatarData>();
      // The avatar items bought (the item button factory marks the free ones), kept in student data.
      Container.Bind<IPurchaseManager>().ToSingle<AvatarCustomizationPurchaseManager>();

      // If the object is missing, the captured variable is null and the three lambdas below throw
      // when they call GetComponent.
      var ManagerContainer = GameObject.Find("ManagerContainer");
      Container.Bind<ITimerTicker>().ToMethod(x => ManagerContainer.GetComponent<TimerTicker>());
      Container.Bind<IHabitatTimers>().ToMethod(x => ManagerContainer.GetComponent<AvatarHabitatTimers>());
      // Ducking is supplied by the audio manager component, not by a dedicated class.
      Container.Bind<IDuckingManager>().ToMethod(x => ManagerContainer.GetComponent<AvatarCustomizationAudioManager>());
      Container.Bind<ITimerFactory>().ToSingle<TimerFactory>();
      // Every injection of ITimer shares this single Timer.
      Container.Bind<ITimer>().ToSingle<Timer>();

      Container.Bind<IUISoundSource>().ToMethod(x => GameObject.Find("UISoundSource").GetComponent<UISoundSource>());
      // AudioSource is bound twice, so consumers must inject with the matching identifier,
      // "MessageBox" or "UI".
      Container.Bind<AudioSource>("MessageBox").ToMethod(x => GameObject.Find("MessageBox").GetComponent<AudioSource>());
      Container.Bind<AudioSource>("UI").ToMethod(x => GameObject.Find("UISoundSource").GetComponent<AudioSource>());

      // The PauseButton object is bound again at the "Pause" nav button, through its NavMenuButton
      // component.
      Container.Bind<IPauseButton>().ToMethod(x => GameObject.Find("PauseButton").GetComponent<PauseButton>());

      Container.Bind<IMessageBox>().ToSingle<MessageBox>();

      var MessageBox = GameObject.Find("MessageBox");
      Container.Bind<BoosterMessages>().ToMethod(x => MessageBox.GetComponent<BoosterMessages>());
      // transform.Find resolves "Label" as a child of the MessageBox object, not as a scene-wide
      // search.
      Container.Bind<IUILabel>("MessageBox").ToMethod(context => MessageBox.transform.Find("Label").GetComponent<UILabel>());

      var NavMenu = GameObject.Find("AvatarCustomizationNavMenu");
      // The nav menu controller also acts as the admin password menu trigger.
      Container.Bind<IAdminPasswordMenuTrigger>().ToMethod(x => NavMenu.GetComponent<AvatarCustomizationNavMenuController>());
      // The path walks nested children under the nav menu down to the level label.
      Container.Bind<IUILabel>("LevelDisplay").ToMethod(context => NavMenu.transform.Find("RightPanel/Level/Label").GetComponent<UILabel>());
      

      Container.Bind<IAdminMenuController>().ToMethod(x => GameObject.Find("AvatarAdminMenu").GetComponent<AvatarCustomizationAdminMenuController>());
      var AdminPasswordMenu = GameObject.Find("AvatarAdminPasswordMenu");
      Container.Bind<IAdminPasswordMenuController>().ToMethod(x => AdminPasswordMenu.GetComponent<AvatarCustomizationAdminPasswordMenuController>());
      // The password input is found under the admin password menu and injected by the
      // "PasswordField" identifier.
      Container.Bind<IUIInput>("PasswordField").ToMethod(x => AdminPasswordMenu.transform.Find("InputField").GetComponent<UIInput>());

      // Item pickers are plain singletons, while the thickness and color pickers below are scene
      // components.
      Container.Bind<IShirtPicker>().ToSingle<AvatarShirtPicker>();
      Container.Bind<IPantsPicker>().ToSingle<AvatarPantsPicker>();
      Container.Bind<IPatternPicker>().ToSingle<AvatarPatternPicker>();
      Container.Bind<IHairPicker>().ToSingle<AvatarHairPicker>();
      Container.Bind<IGlassesPicker>().ToSingle<AvatarGlassesPicker>();
      Container.Bind<ILogoPicker>().ToSingle<AvatarLogoPicker>();

      var Avatar = GameObject.Find("Avatar");
      // The item lists and the spin behaviour are all components on the one Avatar object.
      Container.Bind<IPatternList>().ToMethod(x => Avatar.GetComponent<AvatarPatternList>());
      Container.Bind<IHairList>().ToMethod(x => Avatar.GetComponent<AvatarHairList>());
      Container.Bind<IGlassesList>().ToMethod(x => Avatar.GetComponent<AvatarGlassesList>());
      Container.Bind<ILogoList>().ToMethod(x => Avatar.GetComponent<AvatarLogoList>());
      Container.Bind<ISpinnable>().ToMethod(x => Avatar.GetComponent<Spinnable>());

      // A slash in the Find name matches a hierarchy path, which tells apart children with the
      // same name under different parents.
      Container.Bind<IBodyThicknessPicker>().ToMethod(x => GameObject.Find("BodySlider/Container/Slider").GetComponent<AvatarBodyThicknessPicker>());
      Container.Bind<IPantsThicknessPicker>().ToMethod(x => GameObject.Find("PantsThickness/Container/Slider").GetComponent<AvatarPantsThicknessPicker>());
      // The pants thickness tab is bound by identifier, so it can be injected as a CustomizerTab.
      Container.Bind<CustomizerTab>("PantsThicknessTab").ToMethod(x => GameObject.Find("BottomsCustomizerMenu/Tabs/PantsThickness").GetComponent<CustomizerTab>());

      // All eight pickers share the ColorPicker component, and the identifier chooses which one is
      // injected; shirt and pants each have two.
      Container.Bind<IColorPicker>("SkinColor").ToMethod(x => GameObject.Find("SkinColor/ColorPicker").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("HairColor").ToMethod(x => GameObject.Find("HairColor/ColorPicker").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("EyeColor").ToMethod(x => GameObject.Find("Eyes/ColorPicker").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("ShirtColor").ToMethod(x => GameObject.Find("ShirtStyleAndColor/ColorPicker1").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("ShirtColor2").ToMethod(x => GameObject.Find("ShirtStyleAndColor/ColorPicker2").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("PantsColor").ToMethod(x => GameObject.Find("PantsStyleAndColor/ColorPicker1").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("PantsColor2").ToMethod(x => GameObject.Find("PantsStyleAndColor/ColorPicker2").GetComponent<ColorPicker>());
      Container.Bind<IColorPicker>("ShoeColor").ToMethod(x => GameObject.Find("ShoeColor/ColorPicker").GetComponent<ColorPicker>());

      // The nav buttons share NavMenuButton and are told apart by identifier.
      Container.Bind<INavMenuButton>("Undo").ToMethod(x => GameObject.Find("UndoButton").GetComponent<NavMenuButton>());
      Container.Bind<INavMenuButton>("Reset").ToMethod(x => GameObject.Find("ResetButton").GetComponent<NavMenuButton>());
      Container.Bind<INavMenuButton>("Pause").ToMethod(x => GameObject.Find("PauseButton").GetComponent<NavMenuButton>());
      Container.Bind<INavMenuButton>("LetsGo").ToMethod(x => GameObject.Find("LetsGoButton").GetComponent<NavMenuButton>());
      Container.Bind<INavMenuButton>("Random").ToMethod(x => GameObject.Find("RandomizeButton").GetComponent<NavMenuButton>());
    }
  }
}
