/*
 * Abstract button that caches its UIButton and Collider after injection. On press-down, OnPress
 * shows the pressed look; on release, it restores the normal look and calls the subclass's
 * Activate. Both happen only while the active flag is set.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(UIButton))]
public abstract class CustomizerButton : MonoBehaviour
{
	protected UIButton _button;
	protected Collider _collider;

	protected bool _active = true;

	/// <summary>
	/// This must run before any press, because OnPress and Enable/DisableButton use these cached
	/// fields without null checks.
	/// </summary>
	[PostInject]
	public virtual void ManualInjection()
	{
		_button = GetComponent<UIButton>();
		_collider = GetComponent<Collider>();
	}
	
	public void OnPress(bool isDown)
	{
		if (_active)
		{
			if (isDown)
			{
				_button.SetState(UIButtonColor.State.Pressed, true);
			}
			else
			{
				_button.SetState(UIButtonColor.State.Normal, true);
				Activate();
			}
		}
	}

	public virtual void EnableButton()
	{
		_active = true;
		_button.SetState(UIButtonColor.State.Normal, true);
		_collider.enabled = true;
	}

	public virtual void DisableButton()
	{
		_active = false;
		_button.SetState(UIButtonColor.State.Disabled, true);
		_collider.enabled = false;
	}

	protected abstract void Activate();
}
