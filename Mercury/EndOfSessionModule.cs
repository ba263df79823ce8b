/*
 * Scene installer that first installs the fallback-container wiring and the avatar bindings. It
 * then binds session data as a new StaticSessionData per resolve and session times as one shared
 * SessionTimes.
 */
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class EndOfSessionModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Install<ILFrameworkModule>();
            Container.Install<AvatarModule>();

            Container.Bind<ISessionData>().ToTransient<StaticSessionData>();
            Container.Bind<ISessionTimes>().ToSingle<SessionTimes>();
        }
    }
}
