using Assets.Plugins.Uniject.Implementation;
using Imagine.Activities;
using Imagine.Activities.Framework;
using Imagine.Activities.Media;
using Imagine.Automation;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using QuaviTix;
using Uniject.Impl;
using UnityEngine;
using Zenject;

namespace Imagine.Framework
{
    /// <summary>
    /// The installer of scene "ILE"'s root container ("InjectionRoot"): logging, the sprite and
    /// component factories, and the services an activity and its orchestrator run on. Each scene
    /// load builds the container anew; what outlives a load is kept in Persistent.
    /// </summary>
    public class ILEModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Install<LoggingModule>();
            Container.Install<ActivityComponentModule>();

            // Each component asks for the game object it lives on: a new one named after it.
            Container.Bind<UnityComponentProvider>().ToSingle();
            Container.Bind<GameObjectBase>().ToMethod(context => new UnityGameObject(
                new GameObject(context.ObjectType != null ? context.ObjectType.Name : "GameObject"),
                context.Container.Resolve<UnityComponentProvider>()));

            Container.Bind<IApplication>().ToSingle<UnityApplication>();
            Container.Bind<IPreferences>().ToSingle<UnityPreferences>();
            Container.Bind<IDateTime>().ToSingle<UnityDateTime>();
            Container.Bind<IResourceLoader>().ToSingle<UnityResourceLoader>();
            Container.Bind<IFile>().ToSingle<FileWrapper>();
            Container.Bind<IDirectory>().ToSingle<DirectoryWrapper>();
            Container.Bind<IMd5Utility>().ToSingle<ImagineMd5Utility>();

            Container.Bind<IActivityLoader>().ToSingle<ActivityLoader>();
            Container.Bind<ActivityFactory>().ToSingle();
            Container.Bind<IDynamicDataProvider>().ToSingle<DynamicDataProvider>();
            Container.Bind<IMediaSet>().ToTransient<MediaSet>();
            Container.Bind<IActivitySpecificDataBuilder>().ToSingle<ActivitySpecificDataBuilder>();

            // Launch URLs: the preferences a URL carries are set before the activity it names is
            // looked at.
            Container.Bind<IUrlHandler>().ToSingle<SetUrlParameterPreferences>();
            Container.Bind<IUrlHandler>().ToSingle<ActivityLaunchingUrlParser>();
            Container.Bind<IUrlHandler>().ToSingle<SingleSignOnURLParser>();
            Container.Bind<IUrlHandler>().ToSingle<TokenLoginURLParser>();
            Container.Bind<UrlDelegator>().ToSingle();

            Container.Bind<ICloudDetector>().ToSingle<CloudDetector>();
            Container.Bind<Imagine.Automation.Interface.IAutomationDetector>().ToSingle<AutomationDetector>();
            Container.Bind<ISessionTimes>().ToSingle<SessionTimes>();
            Container.Bind<ApplicationGeneralEvents>().ToSingle();
        }
    }
}
