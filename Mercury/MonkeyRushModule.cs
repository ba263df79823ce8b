/*
 * Registers the Monkey Rush dependencies with the container: an instantiator singleton plus
 * lookups that find the game, generator, base transform, banana manager and reload meter by scene
 * object name when resolved. No bindings are made while a level is loading.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MonkeyRushModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            if (Application.isLoadingLevel) return;

            // Qualified: in this namespace the bare name is Imagine.Mercury's own IInstantiator.
            Container.Bind<Imagine.Interface.IInstantiator>().ToSingle<Instantiator>();
            Container.Bind<MonkeyRushGame>().ToMethod(x => GameObject.Find("Game").GetComponent<MonkeyRushGame>());
            Container.Bind<MonkeyGenerator>().ToMethod(x => GameObject.Find("MonkeyGenerator").GetComponent<MonkeyGenerator>());
            Container.Bind<Transform>("BasePosition").ToMethod(x => GameObject.Find("GemPile").transform);
            Container.Bind<BananaManager>().ToMethod(x => GameObject.Find("BananaManager").GetComponent<BananaManager>());
            Container.Bind<TimedMeter>().ToMethod(x => GameObject.Find("BananaMeterFill").GetComponent<TimedMeter>());
        }
    }
}
