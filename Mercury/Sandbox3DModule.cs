/*
 * Scene installer that installs only the fallback-container wiring and the avatar bindings.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class Sandbox3DModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Install<ILFrameworkModule>();
            Container.Install<AvatarModule>();
        }
    }
}
