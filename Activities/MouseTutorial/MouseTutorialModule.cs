/*
 * Zenject installer for the tutorial scene. It installs the framework module first. Unless a level
 * is loading, it then binds instantiation and pausing to single implementations and finds scene
 * objects such as the game, launch node, celebration, blender and 3D camera.
 */
using Imagine.Mercury;
using Imagine.Interface;
using UnityEngine;
using Zenject;
using IInstantiator = Imagine.Interface.IInstantiator;

namespace Imagine.Activities.MouseTutorial
{
    public class MouseTutorialModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Install the framework stuff.
            Container.Install<ILFrameworkModule>();

            if (!Application.isLoadingLevel)
            {
                Container.Bind<IInstantiator>().ToSingle<Instantiator>();
                Container.Bind<IPauseableManager>().ToSingle<TimeScalePauseManager>();

                // The lookup runs when the binding is resolved, so the object must already be in
                // the scene by then.
                Container.Bind<MouseTutorialGame>().ToMethod(x => FindObjectOfType<MouseTutorialGame>());
                Container.Bind<LaunchNode>().ToMethod(x => FindObjectOfType<LaunchNode>());
                Container.Bind<ICelebration>().ToMethod(x => FindObjectOfType<FireworksCelebration>());
                Container.Bind<Blender>().ToMethod(x => FindObjectOfType<Blender>());
                // The camera is found by GameObject name, so renaming that object breaks this
                // binding.
                Container.Bind<Camera>().ToMethod(x => GameObject.Find("MouseTutorial3DCamera").GetComponent<Camera>());
            }
        }
    }
}
