/*
 * Binds avatar services into the container from whichever avatar package is in the scene, and does
 * nothing while a level is still loading. After binding the instantiator and avatar data as
 * singles, it finds the package and its Managers and Pickers children. Six item-manager ids map to
 * the matching manager components on Managers. All nineteen picker ids map to one NoopPicker found
 * on Pickers, so every customization pick made through those ids is dropped. EndOfSessionModule
 * and Sandbox3DModule install it right after ILFrameworkModule.
 */
using UnityEngine;
using Zenject;
using Imagine.Interface;

namespace Imagine.Mercury
{
    public class AvatarModule : Installer
    {
        public override void InstallBindings()
        {
            if (!Application.isLoadingLevel)
            {
                // Rebind rather than Bind, so any IInstantiator bound earlier is replaced by the
                // Instantiator single.
                Container.Rebind<Imagine.Interface.IInstantiator>().ToSingle<Instantiator>();
                Container.Bind<IAvatarData>().ToSingle<AvatarData>();

                // GameObject.Find and Transform.Find return null when nothing matches, so ?? falls
                // back to the LOD names. The scene must hold one of these packages with Managers
                // and Pickers children, or the lookups below throw.
                var avatarPackage = GameObject.Find("AvatarPackage") ?? GameObject.Find("AvatarPackageLOD");
                var avatar = avatarPackage.transform.Find("Avatar") ?? avatarPackage.transform.Find("LowPolyAvatar");
                // The lambdas below capture this object and call GetComponent only when the
                // container invokes them, so a missing manager component shows up as null at
                // resolve time rather than here.
                var avatarManagers = avatarPackage.transform.Find("Managers").gameObject;

                // Bind appropriate ItemManagers
                Container.Bind<IItemManager>("Hair").ToMethod(x => avatarManagers.GetComponent<AvatarHairItemManager>());
                Container.Bind<IItemManager>("Pattern").ToMethod(x => avatarManagers.GetComponent<AvatarPatternItemManager>());
                Container.Bind<IItemManager>("Glasses").ToMethod(x => avatarManagers.GetComponent<AvatarGlassesItemManager>());
                Container.Bind<IItemManager>("Logo").ToMethod(x => avatarManagers.GetComponent<AvatarLogoItemManager>());
                Container.Bind<IItemManager>("Shirt").ToMethod(x => avatarManagers.GetComponent<AvatarShirtItemManager>());
                Container.Bind<IItemManager>("Pants").ToMethod(x => avatarManagers.GetComponent<AvatarPantsItemManager>());

                // Bind customization pickers
                var pickers = avatarPackage.transform.Find("Pickers").gameObject;

                // Fetched once here, so every picker id below resolves to this same instance.
                AvatarCustomizationPicker noopPicker = pickers.GetComponent<NoopPicker>();

                Container.Bind<AvatarCustomizationPicker>("Shirt").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("Pants").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("ShirtPattern").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("PantsPattern").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("Hair").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("Glasses").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("Logo").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("BodyThickness").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("PantsThickness").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("SkinColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("HairColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("EyeColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("ShirtColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("ShirtColor2").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("PantsColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("PantsColor2").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("ShoeColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("HatColor").ToMethod(x => noopPicker);
                Container.Bind<AvatarCustomizationPicker>("HatColor2").ToMethod(x => noopPicker);
            }
        }
    }
}
