/*
 * Installs the scene's bindings: the framework module always, and everything else only when no
 * level is loading. Services such as the timer factory, pause manager, colors and save data are
 * bound as single shared instances. Scene UI pieces are bound to components found on named
 * GameObjects. Named identifiers separate bindings of the same type, such as the two AudioSources.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

namespace Imagine.Mercury.MazelCannon
{
    public class MazelCannonModule : MonoInstaller
    {
        public override void InstallBindings()
        {
			Container.Install<ILFrameworkModule>();

			// While a level is loading only the framework module is installed and every binding
			// below is skipped.
			if(!Application.isLoadingLevel)
			{
	            Container.Bind<Imagine.Interface.IInstantiator>().ToSingle<Instantiator>();

				Container.Bind<IPauseableManager>().ToSingle<PauseableManager>();
				Container.Bind<ITimerFactory>().ToSingle<TimerFactory>();

				var pauseButton = GameObject.Find("PauseButton");
				// PauseButton is looked up once at install time, while LetsGoButton is looked up
				// each time that binding is resolved.
				Container.Bind<IPauseButton>().ToMethod(x => pauseButton.GetComponent<uPauseButton>());
				Container.Bind<INavMenuControl>("LetsGo").ToMethod(x => GameObject.Find("LetsGoButton").GetComponent<uNavMenuButton>());
#pragma warning disable 0618
				var messageBox = GameObject.Find("MessageBox");
				Container.Bind<IMessageBox>().ToMethod(x => messageBox.GetComponent<uMessageBox>());
				// The "MessageBox" and "BoosterMessages" identifiers keep the two AudioSource
				// bindings apart; consumers must request them by name.
				Container.Bind<AudioSource>("MessageBox").ToMethod(x => messageBox.GetComponent<AudioSource>());
#pragma warning restore 0618
				Container.Bind<IColors>().ToSingle<Colors>();
				var boosterMessages = GameObject.Find("BoosterMessages");
				Container.Bind<BoosterMessages>().ToMethod(x => boosterMessages.GetComponent<BoosterMessages>());
				Container.Bind<AudioSource>("BoosterMessages").ToMethod(x => boosterMessages.GetComponent<AudioSource>());

	            Container.Bind<MazelCannonData>().ToSingle<MazelCannonData>();

	            // Game resolves to whichever instance FindObjectOfType returns, searched on each
	            // resolve.
	            Container.Bind<Game>().ToMethod(x => GameObject.FindObjectOfType<Game>());
	            Container.Bind<IDuckingManager>().ToSingle<DefaultDuckingManager>();

                Container.Bind<IRewardGameTimer>().ToSingle<MazelCannonRewardGameTimer>();
			}
        }
    }
}
