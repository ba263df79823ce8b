// Stand-in for the Zenject dependency-injection library: the scene component that owns a container (written from the callers).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Owns a container. On Awake it runs its installers against the container, injects the
    /// MonoBehaviours of the scene (each one only by the first root that reaches it) and then calls
    /// Initialize on the IInitializable services bound in its own container. Other scenes reach the
    /// container through GetComponent&lt;CompositionRoot&gt;().Container, e.g. on "InjectionRoot".
    /// </summary>
    public class CompositionRoot : MonoBehaviour
    {
        private static readonly ConditionalWeakTable<MonoBehaviour, object> Injected = new ConditionalWeakTable<MonoBehaviour, object>();

        public MonoInstaller[] Installers = new MonoInstaller[0];

        private DiContainer _container;

        public DiContainer Container
        {
            get
            {
                if (_container == null)
                {
                    _container = new DiContainer();
                    _container.Bind<CompositionRoot>().ToInstance(this);
                }
                return _container;
            }
        }

        void Awake()
        {
            var container = Container;

            if (Installers != null)
            {
                foreach (var installer in Installers)
                {
                    if (installer != null)
                    {
                        container.Inject(installer);
                        Injected.AddOrUpdate(installer, this);
                        installer.InstallBindings();
                    }
                }
            }

            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                object owner;
                if (behaviour is CompositionRoot || Injected.TryGetValue(behaviour, out owner))
                {
                    continue;
                }
                container.Inject(behaviour);
                Injected.AddOrUpdate(behaviour, this);
            }

            var initializables = new List<object>();
            container.GetAllBound(new InjectContext(container, typeof(IInitializable)), initializables, false);
            foreach (IInitializable initializable in initializables)
            {
                initializable.Initialize();
            }
        }
    }
}
