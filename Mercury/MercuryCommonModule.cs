/*
 * Links this installer's container to the container on a scene object named InjectionRoot, when
 * that object exists, so bindings missing here are resolved there.
 */
using Zenject;
using UnityEngine;

namespace Imagine.Mercury
{
    public class MercuryCommonModule : Installer
    {
        void CreateCommonContainerIfNotInMainScene()
        {
            var injectionRoot = GameObject.Find("InjectionRoot");
            // If the object, its CompositionRoot or its container is missing, nothing is set and
            // this container works alone.
            if (injectionRoot != null)
            {
                var compositionRoot = injectionRoot.GetComponent<CompositionRoot>();
                if (compositionRoot != null)
                {
                    var commonContainer = compositionRoot.Container;
                    if (commonContainer != null)
                    {
                        Container.FallbackProvider = new DiContainerProvider(commonContainer);
                    }
                }
            }
        }

        public override void InstallBindings()
        {
            CreateCommonContainerIfNotInMainScene();
        }
    }
}
