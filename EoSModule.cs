using Imagine.Mercury;
using UnityEngine;
using Zenject;

/// <summary>
/// The module for the End of Session Scene.
/// </summary>
public class EoSModule : MonoInstaller
{
	public Color SceneColor;

	/// <inheritdoc />
	public override void InstallBindings()
	{
		// The ambient light is set while bindings install, as the scene loads.
		RenderSettings.ambientLight = SceneColor;
		Container.Install<ILFrameworkModule>();
		Container.Install<AvatarModule>();
		// This scene exits through its own Exit button, so the LetsGo binding does nothing.
		Container.Bind<ILetsGoButton>().ToSingle<NoopLetsGo>();
	}
}
