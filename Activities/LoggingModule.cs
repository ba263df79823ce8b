/*
 * Builds the logging tree in two phases. InstallBindings binds the logger types and binds a master
 * LoggerProxy as ILogger. It adds a local proxy, which feeds UnityLogger, and a remote proxy as
 * children of the master, then hands the master to the unhandled-exception watcher. It also binds
 * a Finisher; calling Finish later runs SetupLoggers. SetupLoggers sets the levels, attaches every
 * bound transformer, and adds the on-screen logger, the upload logger and, under automation, the
 * automation-test logger. SetupLoggers resolves its services from the container, so it needs those
 * bindings to exist first.
 */
using Assets.Plugins.Uniject.Implementation;
using Imagine.Automation;
using Imagine.Interface.Framework;
using Zenject;

namespace Imagine.Activities
{
    public class LoggingModule : Installer
    {
        /// <summary>
        /// Root proxy bound as ILogger; the local and remote proxies are added to it as child
        /// loggers.
        /// </summary>
        private LoggerProxy _masterLogger;
        private LoggerProxy _localLogger;
        /// <summary>
        /// Branch for uploaded output. SetupLoggers sets its level from the DebugLogging
        /// preference, so it filters apart from the local branch.
        /// </summary>
        private LoggerProxy _remoteLogger;
        
        public override void InstallBindings()
        {
            //so other dependencies can resolve
            Container.Bind<OnScreenLogger>().ToSingle();
            Container.Bind<UnityLogger>().ToSingle();
            Container.Bind<AutomationTestLogger>().ToSingle();

            Container.Bind<ILogTransformer>().ToSingle<SeverityAppendingLogTransformer>();

            //master logger to rule them all, must be lowest logLevel :)
            _masterLogger = new LoggerProxy(LogLevel.Trace);
            Container.Bind<ILogger>().ToInstance(_masterLogger);
            
            //Local logger sees everything
            _localLogger = new LoggerProxy(LogLevel.Trace);
            _masterLogger.AddLogger(_localLogger);

            //Cloud logger sees everything, filters sent to server
            _remoteLogger = new LoggerProxy(LogLevel.Trace);
            _masterLogger.AddLogger(_remoteLogger);

            _localLogger.AddLogger(new UnityLogger());
            
            new UnityLogUnhandledExceptions(_masterLogger).Watch();
            
            // The Finisher holds this module, so any code that resolves it can run SetupLoggers
            // after InstallBindings has finished.
            Container.Bind<Finisher>().ToInstance(new Finisher(this));
        }

        protected void SetupLoggers()
        {
            var preferences = Container.Resolve<Imagine.Interface.Primitives.IPreferences>();
            // The remote filter defaults to Info. If the DebugLogging preference is true, it drops
            // to Debug, so Debug entries are uploaded too.
            var infofilter = LogLevel.Info;
            if (preferences.GetBoolean("DebugLogging"))
                infofilter = LogLevel.Debug;
            
            //master logger will only log the most verbose level
            _masterLogger.LogLevel = LogLevel.Trace;
            _localLogger.LogLevel = LogLevel.Trace;
            _remoteLogger.LogLevel = infofilter;


            // Resolves every bound ILogTransformer, including the SeverityAppendingLogTransformer
            // bound in InstallBindings, and adds each one to the master.
            var transformers = Container.ResolveAll<ILogTransformer>();
            foreach (var z in transformers)
                _masterLogger.AddTransform(z);
            
            _localLogger.AddLogger(Container.Resolve<OnScreenLogger>());

            var cloudDetector = Container.Resolve<Imagine.Framework.ICloudDetector>();
            // The transmitter is bound here because the choice needs the resolved cloud detector.
            // Cloud use picks CloudLogTransmitter; otherwise EngineLogTransmitter is used.
            if (cloudDetector.UseCloud)
                Container.Bind<Imagine.Framework.ILogTransmitter>().ToSingle<Imagine.Framework.CloudLogTransmitter>();
            else
                Container.Bind<Imagine.Framework.ILogTransmitter>().ToSingle<Imagine.Framework.EngineLogTransmitter>();

            // The upload logger is attached under the remote branch. It is handed the local proxy
            // rather than the master.
            var cloudLogger = new Imagine.Framework.UploadLogger(Container.Resolve<Imagine.Interface.Primitives.GameObjectBase>(),
                                                         Container.Resolve<Imagine.Interface.Factory.IRandomFactory>(),
                                                         Container.Resolve<Imagine.Interface.Primitives.IPreferences>(),
                                                         Container.Resolve<Imagine.Framework.ILogTransmitter>(),
                                                         Container.Resolve<IApplication>(),
                                                         _localLogger,
                                                         Container.Resolve<QuaviTix.IFile>(),
                                                         Container.Resolve<Imagine.Framework.ServerCommunication.IAuthenticationInfo>());

            _remoteLogger.AddLogger(cloudLogger);

            var automationDetector = Container.Resolve<Imagine.Automation.Interface.IAutomationDetector>();
            // The automation logger is added only when the detector reports an automation run; it
            // also receives the local proxy.
            if (automationDetector.IsAutomation)
            {
                var automationLogger = new AutomationTestLogger(_localLogger, Container.Resolve<Imagine.Interface.Framework.IRestClientFactory>(), Container.Resolve<Imagine.Interface.Primitives.IDateTime>(), Container.Resolve<Imagine.Interface.Framework.IApplication>());
                _remoteLogger.AddLogger(automationLogger);
            }
        }
        
        /// <summary>
        /// Lets outside code trigger the protected SetupLoggers by resolving Finisher from the
        /// container. Its constructor is internal, so only this assembly creates one.
        /// </summary>
        public class Finisher
        {
            private LoggingModule _module;

            internal Finisher(LoggingModule module)
            {
                _module = module;
            }
            
            public void Finish()
            {
                //make sure all dlls have loaded and have bound before trying to resolve logtransformers
                _module.SetupLoggers();
            }
        }
    }
}
