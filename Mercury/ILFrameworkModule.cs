using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    /// <summary>
    /// Links this scene's container to the "InjectionRoot" container; with no root present, nothing
    /// is linked.
    /// </summary>
    public class ILFrameworkModule : Installer
    {
        public override void InstallBindings()
        {
            GameObject rootContext = GameObject.Find("InjectionRoot");
            GameObject testContext = GameObject.Find("AutomatedTestCompositionRoot");

            if (rootContext != null)
            {
                // The normal root context
                var root = rootContext.GetComponent<CompositionRoot>().Container;

                // The context for automated tests (includes fixture too)
                DiContainer test = null;

                if (testContext != null)
                {
                    test = testContext.GetComponent<CompositionRoot>().Container;
                }

                // Resolution order is scene, then test, then root.
                if (test != null)
                 {
                    // Root is the fallback provider for test contexts, but if we cant resolve there use the game scene one
                    test.FallbackProvider = new DiContainerProvider(root);

                    // Test context is the fallback for the game context
                    Container.FallbackProvider = new DiContainerProvider(test);
                }
                else
                {
                    // Root is the fallback provider for all scene contexts
                    Container.FallbackProvider = new DiContainerProvider(root);
                }
            }
        }
    }
}
