/*
 * Installs the framework bindings and, once the scene has loaded, serves the AutomatedTestRunner
 * object's ReplayableInput as the single instance for both ReplayableInput and IInput. Game code
 * that reads IInput therefore sees replayed input. It also hooks Unity logging so that exceptions
 * are passed to the runner as test failures.
 */
using System;
using Zenject;
using UnityEngine;
using Assets.Plugins.Uniject.Implementation;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;

namespace Imagine.Mercury
{
	/// <summary>
	/// Module containing bindings that are specific to automated testing, which can then be overriden
	/// </summary>
	public class AutomatedTestInjectionModule : MonoInstaller
	{	
		public override void InstallBindings()
		{
			Container.Install<ILFrameworkModule>();

            if(Application.isLoadingLevel == false) // Only once the scene has finished loading.
            {
                var automatedTestRunnerGO = GameObject.Find("AutomatedTestRunner");
                var replayableInput = automatedTestRunnerGO.GetComponent<ReplayableInput>();
                if (replayableInput == null)
                {
                    // Adds the component when the runner object does not already carry one, so
                    // both bindings always share one instance.
                    replayableInput = automatedTestRunnerGO.AddComponent<ReplayableInput>();
                }

                Container.Bind<ReplayableInput>().ToMethod((InjectContext x) => 
                {
                    return replayableInput;
                });

                Container.Bind<IInput>().ToMethod((InjectContext x) =>
                {
                    return replayableInput;
                });

                UnityLogCallback.RegisterLogCallback("AutomatedTests", LogCallback);
            }
        }

		void LogCallback(string condition, string stacktrace, LogType type)
		{
			// Only exceptions count as failures; errors, warnings and ordinary log messages are
			// ignored.
			if (type != LogType.Exception)
			{
				return;
			}

			// Nothing is reported when no runner exists in the scene.
			var runner = GameObject.FindObjectOfType<AutomatedTestRunner>();

			if (runner != null)
			{
				runner.FailDueToException(condition, stacktrace);
			}
		}
	}
}
